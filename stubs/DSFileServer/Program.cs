// Stand-in for "DSFileServer.exe", the file server that 008's WelcomeWindow.StartFileServer starts (not
// the real one). It would serve the offline course pages (SystemConfigInfo.s_url_Packageip) and the
// tablets' uploads on port 8080; the browser stand-in fetches no page, so it only stays up until it is
// ended, as the program's ShutdownServer ends it.
using System.Threading;

namespace DSFileServer
{
    static class Program
    {
        static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
