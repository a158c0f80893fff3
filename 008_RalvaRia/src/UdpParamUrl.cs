namespace RalvaRia
{
    /// <summary>Commands that arrive from web links over UDP (each constant holds its own name).</summary>
    public static partial class UdpParamUrl
    {
        public const string OPEN_CLASSROOM_PAGE = "OPEN_CLASSROOM_PAGE";
        public const string OPEN_OPEN_GAZE_DETECTION = "OPEN_OPEN_GAZE_DETECTION";
        public const string OPEN_OPEN_BODY_DETECTION = "OPEN_OPEN_BODY_DETECTION";
        public const string OPEN_OPEN_GAME = "OPEN_OPEN_GAME";
        public const string OPEN_COUNTDOWN = "OPEN_COUNTDOWN";
    }
}
