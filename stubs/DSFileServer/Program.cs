// Stand-in for "DSFileServer.exe", the file server that 008's WelcomeWindow.StartFileServer starts (not
// the real one). No code of the project sends it a request, so it only stays up until it is ended, as
// the program's ShutdownServer ends it.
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
