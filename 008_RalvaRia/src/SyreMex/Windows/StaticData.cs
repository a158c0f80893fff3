using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>Shared teaching state of the teaching window.</summary>
    public static partial class StaticData
    {
        public static partial class TeachingCondition
        {
            /// <summary>
            /// The normal teaching state: the whiteboard, where the teaching window owns the tool
            /// windows (TeachingMainWindows.TeachCondition).
            /// </summary>
            public const TeachTypeEnum Normal = TeachTypeEnum.WhiteBoard;
        }
    }
}
