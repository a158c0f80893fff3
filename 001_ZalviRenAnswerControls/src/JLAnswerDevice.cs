/*
 * Wraps the JL_USBDll_Function calls for one device behind IDeviceControl. The device is
 * identified by DeviceCode, which the constructor sets to 1. AnswerInit initialises the library,
 * installs ProcAnswerCallBack as the callback, turns whitelisting off, and opens and starts the
 * device. StartAnswer then sets a work mode from a JLAnswerConfig, and StopAnswer sets
 * JL_MODE_NONE. Each callback is packed into an AnswerMsg and passed by Notify to the registered
 * observers in the order they were added. Several methods return 0 without calling the library
 * when DeviceCode is not positive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalviRen.AnswerControls.AnswerInterface;
using System.Text;
using ZalviRen.AnswerControls.AnswerUtil;
using ZalviRen.AnswerControls.Entities;
using ZalviRen.DSUtill;
using ZalviRen.AnswerControls.Config;

namespace ZalviRen.AnswerControls
{
    public class JLAnswerDevice : IDeviceControl
    {
        public int DeviceCode;
        /// <summary>
        /// Holds the delegate handed to JL_SetCallbackAddr, keeping it reachable for as long as
        /// this object lives.
        /// </summary>
        JL_USBDll_Function.ReceiveDelegate ReceiveDelegate = null;

        /// <summary>
        /// Stays null until the first Register, and Notify does nothing while it is null.
        /// </summary>
        public List<IAnswerObserver> Observers = null;
        public JLAnswerDevice()
        {
            this.DeviceCode = 1;
        }
        public bool IsValidDeviceCode()
        {
            return DeviceCode > 0;
        }
        /// <summary>
        /// Observers are called one after another on the caller's thread, and their return values
        /// are ignored. If one throws, later observers are skipped and the exception reaches the
        /// caller.
        /// </summary>
        public void Notify(AnswerMsg msg)
        {
            if (null != this.Observers)
            {
                foreach (IAnswerObserver oberser in Observers)
                {
                    oberser.UpdateAnswerMsg(msg);
                }
            }
        }

        /// <summary>
        /// Nothing checks for duplicates, so an observer registered twice receives each message
        /// twice.
        /// </summary>
        public void Register(IAnswerObserver oberser)
        {
            if (null == this.Observers)
            {
                this.Observers = new List<IAnswerObserver>();
            }

            this.Observers.Add(oberser);
        }
        public int AddWhiteList(string names)
        {
            int ret = 0;
            // Whitelisting is enabled first. If that returns 0 or less, nothing is added and that
            // value is returned.
            if ((ret = EnableWhiteList(1)) > 0)
            {
                InfoLog.write("JL_AddtoWhitelist begins",true);
                ret = JL_USBDll_Function.JL_AddtoWhitelist(DeviceCode, Encoding.UTF8.GetBytes(names), 4);
                // Only 1 is logged as success, but the raw library value is returned either way.
                if (ret == 1)
                {
                    InfoLog.write("绑定白名单成功" + names, true);

                }
                else
                {
                    InfoLog.write("绑定白名单失败：" + names, true);
                }
                InfoLog.write("JL_AddtoWhitelist ends"+ret,true);
            }

            return ret;
        }

        public int EnableWhiteList(int nEnable)
        {
            if (DeviceCode <= 0)
            {
                return 0;
            }
            return JL_USBDll_Function.JL_EnableWhitelist(DeviceCode, nEnable, 4);
        }

        public int RemoveWhiteList(string names)
        {
            int ret = 0;
            // The whitelist is disabled only after a positive removal result. The method returns
            // the disable result, or the removal result when that was 0 or less.
            if ((ret = JL_USBDll_Function.JL_RemovefromWhitelist(DeviceCode, 4)) > 0)
            {
                ret = this.EnableWhiteList(0);
            }

            return ret;
        }

        /// <summary>
        /// The callback is installed only when JL_Init returns a positive value. Whatever JL_Init
        /// or JL_SetCallbackAddr return, whitelisting is then switched off and StartDevice runs,
        /// and only StartDevice's result is returned.
        /// </summary>
        public int AnswerInit()
        {
            int ret = JL_USBDll_Function.JL_Init();
            if (ret > 0)
            {
                ReceiveDelegate = ProcAnswerCallBack;
                ret = JL_USBDll_Function.JL_SetCallbackAddr(ReceiveDelegate);
            }

            JL_USBDll_Function.JL_EnableWhitelist(DeviceCode, 0, 4);
            ret = StartDevice();
            return ret;
        }


        private void ProcAnswerCallBack(int device, int msg, int param1, StringBuilder param2)
        {
            string debugMessage = "callback: {0}--{1}--{2}-----{3}";

            // A message without text (null param2) is logged with an empty text.
            InfoLog.write(string.Format(debugMessage, device, msg, param1, param2), true);

            var answserMsg = new AnswerMsg { DeviceCode = device, DeviceMsg = msg, DeviceWParam = param1 ,DeviceLParam =null};
            // DeviceLParam stays null for missing or empty text. Otherwise it holds the UTF-8
            // bytes of the text, so "AB" becomes {0x41, 0x42}.
            if (null != param2 && param2.Length > 0)                
            {
                answserMsg.DeviceLParam = Encoding.UTF8.GetBytes(param2.ToString());
            }

            this.Notify(answserMsg);
        }

        public int AnswerRelease()
        {
            return JL_USBDll_Function.JL_Release();
        }

        public int StartAnswer(IConfig config)
        {
            int ret = 0;
            // Any config that is not a JLAnswerConfig, including null, yields 0 with no library
            // call.
            var jlConfig = config as JLAnswerConfig;
            if (DeviceCode > 0 && null != jlConfig)
            {
                // A null or empty AnswerParam is sent as null rather than as a zero-length array.
                if (!string.IsNullOrEmpty(jlConfig.AnswerParam))
                {
                    ret = JL_USBDll_Function.JL_SetWorkMode(DeviceCode, jlConfig.AnswerMode, Encoding.UTF8.GetBytes(jlConfig.AnswerParam),4);
                }
                else
                {
                    ret = JL_USBDll_Function.JL_SetWorkMode(DeviceCode, jlConfig.AnswerMode, null,4); 
                }

            }
           
            return ret;
        }

        public int  StartDevice()
        {
            int ret = 0;
            // JL_Start runs only when JL_OpenDevice returns a positive value; otherwise the open
            // result is returned.
            if ((ret = JL_USBDll_Function.JL_OpenDevice(Encoding.UTF8.GetBytes("1"))) > 0)
            {
                ret = JL_USBDll_Function.JL_Start(DeviceCode);
            }

            return ret;
        }

        /// <summary>
        /// Only closes the device; library release is the separate AnswerRelease.
        /// </summary>
        public int StopDevice()
        {
            int ret = 0;
            if (DeviceCode>0)
            {
                ret= JL_USBDll_Function.JL_CloseDevice(DeviceCode);
            }
            return ret;
        }

        public int UpreportAnswer(IConfig config)
        {
            throw new NotSupportedException();
        }

        public int StopAnswer()
        {
            int ret = 0;
            // Any exception from JL_SetWorkMode is swallowed, and the method then returns 0.
            try
            {
                if (DeviceCode > 0)
                {
                    ret = JL_USBDll_Function.JL_SetWorkMode(DeviceCode, JLModeDef.JL_MODE_NONE, null, 4);
                }
            }catch
            {

            }

            return ret;
        }

        /// <summary>
        /// Uses fixed arguments and does not check DeviceCode.
        /// </summary>
        public int ClearWhiteList()
        {
            return JL_USBDll_Function.JL_RemovefromWhitelist(1, 3);
        }
    }
}
