namespace RalvaRia
{
    /// <summary>Shared keys of the lesson preparation (each constant holds its own name).</summary>
    public static partial class StaticVariable
    {
        public const string DSEReconnectHWND = "DSEReconnectHWND";
        public const string isLocalApp = "isLocalApp";
    }
}
