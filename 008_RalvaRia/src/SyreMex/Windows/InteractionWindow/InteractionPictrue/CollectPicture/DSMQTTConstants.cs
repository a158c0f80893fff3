namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.CollectPicture
{
    /// <summary>MQTT topics of the picture collection (each constant holds its own name).</summary>
    public static partial class DSMQTTConstants
    {
        public const string 矛盾调研和案例分析教师广播主题 = "矛盾调研和案例分析教师广播主题";
        public const string private_ = "private_";
        public const string collectPicTopic = "collectPicTopic";
        public const string listencarefully_false = "listencarefully_false";
        public const string listencarefully_true = "listencarefully_true";
        public const string AllClassGroup = "AllClassGroup";

        /// <summary>The topic of one receiver id ("0": every device); the prefix is its own name.</summary>
        public static string SendID(string id)
        {
            return "SendID" + id;
        }
    }
}
