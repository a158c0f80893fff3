/*
 * Hosts a Flash ActiveX player in a WinForms control and keeps the size and position of its owning
 * WPF window in step with the movie. After OwnerWindow is set, SetMovie or SetMovie1 resolve the
 * path and load the movie; for SWF sources they also size and center the window from the movie's
 * stage size. setWidth and setHight requests from the movie arrive in m_Swf_FlashCall and resize
 * control and window. GetXmlData collects the movie's width, height, content and resource info
 * into a swfPara XML string through ExternalInterface calls. All four methods catch and log their
 * exceptions.
 */
using RalvaRia.ObteRix;
using System;
using System.Windows.Forms;

namespace RalvaRia.CalteLor
{
    public partial class ShockWaveUserControl : UserControl
    {
        /// <summary>
        /// Holds the _type of the last SetMovie or SetMovie1 call; only SWF leads to window sizing.
        /// </summary>
        private Enumeration.SourceType typeSwf; //类型
        /// <summary>
        /// Must be set before loading a SWF or receiving a size request, since both write its Width
        /// and Height; a null value makes those steps throw, and the error is only logged.
        /// </summary>
        private System.Windows.Window ownerWindow; //文件所在的窗体
        private System.Windows.Controls.Border ownerBorder; //文档查看器的border
        public float tscale;
        /// <summary>
        /// Updated only when the movie sends setWidth, and zero before that; swfHeight does the
        /// same for setHight.
        /// </summary>
        public int swfWidth;
        public int swfHeight;

        public ShockWaveUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public Enumeration.SourceType TypeSwf
        {
            get { return typeSwf; }
            set { typeSwf = value; }
        }

