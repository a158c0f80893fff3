namespace RalvaRia
{
    /// <summary>Titles of the start windows (each constant holds its own name).</summary>
    public static partial class CoreUIResource
    {
        public const string Teaching = "Teaching";
        public const string Room = "Room";
        public const string PenPaperRoom = "PenPaperRoom";
        public const string Class = "Class";
    }
}
