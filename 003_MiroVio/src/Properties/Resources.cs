using System.Drawing;

namespace MiroVio.Properties
{
    /// <summary>
    /// The pictures the forms name. Each is a blank 1x1 placeholder PNG under src/Resources,
    /// embedded in the assembly under its own name.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap FourScreenBack => Load("FourScreenBack");
        internal static Bitmap FourScreenWait => Load("FourScreenWait");
        internal static Bitmap SixScreenBack => Load("SixScreenBack");
        internal static Bitmap SixScreenWait => Load("SixScreenWait");
        internal static Bitmap PushScreen => Load("PushScreen");

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("MiroVio.Resources." + name + ".png"));
        }
    }
}