        /// <summary>
        /// 为Flash赋值
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="path"></param>
        /// <param name="_flashvars"></param>
        public void SetMovie(Enumeration.SourceType _type, string path, string _flashvars)
        {
            // Any exception below is logged and swallowed, and a movie already assigned to the
            // player stays loaded.
            try
            {
                typeSwf = _type;

                string fileName2Open = "";
                // When getRealRes returns false, the path is used as given instead of the name it
                // supplies through the ref argument.
                if (!StaticFunctionHelper.getRealRes(path, ref fileName2Open))
                    fileName2Open = path;
                if (typeSwf == Enumeration.SourceType.SWF)
                {
                    //加载swf
                    this.axShockwaveFlash1.Movie = fileName2Open;

                    //获取Flash展示窗口的高、宽
                    int w = 0;
                    int h = 0;
                    try
                    {
                        // If the movie's stage size cannot be read, the 720 by 540 fallback below
                        // takes over.
                        FlashInfo flashInfo = new FlashInfo(fileName2Open);
                        w = flashInfo.Width;
                        h = flashInfo.Height;
                    }
                    catch
                    {
                        w = 720;
                        h = 540;
                    }
                    // If either side is under its minimum, both are replaced, so 500 by 200
                    // becomes 420 by 380.
                    if (w < 420 || h < 380)
                    {
                        w = 420;
                        h = 380;
                    }
                    //swf播放器的显示面板
                    this.OwnerWindow.Width = w;
                    // The window is 40 taller than the movie, so a 720 by 540 movie gives a 720 by
                    // 580 window.
                    this.OwnerWindow.Height = h + 40;
                    ShockWaveWindow.SetWindowInCenterOwner(this.OwnerWindow, this.OwnerWindow.Owner);
                }
                else
                {
                    //桌面播放器
                    this.axShockwaveFlash1.Movie = fileName2Open;
                    // Non-SWF sources get no window sizing; _flashvars is passed to the player
                    // after Movie is set.
                    this.axShockwaveFlash1.FlashVars = _flashvars;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SetMovie Error:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 为Flash赋值(预习案例)
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="path"></param>
        /// <param name="_flashvars"></param>
        public void SetMovie1(Enumeration.SourceType _type, string path, string _flashvars)
        {
            try
            {
                typeSwf = _type;
                string fileName2Open = "";
                if (!StaticFunctionHelper.getRealRes(path, ref fileName2Open))
                    fileName2Open = path;
                if (typeSwf == Enumeration.SourceType.SWF)
                {
                    //加载swf
                    this.axShockwaveFlash1.Movie = fileName2Open;

                    //获取Flash展示窗口的高、宽
                    int w = 0;
                    int h = 0;
                    try
                    {
                        FlashInfo flashInfo = new FlashInfo(fileName2Open);
                        w = flashInfo.Width;
                        h = flashInfo.Height;
                    }
                    catch
                    {
                        w = 720;
                        h = 540;
                    }
                    if (w < 420 || h < 380)
                    {
                        w = 420;
                        h = 380;
                    }
                    //swf播放器的显示面板
                    this.OwnerWindow.Width = w;
                    this.OwnerWindow.Height = h + 40;
                    // Here OwnerWindow must be a SwfPreviewWindow; otherwise the cast throws after
                    // the resize and only the centering is lost, with the error logged.
                    PelleMex.DSPLWindow.SwfPreviewWindow.SetWindowInCenterOwner(this.OwnerWindow, ((PelleMex.DSPLWindow.SwfPreviewWindow)this.OwnerWindow).OwnerWindow);
                }
                else
                {
                    //桌面播放器
                    this.axShockwaveFlash1.Movie = fileName2Open;
                    this.axShockwaveFlash1.FlashVars = _flashvars;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("SetMovie Error:" + ex.Message, true);
            }
        }

        public System.Windows.Window OwnerWindow
        {
            get { return ownerWindow; }
            internal set { ownerWindow = value; }
        }

        public System.Windows.Controls.Border OwnerBorder
        {
            get { return ownerBorder; }
            internal set { ownerBorder = value; }
        }

        private void ShockWaveUserControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 控制swf中ActionScript的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_Swf_FlashCall(object sender, AxShockwaveFlashObjects._IShockwaveFlashEvents_FlashCallEvent e)
        {
            //建立XML重要的XmlDocument实例
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // The movie's request must have a root element named root with a functioname
                // attribute; otherwise the exception is logged and nothing changes.
                xmlDoc.LoadXml(e.request);
                System.Xml.XmlNode root = xmlDoc.SelectSingleNode("root");
                string functionName = root.Attributes["functioname"].Value;
                if (functionName.CompareTo("setWidth") == 0)//设置的是宽度
                {
                    root = xmlDoc.SelectSingleNode("//string");
                    // Takes the first string element anywhere in the request; a setHight request
                    // holding 500 later gives a 540 tall window, while non-numeric text makes
                    // Int32.Parse throw and is logged.
                    this.swfWidth = Int32.Parse(root.InnerText);
                    this.Width = swfWidth;
                    this.OwnerWindow.Width = this.swfWidth;
                }
                else if (functionName.CompareTo("setHight") == 0)//设置的是高度
                {
                    root = xmlDoc.SelectSingleNode("//string");
                    this.swfHeight = Int32.Parse(root.InnerText);
                    this.Height = this.swfHeight;
                    this.OwnerWindow.Height = this.swfHeight + 40;
                }
                // Runs for every request, whatever its function name, and centers through
                // ShockWaveWindow over OwnerWindow.Owner, unlike the preview control's handler.
                ShockWaveWindow.SetWindowInCenterOwner(this.OwnerWindow, this.OwnerWindow.Owner);
            }
            catch (Exception ex)
            {
                InfoLog.write("m_Swf_FlashCall Error:" + ex.Message, true);
            }
        }

        /// <summary>
        /// 调用函数
        /// </summary>
        /// <param name="funcName"></param>
        /// <returns></returns>
        private string CallFunction(string funcName)
        {
            try
            {
                // Uses the ExternalInterface invoke format with an XML return; a name the movie
                // has not registered makes the call fail, which gives an empty string.
                string xmlStr = this.axShockwaveFlash1.CallFunction("<invoke name=\"" + funcName + "\" returntype=\"xml\"/>");
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(xmlStr);
                // Only a top-level string result is read, so numbers or other result types also
                // come back as an empty string.
                return xmlDoc.SelectSingleNode("string").InnerText;
            }
            catch(Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 定义使用xml保持swf参数
        /// </summary>
        /// <param name="typeStr"></param>
        /// <returns></returns>
        public string GetXmlData(string typeStr)
        {
            string paramStr = "";
            try
            {
                string extendStr =  "";
                if (typeStr.Equals("resource"))
                    extendStr = "<extendParmer xml:space=\"preserve\"></extendParmer><resourceid/>";
                else
                    extendStr = "<extendParmer xml:space=\"preserve\"></extendParmer>";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                string xmlUrl ="";
                string xmlWidth = CallFunction("getWidth");
                string xmlHeight = CallFunction("getHight");
                // typeStr, width and height go in as raw markup, so a less-than sign or ampersand
                // in them makes LoadXml throw and the method return an empty string.
                xmlUrl = string.Format("<swfPara><sourceType>{0}</sourceType><swfWidth>{1}</swfWidth><swfHeight>{2}</swfHeight>"+
                    "{3}<content/><caption>我的Flash</caption></swfPara>", typeStr,xmlWidth,xmlHeight,extendStr);
                xmlDoc.LoadXml(xmlUrl);
                System.Xml.XmlNode root = xmlDoc.SelectSingleNode("swfPara/content");
                string content = CallFunction("getContent");
                // InnerText escapes the movie's content, so it may hold markup characters without
                // breaking the document.
                root.InnerText = content;
                if (typeStr == "resource")
                {
                    root = xmlDoc.SelectSingleNode("swfPara/resourceid");
                    content = CallFunction("getResInfo");
                    root.InnerText = content;
                }
                // Stays empty if anything above threw, including a null typeStr at the Equals
                // call.
                paramStr = xmlDoc.InnerXml;
            }
            catch (Exception ex)
            {
                InfoLog.write("GetXmlData error:" + ex.Message, true);
            }
            return paramStr;
        }

        private void axShockwaveFlash1_OnReadyStateChange(object sender, AxShockwaveFlashObjects._IShockwaveFlashEvents_OnReadyStateChangeEvent e)
        {
        }
    }
}
