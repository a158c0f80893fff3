/*
 * Hosts a Flash ActiveX player inside a WinForms control and sizes the WPF window that owns it. A
 * caller sets OwnerWindow, then calls SetMovie or SetMovie1. These resolve the path and load the
 * movie, and for SWF sources they resize and center the window to the movie's stage size. Later
 * the movie can resize control and window through setWidth or setHight requests handled in
 * m_Swf_FlashCall. GetXmlData queries the movie through ExternalInterface calls to build one
 * swfPara XML string. All four methods log their exceptions through InfoLog instead of throwing.
 */
using RalvaRia.ObteRix;
using System;
using System.Windows.Forms;

namespace RalvaRia.CalteLor
{
    public partial class PreShockWaveUserControl : UserControl
    {
        /// <summary>
        /// Set from _type by SetMovie and SetMovie1; only the SWF value leads to the window being
        /// resized and centered.
        /// </summary>
        private Enumeration.SourceType typeSwf; //类型
        /// <summary>
        /// Must be set before a SWF load or a size request from the movie, since both write its
        /// Width and Height; if it is null, those steps throw and the error is only logged.
        /// </summary>
        private System.Windows.Window ownerWindow; //文件所在的窗体
        private System.Windows.Controls.Border ownerBorder; //文档查看器的border
        public float tscale;
        /// <summary>
        /// Written only by m_Swf_FlashCall on a setWidth request and zero until one arrives;
        /// swfHeight works the same way for setHight.
        /// </summary>
        public int swfWidth;
        public int swfHeight;

        public PreShockWaveUserControl()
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
            // A failure below, such as a null OwnerWindow, is logged and the method returns
            // normally, so a movie already assigned to the player stays loaded.
            try
            {
                typeSwf = _type;
                string fileName2Open = "";
                // getRealRes may supply another file name through the ref argument; when it
                // returns false, the path is used as given.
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
                    // Both sides are reset together when either is below its minimum, so a 300 by
                    // 600 movie ends as 420 by 380, not 420 by 600.
                    if (w < 420 || h < 380)
                    {
                        w = 420;
                        h = 380;
                    }
                    //swf播放器的显示面板
                    this.OwnerWindow.Width = w;
                    // The window is made 40 taller than the movie height, so the 420 by 380
                    // minimum gives a 420 by 420 window.
                    this.OwnerWindow.Height = h + 40;
                    ShockWaveWindow.SetWindowInCenterOwner(this.OwnerWindow, this.OwnerWindow.Owner);
                }
                else
                {
                    //桌面播放器
                    this.axShockwaveFlash1.Movie = fileName2Open;
                    // Non-SWF sources skip all window sizing and only pass _flashvars to the
                    // player, after Movie is set.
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
                    // Unlike SetMovie, OwnerWindow is cast to SwfPreviewWindow and centered over
                    // that window's OwnerWindow; if the cast fails, the error is logged after the
                    // resize has already happened.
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
                // The request needs a root element named root with a functioname attribute;
                // otherwise the exception is logged and nothing changes.
                xmlDoc.LoadXml(e.request);
                System.Xml.XmlNode root = xmlDoc.SelectSingleNode("root");
                string functionName = root.Attributes["functioname"].Value;
                if (functionName.CompareTo("setWidth") == 0)//设置的是宽度
                {
                    root = xmlDoc.SelectSingleNode("//string");
                    // Reads the first string element anywhere in the request, so a setWidth
                    // request holding 640 makes control and window 640 wide; non-numeric text
                    // makes Int32.Parse throw, which is logged.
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
                // Runs after either branch and for any other function name, so every request
                // recenters the window through the SwfPreviewWindow cast.
                PelleMex.DSPLWindow.SwfPreviewWindow.SetWindowInCenterOwner(this.OwnerWindow, ((PelleMex.DSPLWindow.SwfPreviewWindow)this.OwnerWindow).OwnerWindow);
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
                // Sends an ExternalInterface invoke request that asks for an XML result; if the
                // movie has no such callback, the call fails and an empty string comes back.
                string xmlStr = this.axShockwaveFlash1.CallFunction("<invoke name=\"" + funcName + "\" returntype=\"xml\"/>");
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(xmlStr);
                // Only a result serialized as a top-level string element is read; any other result
                // or exception yields an empty string, so callers cannot tell a failure from empty
                // text.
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
                string extendStr = "";
                if (typeStr.Equals("resource"))
                    extendStr = "<resourceid></resourceid><extendParmer xml:space=\"preserve\"></extendParmer>";
                else
                    extendStr = "<extendParmer xml:space=\"preserve\"></extendParmer>";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                string xmlUrl = "";
                string xmlWidth = CallFunction("getWidth");
                string xmlHeight = CallFunction("getHight");
                // Width, height and typeStr are spliced in as raw markup, so a value holding a
                // less-than sign or ampersand makes LoadXml throw and the method return an empty
                // string.
                xmlUrl = string.Format("<swfPara><sourceType>{0}</sourceType><swfWidth>{1}</swfWidth><swfHeight>{2}</swfHeight>" +
                    "{3}<content/><caption>我的Flash</caption></swfPara>", typeStr, xmlWidth, xmlHeight, extendStr);
                xmlDoc.LoadXml(xmlUrl);
                System.Xml.XmlNode root = xmlDoc.SelectSingleNode("swfPara/content");
                string content = CallFunction("getContent");
                // Set through InnerText, so the movie's content is escaped and may hold any text,
                // unlike the spliced values above.
                root.InnerText = content;
                if (typeStr == "resource")
                {
                    root = xmlDoc.SelectSingleNode("swfPara/resourceid");
                    content = CallFunction("getResInfo");
                    root.InnerText = content;
                }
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
