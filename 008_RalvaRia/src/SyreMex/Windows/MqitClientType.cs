namespace RalvaRia.SyreMex.Windows
{
    /// <summary>The kinds of student device a message is meant for.</summary>
    public enum MqitClientType
    {
        AllClient, PadClient, SETopBoxClient
    }
}
