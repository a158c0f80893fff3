// Stand-in for Lierda.WPFHelper.LierdaCracker (not the real library). App.Main calls
// Cracker(30) once at start; the library's description names it a memory (garbage collection)
// helper. This stand-in keeps the interval and does nothing else.
namespace Lierda.WPFHelper
{
    public class LierdaCracker
    {
        public int Interval { get; private set; }

        public void Cracker(int sleepSpan = 30)
        {
            Interval = sleepSpan;
        }
    }
}
