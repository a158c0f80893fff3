/*
 * Scans the process list once and kills every process whose name matches one of six fixed names.
 */
using System.Diagnostics;

namespace CalteLio.Tools.CommonTools
{
    static class StaticExitTool
    {
        public static void StaticShutDownProcess()
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (process.ProcessName == "RecordlessServer")
                {
                    // Kill throws if a process cannot be ended or has already exited, which stops
                    // the loop and leaves later matches running.
                    process.Kill();
                }
                if (process.ProcessName == "RecordVideoTool")
                {
                    process.Kill();
                }
                if (process.ProcessName == "AddRecordFunc")
                {
                    process.Kill();
                }
                if (process.ProcessName == "ResizeVideoTool")
                {
                    process.Kill();
                }
                if (process.ProcessName == "DSNetScreenTool")
                {
                    process.Kill();
                }
                // Every process named dotnet is killed, not only ones this application started.
                if (process.ProcessName == "dotnet")
                {
                    process.Kill();
                }
            }
        }
    }
}
