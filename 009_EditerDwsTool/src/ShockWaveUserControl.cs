/*
 * Hosts a Flash ActiveX player in a WinForms user control, loads movies into it and sizes the
 * owning WPF window to fit the movie. SetMovie first passes the path through getRealRes, which
 * turns a file that starts with an "swd:" marker into a rebuilt temporary copy, and then hands the
 * resulting path to the player. The movie reports its width and height through FlashCall events.
 * Once both ratios are known, the handler resizes the control and OwnerWindow, so OwnerWindow must
 * be set before those events arrive. The other methods call movie functions by name and wrap their
 * text answers in XML.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using AxShockwaveFlashObjects;

namespace EditerDwsTool
{
    public class ShockWaveUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// scale of display ratio  拖放用
        /// </summary>
        public static double s_scale = 1;
        private SourceType typeSwf = SourceType.MP4;
        private Window k;
        private Border l;
        public float tscale = 0;
        /// <summary>
        /// Movie sizes are stored after division by s_scale. Both ratios stay 0 until the movie has
        /// reported both dimensions, and the resize waits for that.
        /// </summary>
        public int swfWidth = 0;
        public int swfHeight = 0;
        public double x_scale = 0;
        public double y_scale = 0;
        private IContainer components = null;
        public AxShockwaveFlash axShockwaveFlash1;

        /// <summary>
        /// Sets s_scale to the horizontal DPI divided by 96, with a floor of 1. For example, 144
        /// DPI gives 1.5 and 72 DPI gives 1. If the handle or graphics call throws, the value falls
        /// back to 1.
        /// </summary>
        public ShockWaveUserControl()
        {
            InitializeComponent();
            try
            {
                System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(this.Handle);
                s_scale = g.DpiX / 96.0f;
                // Screens below 96 DPI are treated as 1 so that later divisions by s_scale never
                // enlarge sizes.
                if (s_scale < 1) s_scale = 1;

            }
            catch (System.Exception)
            {
                s_scale = 1;
            }
        }
        public SourceType TypeSwf
        {
            get { return typeSwf; }
            set { typeSwf = value; }
        }
        #region set flashvars to udws

        #region 读取在线地址 自放swd原始资源
        /// <summary>
        /// 将自放资源释放到相应目录，以此才能读取素材库原始资源
        /// </summary>
        /// <param name="srcPath">源原文件路径</param>
        /// <param name="realPath">真实路径</param>
        /// <returns>true:成功 false:失败</returns>
        public static bool getRealRes(string srcPath, ref string realPath)
        {
            try
            {
                string outPath;
                string[] fnames = srcPath.Split('\\');
                System.IO.FileStream fss = new System.IO.FileStream(srcPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(fss, System.Text.Encoding.Default);
                byte[] byres;

                char[] flag = new char[5];
                flag = reader.ReadChars(5);
                string sflag = new string(flag);
                if (sflag != "swd:\x0000")
                {
                    reader.Close();
                    fss.Close();
                    realPath = srcPath;
                    return false;
                }
                int len1 = reader.ReadInt32();
                int len2 = reader.ReadInt32();
                // Reads the len2 trailing characters by seeking backwards from the end of the
                // file.
                fss.Seek(-len2, System.IO.SeekOrigin.End);
                flag = reader.ReadChars(len2);
                string temp = new string(flag);
                string m_tmp = Environment.GetEnvironmentVariable("TEMP");
                // A new GUID folder under TEMP keeps the output name the same as the source file
                // name without clashing with earlier extractions. CreateNew would throw if the
                // file already existed.
                outPath = m_tmp + "\\" + System.Guid.NewGuid().ToString();
                System.IO.DirectoryInfo fatherFolder = new System.IO.DirectoryInfo(outPath);
                fatherFolder.Create();
                outPath = outPath + "\\" + fnames[fnames.Length - 1];

                // Block B starts right after block A. For example, with len1 = 4 it covers bytes
                // 17 to 20, and it is written first.
                fss.Seek(13 + len1, System.IO.SeekOrigin.Begin);
                byres = reader.ReadBytes(len1);
                System.IO.FileStream fsr = new System.IO.FileStream(outPath, System.IO.FileMode.CreateNew);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fsr);
                writer.Write(byres);

                fss.Seek(13, System.IO.SeekOrigin.Begin);
                byres = reader.ReadBytes(len1);
                writer.Write(byres);

                // The body runs from 13 + 2·len1 up to the trailer. For example, a 100-byte file
                // with len1 = 4 and len2 = 10 gives 100 − 13 − 10 − 8 = 69 bytes.
                fss.Seek(13 + len1 * 2, System.IO.SeekOrigin.Begin);
                byres = reader.ReadBytes((int)(fss.Length - 13 - len2 - len1 * 2));
                writer.Write(byres);

                fss.Close();
                reader.Close();
                fsr.Close();
                writer.Close();
               
                realPath = outPath;
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// When getRealRes returns false, the original path is used unchanged. Both branches set
        /// Movie, but only non-SWF sources also receive FlashVars. Any exception is swallowed, so a
        /// failed load leaves the player as it was.
        /// </summary>
        public void SetMovie(SourceType _type, string path, string _flashvars)
        {
            try
            {
                
                //判断资源来源：1.来自本地 2.来自素材库
                //本地直接获取路径  素材库把自放swd释放至临时目录
                TypeSwf = _type;
                string fpath = "";
                if (!getRealRes(path, ref fpath))
                    fpath = path;

                if (typeSwf == SourceType.SWF)
                {
                    axShockwaveFlash1.Movie = fpath;
                }
                else
                {
                    axShockwaveFlash1.Movie = fpath;
                    axShockwaveFlash1.FlashVars = _flashvars;
                }
            }
            catch (System.Exception)
            {
                
            }
        }
        #endregion

        #region control form size
        /// <summary>
        /// 获取或设置承载SWF的Window,用于按素材资源宽高比或屏幕宽高比调整shockwave宽高
        /// </summary>
        public Window OwnerWindow
        {
            get { return k; }
            internal set { k = value; }
        }

        /// <summary>
        /// 获取或设置承载SWF的Border,用于按素材资源宽高比或屏幕宽高比调整shockwave宽高
        /// </summary>
        public Border OwnerBorder
        {
            get { return l; }
            internal set { l = value; }
        }

        #endregion
        private void ShockWaveUserControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The movie sends XML of the form &lt;flashCall
        /// functionName="…"&gt;&lt;arguments&gt;&lt;arg&gt;. Only "_width" and "_height" are
        /// handled. After both have arrived, every later call recomputes the layout. If OwnerWindow
        /// is null, or an argument is not an integer, the exception is swallowed and nothing
        /// resizes.
        /// </summary>
        private void m_Swf_FlashCall(object sender, _IShockwaveFlashEvents_FlashCallEvent e)
        {
            try
            {
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(e.request);
                XmlNode xn = xd.SelectSingleNode("/flashCall");
                string type = xn.Attributes["functionName"].Value;
                // Measure the Primary Screen.
                int maxWidth = (int)((SystemInformation.WorkingArea.Width - 58 * s_scale) / s_scale);
                int maxHeight = (int)((SystemInformation.WorkingArea.Height - 58 * s_scale) / s_scale);
                if (type.CompareTo("_width") == 0)
                {
                    xn = xd.SelectSingleNode("/flashCall/arguments/arg");
                    swfWidth = (int)(int.Parse(xn.InnerText) / s_scale);
                    x_scale = maxWidth * 1.0 / (swfWidth);
                }
                else if (type.CompareTo("_height") == 0)
                {
                    xn = xd.SelectSingleNode("/flashCall/arguments/arg");
                    swfHeight = (int)(int.Parse(xn.InnerText) / s_scale);
                    y_scale = maxHeight * 1.0 / (swfHeight);
                }


                if (x_scale != 0 && y_scale != 0)
                {

                    // A larger x_scale means height is the limit. For example, an 800×600 movie
                    // gives x = 2.33 and y = 1.64, so the control becomes 1309×982. The window is
                    // centred horizontally at Left 305 and pinned to Top 0.
                    if (x_scale > y_scale)
                    {
                        this.Height = (int)(swfHeight * y_scale);
                        this.Width = (int)(swfWidth * y_scale);
                        OwnerWindow.Width = (int)(swfWidth * y_scale);
                        OwnerWindow.Height = (int)(swfHeight * y_scale + 58 );
                        OwnerWindow.Left = (int)((SystemInformation.WorkingArea.Width/s_scale - OwnerWindow.Width) / 2.0);
                        OwnerWindow.Top = (int)(0);
                    }
                    else
                    {
                        // In the width-limited case, the ratio is recomputed against the full
                        // working width without the margin. This overwrites x_scale, and the
                        // window is centred both ways.
                        maxWidth = (int)(SystemInformation.WorkingArea.Width / s_scale);
                        x_scale = maxWidth * 1.0 / swfWidth;
                        this.Height = (int)(swfHeight * x_scale);
                        this.Width = (int)(swfWidth * x_scale);
                        OwnerWindow.Width = (int)(swfWidth * x_scale);
                        OwnerWindow.Height = (int)(swfHeight * x_scale + 58/s_scale);
                        OwnerWindow.Left = (int)((SystemInformation.WorkingArea.Width/s_scale - OwnerWindow.Width) / 2.0);
                        OwnerWindow.Top = (int)(((SystemInformation.WorkingArea.Height/s_scale) - (int)(swfHeight * x_scale + 58/s_scale)) / 2.0);
                      
                    }

                }


            }
            catch (System.Exception)
            {

            }

        }

        /// <summary>
        /// The function name is placed unescaped inside the invoke XML. The answer must parse as
        /// XML, because its root element's inner text is what gets returned.
        /// </summary>
        private string CallFunction(string funcName)
        {
            try
            {
                string strXml = axShockwaveFlash1.CallFunction("<invoke name=\"" + funcName + "\" returntype=\"xml\" />");

                XmlDocument xd = new XmlDocument();
                xd.LoadXml(strXml);

                XmlNode xn = xd.DocumentElement;
                // The player answers with the returned value as one element, such as <string> or
                // <number>. Any failure returns an empty string. Callers cannot tell a failure
                // apart from an empty answer.
                return xn.InnerText;
            }
            catch (System.Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Returns the text of the movie's getUdwsImage answer, or an empty string when the call
        /// fails.
        /// </summary>
        public string GetImageData()
        {
            string str_image = "";
            try
            {
                str_image = CallFunction("getUdwsImage");
            }
            catch (System.Exception)
            {

            }
            return str_image;
        }
        /// <summary>
        /// 获取课件资源信息。
        /// </summary>
        /// <param name="typeStr">返回资源信息类型：all:所有资源，audio：音频资源，image:图像资源，swfStr:课件属性</param>
        /// <returns>all:资源信息，新flash不支持</returns>
        /// <returns>audio:音频资源信息，如@"<audios><ID><![CDATA[AASubA]]></ID><File><![CDATA[audio/y.mp3]]></File><File><![CDATA[audio/y.mp3]]></File></audios>"</returns>
        /// <returns>image:图像资源信息，如@"<Images><ID>50740920</ID><Name>BEC-03-(10).jpg</Name><File>images/lr50740918809915956-50740920.jpg</File></Images>"</returns>
        /// <returns>swfStr:课件属性，如@"<systeminfo><SWFName></SWFName><SWFOut>ST_MC_hotpot_SwapImagesMove_onMouseOver,ST_MC_MoviePlayer_connectVideo</SWFOut></systeminfo>"</returns>
        public string GetXmlData(string typeStr)
        {
            string xmlData="";
            try
            {
                string strTemp="";
                if (typeStr.Equals("all"))
                {
                    strTemp = "edit"; //编辑直接返回所有资源
                }
                else
                {
                    strTemp = "isaveas";//课件保存之前读取资源信息
                }
                // The movie's answers are gathered through three separate calls, so the result
                // reflects the movie state at each call.
                XmlDocument xd = new XmlDocument();
                string xml;
                string iscc = CallFunction("GetCourseware_IsCreateCourse");
                string actxt = CallFunction("GetCourseware_Activation_Info");
                // The iscc and actxt texts are inserted raw as XML. The widget element holds the
                // adddata and image nodes that are filled below.
                xml = string.Format("<xml><type>{0}</type><widget><adddata></adddata><image></image></widget><actxt>{2}</actxt><iscc>{1}</iscc><DValue buildautio='true' builderrinfo='true' buildhotinfo='true' buildswfout='true' builduserdata='true' buildhits='false' buildplaylist='true'></DValue></xml>", typeStr, iscc, actxt, strTemp);
                xd.LoadXml(xml);
                XmlNode xn = xd.SelectSingleNode("/xml/widget/adddata");
                string strXml = CallFunction("getCoursewareInfo");
                // Setting InnerText escapes the answer, so the courseware info is stored as text
                // and not parsed as child nodes.
                xn.InnerText = strXml;
                // Only "all" also fills the image node. Any other type leaves it empty.
                if (typeStr=="all")
                {
                    xn = xd.SelectSingleNode("/xml/widget/image");
                    strXml = CallFunction("getUdwsImage");
                    XmlNode xn1 = xd.SelectSingleNode("/xml/widget/allview");
                    xn.InnerText = strXml;
                }
                
                // Any failure, including raw iscc or actxt text that does not parse as XML, makes
                // this method return an empty string.
                xmlData = xd.InnerXml;
            }
            catch (System.Exception)
            {

                
            }
            return xmlData;
        }

        /// <summary>
        /// Centres OwnerWindow in the working area using raw pixel sizes without s_scale, unlike
        /// the FlashCall layout. OwnerWindow must be set first.
        /// </summary>
        internal void MaxControl()
        {
            int maxWidth = SystemInformation.WorkingArea.Width;
            int maxHeight = SystemInformation.WorkingArea.Height;

            OwnerWindow.Left = (int)((maxWidth - OwnerWindow.Width) / 2.0);
            OwnerWindow.Top = (int)((maxHeight - OwnerWindow.Height) / 2.0);

        }
           

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released here. The ActiveX player is a child control and
            // is released through base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShockWaveUserControl));
            this.axShockwaveFlash1 = new AxShockwaveFlashObjects.AxShockwaveFlash();
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).BeginInit();
            this.SuspendLayout();
            // 
            // axShockwaveFlash1
            // 
            this.axShockwaveFlash1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axShockwaveFlash1.Enabled = true;
            this.axShockwaveFlash1.Location = new System.Drawing.Point(0, 0);
            this.axShockwaveFlash1.Name = "axShockwaveFlash1";
            this.axShockwaveFlash1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axShockwaveFlash1.OcxState")));
            this.axShockwaveFlash1.Size = new System.Drawing.Size(757, 470);
            this.axShockwaveFlash1.TabIndex = 0;
            this.axShockwaveFlash1.FlashCall += new AxShockwaveFlashObjects._IShockwaveFlashEvents_FlashCallEventHandler(this.m_Swf_FlashCall);
            // 
            // ShockWaveUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axShockwaveFlash1);
            this.Name = "ShockWaveUserControl";
            this.Size = new System.Drawing.Size(757, 470);
            this.Load += new System.EventHandler(this.ShockWaveUserControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }

}
