namespace RalvaRia
{
    /// <summary>Shared keys of the lesson preparation (each constant holds its own name), and
    /// whether the teaching window is hosted by the program itself.</summary>
    public static partial class StaticVariable
    {
        public const string DSEReconnectHWND = "DSEReconnectHWND";
        public static bool isLocalApp;
    }
}
