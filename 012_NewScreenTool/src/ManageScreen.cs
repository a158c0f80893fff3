using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace NewScreenTool
{
    /// <summary>
    /// Receives the screens the tablets push and shows them in ScreenWindow_Six. ObviBex's
    /// MQTTThread creates the one instance (m_mangeScreen) and drives it with codes 53-56; the
    /// window's close and push buttons come back out through the events below, raised on the
    /// application's UI thread.
    /// Each pushed screen is read from a TCP connection to the tablet's IP, framed as the
    /// program's other screen receiver reads it: 1 byte type, 1 byte length of the length text,
    /// the length as text, then the picture bytes (type 9 or 100 ends the stream).
    /// </summary>
    public class ManageScreen
    {
        public static ManageScreen m_mangeScreen;

        public delegate void CloseAllScreen();
        public event CloseAllScreen CloseAllScreenHandler;

        public delegate void CloseUserPushScreen(string user);
        public event CloseUserPushScreen CloseUserPushScreenHandler;

        public delegate void ShowPushScreenEvent();
        public event ShowPushScreenEvent ShowPushScreenEventHandler;

        public delegate void WindowShow();
        public event WindowShow WindowShowHandler;

        /// <summary>Port the tablets serve their screen stream on.</summary>
        public int m_port = 8130;

        /// <summary>Layout asked for last: 1, 4 or 6 panes.</summary>
        public int m_type = 1;

        /// <summary>While set (grab-screen), the window refuses to close slots.</summary>
        public bool m_isBRobScreen = false;

        /// <summary>Set when the program closes; the receive threads stop.</summary>
        public bool flag = false;

        public bool m_six_1_mark, m_six_2_mark, m_six_3_mark, m_six_4_mark, m_six_5_mark, m_six_6_mark;

        /// <summary>Picture shown in an empty slot (none: the slot stays blank).</summary>
        public byte[] m_backbmpbyte = null;

        /// <summary>User to connection of every screen being received.</summary>
        private Dictionary<string, TcpClient> m_tcplist = new Dictionary<string, TcpClient>();

        /// <summary>The six-pane window, made on first use (only SixWindowHost touches WPF).</summary>
        private SixWindowHost m_sixwindow;

        public void SetFormStyle(string style)
        {
            if (style == "6")
            {
                ShowSixWindow();
            }
            else if (m_sixwindow != null)
            {
                m_sixwindow.Hide();
            }
        }

        /// <summary>
        /// Starts receiving the screen of user from ip into slot pos ("0" to "5").
        /// </summary>
        public void PushScreen(string ip, string pos, string name, string user)
        {
            RemoveTcpClient(user);
            ChangeScreenDic(pos, true);
            var tcp = new TcpClient();
            lock (m_tcplist)
            {
                m_tcplist[user] = tcp;
            }
            var thread = new Thread(() => ReceiveScreen(tcp, ip, pos, name, user));
            thread.IsBackground = true;
            thread.Start();
        }

        private void ReceiveScreen(TcpClient tcp, string ip, string pos, string name, string user)
        {
            try
            {
                tcp.Connect(ip, m_port);
                NetworkStream stream = tcp.GetStream();
                while (!flag)
                {
                    int type = stream.ReadByte();
                    int nSize = stream.ReadByte();
                    if (type < 0 || nSize < 0 || type == 9 || type == 100)
                    {
                        break;
                    }
                    int picLength = int.Parse(Encoding.UTF8.GetString(ReadAll(stream, nSize)));
                    byte[] pic = ReadAll(stream, picLength);
                    if (type != 0 && m_sixwindow != null)
                    {
                        m_sixwindow.Add(pos, pic, name, user);
                    }
                }
            }
            catch (Exception)
            {
            }
            tcp.Close();
        }

        private static byte[] ReadAll(NetworkStream stream, int length)
        {
            byte[] data = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(data, read, length - read);
                if (n <= 0) throw new SocketException((int)SocketError.ConnectionReset);
                read += n;
            }
            return data;
        }

        /// <summary>
        /// Marks slot pos ("0" to "5") as taken or free; a freed slot shows the empty picture.
        /// </summary>
        public void ChangeScreenDic(string pos, bool value)
        {
            switch (pos)
            {
                case "0": m_six_1_mark = value; break;
                case "1": m_six_2_mark = value; break;
                case "2": m_six_3_mark = value; break;
                case "3": m_six_4_mark = value; break;
                case "4": m_six_5_mark = value; break;
                case "5": m_six_6_mark = value; break;
                default: return;
            }
            if (!value && m_sixwindow != null)
            {
                m_sixwindow.Add(pos, m_backbmpbyte, "等待推屏", "");
            }
        }

        public void RemoveTcpClient(string user)
        {
            lock (m_tcplist)
            {
                TcpClient tcp;
                if (m_tcplist.TryGetValue(user, out tcp))
                {
                    m_tcplist.Remove(user);
                    tcp.Close();
                }
            }
        }

        public void ClearTCPList()
        {
            lock (m_tcplist)
            {
                foreach (TcpClient tcp in m_tcplist.Values)
                {
                    tcp.Close();
                }
                m_tcplist.Clear();
            }
        }

        /// <summary>Stops every stream and empties every slot.</summary>
        public void ClearAllValue()
        {
            ClearTCPList();
            m_six_1_mark = m_six_2_mark = m_six_3_mark = m_six_4_mark = m_six_5_mark = m_six_6_mark = false;
            if (m_sixwindow != null)
            {
                m_sixwindow.Clear(m_backbmpbyte);
            }
        }

        private void ShowSixWindow()
        {
            if (m_sixwindow == null)
            {
                m_sixwindow = new SixWindowHost(this);
            }
            m_sixwindow.Show();
        }

        public void Dispose()
        {
            flag = true;
            ClearTCPList();
            if (m_sixwindow != null)
            {
                m_sixwindow.Shutdown();
            }
        }

        /// <summary>
        /// Owns ScreenWindow_Six on its own UI thread and passes every call to that thread. Kept
        /// apart so that ManageScreen itself loads where WPF is absent.
        /// </summary>
        private class SixWindowHost
        {
            private ScreenWindow_Six m_window;
            private ManageScreen m_owner;

            public SixWindowHost(ManageScreen owner)
            {
                m_owner = owner;
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    m_window = new ScreenWindow_Six();
                    m_window.SixScreenCloseEventHandler += user =>
                    {
                        m_owner.RemoveTcpClient(user);
                        Raise(() => m_owner.CloseUserPushScreenHandler?.Invoke(user));
                    };
                    m_window.SixScreenAllCloseEventHandler += () => Raise(() => m_owner.CloseAllScreenHandler?.Invoke());
                    m_window.SixPushScreenEventHandler += () => Raise(() => m_owner.ShowPushScreenEventHandler?.Invoke());
                    ready.Set();
                    Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }

            public void Show()
            {
                m_window.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_window.Show();
                    m_window.Activate();
                    Raise(() => m_owner.WindowShowHandler?.Invoke());
                }));
            }

            /// <summary>
            /// Raises an event of ManageScreen on the application's UI thread, where its handlers
            /// (008's push-screen window) live, not on this window's thread.
            /// </summary>
            private static void Raise(Action raise)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(raise);
            }

            public void Hide()
            {
                m_window.Dispatcher.BeginInvoke(new Action(() => m_window.Hide()));
            }

            public void Add(string pos, byte[] img, string name, string user)
            {
                var data = new ScreenData(pos, img, name, user, 0);
                m_window.Dispatcher.BeginInvoke(new Action(() => m_window.AddScreenData(data)));
            }

            public void Clear(byte[] img)
            {
                m_window.ClearWithScreen(new ScreenData("0", img, "等待推屏", "", 0));
            }

            public void Shutdown()
            {
                m_window.Dispatcher.InvokeShutdown();
            }
        }
    }
}
