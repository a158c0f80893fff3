using System.Windows;

namespace RalvaRia.Login
{
    /// <summary>A message box of the login window: shows msg.</summary>
    public class MessageAlert : Window
    {
        public string msg;
    }

    /// <summary>The login-failed box of the login window: shows msg.</summary>
    public class ErrorLogin : Window
    {
        public string msg;
    }

    /// <summary>A modal message of the login window.</summary>
    public static class ModernDialog
    {
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button)
        {
            return MessageBox.Show(text, title, button);
        }
    }

    /// <summary>The app ids lesson preparation signs in with (each constant holds its own name).</summary>
    public static class DsAuthSess
    {
        public const string appId = "appId";
        public const string vBoardAppId = "vBoardAppId";
        public const string onlineClassAppId = "onlineClassAppId";
        public const string exctiveMeetingAppId = "exctiveMeetingAppId";
    }

    /// <summary>The network states of the MQTT servers.</summary>
    public static class Network
    {
        public enum CurrentNetSet { NoLogin, Login, OffLine }
    }
}
