// Stand-in for "MQTT Server.exe", the MQTT broker that 008's WelcomeWindow.StartActiveMQ starts (not
// the real one). It hands on to mosquitto on 127.0.0.1:1883, starting it when nothing answers there,
// and prints the line the program waits for once the port answers.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace MQTTServer
{
    static class Program
    {
        const int Port = 1883;

        static bool Answers()
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static int Main()
        {
            Process mosquitto = null;
            if (!Answers())
            {
                string conf = Path.Combine(Path.GetTempPath(), "mqtt-server-mosquitto.conf");
                File.WriteAllText(conf, "listener " + Port + " 127.0.0.1\nallow_anonymous true\n");
                string exe = File.Exists("/usr/sbin/mosquitto") ? "/usr/sbin/mosquitto" : "mosquitto";
                mosquitto = Process.Start(new ProcessStartInfo(exe, "-c \"" + conf + "\"") { UseShellExecute = false });
            }
            for (int i = 0; !Answers(); i++)
            {
                if (i == 100 || (mosquitto != null && mosquitto.HasExited))
                {
                    Console.WriteLine("no MQTT broker answers on 127.0.0.1:" + Port);
                    return 1;
                }
                Thread.Sleep(100);
            }
            Console.WriteLine("SubscribeAction start success!");
            if (mosquitto != null)
            {
                mosquitto.WaitForExit();
                return mosquitto.ExitCode;
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
