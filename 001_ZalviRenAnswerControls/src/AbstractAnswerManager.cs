/*
 * Base answer manager that owns a device object and relays its messages. The constructor creates a
 * JLAnswerDevice and registers the manager as its observer, so each AnswerMsg the device passes to
 * Notify comes back through UpdateAnswerMsg and is raised as the AnswerKeyPress event. The start,
 * stop, init and release methods forward to the device and return 0 when there is no device or
 * config. InitAnswer is the only path here that leads to the device installing its library
 * callback.
 */
using ZalviRen.AnswerControls.AnswerInterface;
using ZalviRen.AnswerControls.Entities;

namespace ZalviRen.AnswerControls
{
    public abstract class AbstractAnswerManager : IAnswerObserver 
    {

        /// <summary>
        /// Public and replaceable, so every method checks it for null before use.
        /// </summary>
        public IDeviceControl Device;

        public delegate void AnswerKeyPressHandler(object sender, AnswerKeyEventArgs e);

        /// <summary>
        /// Backing delegate for AnswerKeyPress; the explicit add and remove combine handlers into
        /// it.
        /// </summary>
        private AnswerKeyPressHandler answerKeyPress;
        public IConfig ReportConfig;
        public event AnswerKeyPressHandler AnswerKeyPress
        {
            add { answerKeyPress +=value; }
            remove { answerKeyPress -= value; }
        }
        public AbstractAnswerManager()
        {
            this.Device = new JLAnswerDevice();
            this.Device.Register(this);
        }
        public  int ClearAnswer()
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 without calling the device when either the device or the config is null;
        /// otherwise it returns the device's result.
        /// </summary>
        public  int StartAnswer(IConfig answerConfig)
        {
            if (null == Device || null == answerConfig)
            {
                return 0;
            }

            return this.Device.StartAnswer(answerConfig);
        }

        public  int StopAnswer()
        {
            if (null == Device)
            {
                return 0;
            }

            return this.Device.StopAnswer();
        }

        public  int InitAnswer()
        {
            if (null != Device)
            {
                return Device.AnswerInit();
            }

            return 0;
        }

        public  int ReleaseAnswer()
        {
            if (null != Device)
            {
                return Device.StopDevice();
                
            }

            return 0;
        }

        public  int UpdateAnswerMsg(Entities.AnswerMsg msg)
        {
            var k=new AnswerKeyEventArgs(msg);
            // Copying the handler to a local means a handler removed between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = answerKeyPress;
            if (null != handler)
            {
                handler(this,k);
            }
            // Returns 1 whether or not any handler is attached.
            return 1;
        }

        /// <summary>
        /// Clearing first makes the new list replace the old one. A null or empty list turns
        /// whitelisting off instead. The method returns 0 whatever the device calls return.
        /// </summary>
        public int LoadWriteList(string writeList)
        {
            if (null != Device)
            {
                Device.ClearWhiteList();
                if (!string.IsNullOrEmpty(writeList))
                {
                    DSUtill.InfoLog.write("load white list processing1",true);
                    Device.AddWhiteList(writeList);
                    DSUtill.InfoLog.write("load white list processing2", true);
                }
                else
                {
                    Device.EnableWhiteList(0);
                }
            }
            return 0;
        }
    }
}
