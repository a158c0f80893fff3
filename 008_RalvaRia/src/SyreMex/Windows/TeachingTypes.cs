using System.Windows;
using RalvaRia.SyreMex.Data;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>A window minimised to the teaching window's strip, with its kind.</summary>
    public struct MinMizeStruct
    {
        public Window WINDOW;
        public MiniMizeWindowType MINMIZEWINDOWTYPE;
    }

    /// <summary>Whether a personal file is a video or a picture.</summary>
    public enum FileStateEnum { MOVIE, PHOTO }

    /// <summary>The score counters of the group-score window.</summary>
    public class GroupCount
    {
    }
}
