// Stand-in for the RobotPen network device SDK (robotpenetdevice_cs; not the real library). No
// device is ever found: the calls succeed or report false, and the device events are never raised.
using System;

namespace robotpenetdevice_cs
{
    public struct Init_Param
    {
        public bool optimize;
    }

    public enum keyPressEnum : byte
    {
        ENUM_OPTION_A = 1, ENUM_OPTION_B, ENUM_OPTION_C, ENUM_OPTION_D, ENUM_OPTION_E,
        ENUM_OPTION_F, ENUM_OPTION_G, ENUM_OPTION_H, ENUM_OPTION_DECIDE, ENUM_OPTION_ERROR
    }

    public delegate void onDeviceName(IntPtr ctx, string strDeviceMac, string strDeviceName);
    public delegate void onDeviceDisconnect(IntPtr ctx, IntPtr strDeviceMac);
    public delegate void onOriginData(IntPtr ctx, IntPtr strDeviceMac, ushort us, ushort ux, ushort uy, ushort up);
    public delegate void onDeviceAnswerResult(IntPtr ctx, IntPtr strDeviceMac, int resID, IntPtr result, int nResultSize);
    public delegate void onError(IntPtr ctx, string pmac, int cmd, string msg);
    public delegate void onDeviceKeyPress(IntPtr ctx, IntPtr strDeviceMac, int keyValue);
    public delegate void onDeviceIp(IntPtr ctx, string pMac, string ip, string sendip);

    public class RbtNet
    {
        public event onDeviceName deviceNameEvt_;
        public event onDeviceDisconnect deviceDisconnectEvt_;
        public event onOriginData deviceOriginDataEvt_;
        public event onDeviceAnswerResult deviceAnswerResultEvt_;
        public event onError deviceError_;
        public event onDeviceKeyPress deviceKeyPressEvt_;
        public event onDeviceIp DeviceIpEvt_;

        public void init(ref Init_Param param, bool open) { }
        public void unInit() { }
        public void start() { }
        public void stop() { }
        public void configNet(string ip, int port, bool a, bool b, string mac) { }
        public bool sendStartAnswer(int type, int totalTopic, IntPtr pTopicType, string mac) { return false; }
        public void sendEndAnswer(string mac) { }
    }
}
