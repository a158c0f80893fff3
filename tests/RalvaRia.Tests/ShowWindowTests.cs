using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using RalvaRia.CalteLio.ShowWindows;
using RalvaRia.CalteLio.Tools;
using RalvaRia.CalteLio.Tools.NetTools;
using RalvaRia.SyreMex.Windows;
using Xunit;

namespace RalvaRia.Tests
{
    /// <summary>
    /// The show window's handling of the pad's pen (CalteLio/ShowWindows/ShowMainWindow), run on the
    /// WPF look-alikes: the window, its big item, its laser pen and its spotlight are made without
    /// their constructors. The mode is the value the mobile hub's MQTTTool sets for the pad's message
    /// (its handler reaches the windows through ManageUITool, which creates them), and the projection
    /// server (TcpServerTool) hands the pad's connection to the show window for that mode.
    /// </summary>
    public class ShowWindowTests
    {
        const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;

        // The mode is stored directly: the m_type setter also flags the mobile-hub client, whose
        // windows (WPF) Mono cannot create.
        static void SetMode(string mode)
        {
            typeof(TcpServerTool).GetField("type", Own).SetValue(TcpServerTool.m_tcpservertool, mode);
        }

        // A window or item made without its constructor, its elements made as its view would.
        static T Made<T>()
        {
            var made = (T)FormatterServices.GetUninitializedObject(typeof(T));
            foreach (FieldInfo element in typeof(T).GetFields(Own))
                if (typeof(FrameworkElement).IsAssignableFrom(element.FieldType)) element.SetValue(made, Activator.CreateInstance(element.FieldType));
            return made;
        }

        // The pad sends one pen message (source 8, the length of the length text, the length text,
        // the JSON) and its disconnect (source 9); the server routes the connection by mode.
        static void PadSends(string mode, string control)
        {
            SetMode(mode);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (var pad = new TcpClient())
                {
                    pad.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                    TcpClient teacher = listener.AcceptTcpClient();
                    byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"control\":\"" + control + "\",\"value\":{\"pointx\":\"5\",\"pointy\":\"7\"}}");
                    byte[] length = System.Text.Encoding.UTF8.GetBytes(body.Length.ToString());
                    var frame = new List<byte> { 8, (byte)length.Length };
                    frame.AddRange(length);
                    frame.AddRange(body);
                    frame.AddRange(new byte[] { 9, 0 });
                    pad.GetStream().Write(frame.ToArray(), 0, frame.Count);
                    var route = new Thread(() => TcpServerTool.m_tcpservertool.GetMegFromTCPClient(teacher)) { IsBackground = true };
                    route.Start();
                    Assert.True(route.Join(10000), "mode " + mode + " does not reach the show window");
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        // TYPE_CLASSLIVE_OPENMAGIFIER then "doodling" moves the spotlight by the pad's offset;
        // TYPE_SHOWWINDOW_SHOW then "doodle" shows the laser pen; TYPE_SHOWWINDOW_CONNECT then
        // "doodle" hands the point to the big item, which stops taking ink while the pad draws.
        [Fact]
        public void PadModeDecidesWhereThePenGoes()
        {
            var window = (ShowMainWindow)FormatterServices.GetUninitializedObject(typeof(ShowMainWindow));
            window.m_whileFlag = true;
            window.m_spotlightWindow = Made<SpotlightWindow>();
            var border = (Border)typeof(SpotlightWindow).GetField("m_SpotLightBorder", Own).GetValue(window.m_spotlightWindow);
            border.Width = border.Height = 200;
            border.Margin = new Thickness(100, 100, 100, 100);
            window.m_laserPen = Made<LaserPen>();
            window.m_laserPen.Visibility = Visibility.Hidden;
            var item = Made<ShowItem>();
            var canvas = (InkCanvas)typeof(ShowItem).GetField("m_drawcanvas", Own).GetValue(item);
            canvas.EditingMode = InkCanvasEditingMode.Ink;
            typeof(ShowMainWindow).GetField("m_showitem0", Own).SetValue(window, item);
            TcpServerTool.SendDataToShowWindow handler = window.GetMegFromTCPClient;
            TcpServerTool.m_tcpservertool.SendDataToShowWindowEvent += handler;
            try
            {
                PadSends(DSTranslation.MAGNIFIER, "doodling");
                Assert.Equal(new Thickness(105, 107, 95, 93), border.Margin);
                Assert.Equal(Visibility.Hidden, window.m_laserPen.Visibility);

                PadSends(DSTranslation.TYPE_IMATE, "doodle");
                Assert.Equal(Visibility.Visible, window.m_laserPen.Visibility);
                Assert.Equal(InkCanvasEditingMode.Ink, canvas.EditingMode);

                window.m_laserPen.Visibility = Visibility.Hidden;
                PadSends(DSTranslation.SHOWWINDOW, "doodle");
                Assert.Equal(InkCanvasEditingMode.None, canvas.EditingMode);
                Assert.Equal(5, Assert.Single(canvas.Strokes).StylusPoints[0].X);
                Assert.Equal(Visibility.Hidden, window.m_laserPen.Visibility);
                Assert.Equal(new Thickness(105, 107, 95, 93), border.Margin);
            }
            finally
            {
                TcpServerTool.m_tcpservertool.SendDataToShowWindowEvent -= handler;
                SetMode("");
            }
        }

        // While no mode is set, the server's thread for a connection waits for one; once the next
        // pad's connection replaces it, that thread ends.
        [Fact]
        public void ReplacedConnectionStopsWaitingForAMode()
        {
            SetMode("");
            FieldInfo current = typeof(TcpServerTool).GetField("m_tcpclient", Own);
            var first = new TcpClient();
            current.SetValue(TcpServerTool.m_tcpservertool, first);
            var wait = new Thread(() => TcpServerTool.m_tcpservertool.GetMegFromTCPClient(first)) { IsBackground = true };
            wait.Start();
            current.SetValue(TcpServerTool.m_tcpservertool, new TcpClient());
            try
            {
                Assert.True(wait.Join(5000), "the replaced connection's thread still waits");
            }
            finally
            {
                current.SetValue(TcpServerTool.m_tcpservertool, null);
            }
        }

        // The show window's receive loop ends when the pad closes its connection without sending
        // the disconnect message (source 9), while the window stays shown.
        [Fact]
        public void ReceiveLoopEndsWhenThePadGoesAway()
        {
            var window = (ShowMainWindow)FormatterServices.GetUninitializedObject(typeof(ShowMainWindow));
            window.m_whileFlag = true;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                TcpClient teacher;
                using (var pad = new TcpClient())
                {
                    pad.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                    teacher = listener.AcceptTcpClient();
                }
                var read = new Thread(() => window.GetMegFromTCPClient(teacher)) { IsBackground = true };
                read.Start();
                Assert.True(read.Join(5000), "the receive loop still runs after the pad went away");
            }
            finally
            {
                window.m_whileFlag = false;
                listener.Stop();
            }
        }
    }
}
