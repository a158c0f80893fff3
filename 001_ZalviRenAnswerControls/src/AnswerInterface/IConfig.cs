namespace ZalviRen.AnswerControls.AnswerInterface
{
    /// <summary>
    /// Marker for an answering configuration handed to StartAnswer; the device casts it to its own
    /// config type.
    /// </summary>
    public interface IConfig
    {
    }
}
