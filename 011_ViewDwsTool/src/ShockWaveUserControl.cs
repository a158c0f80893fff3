/*
 * Hosts the Shockwave Flash ActiveX player inside a WinForms control and sizes the owning WPF
 * window around the loaded content. SetMovie first passes the path through getRealRes, which turns
 * a file starting with the "ViewD" marker into a rebuilt temporary copy, and then loads that copy
 * or the original path into the player. The player reports its content width and height through
 * FlashCall events, and once both are known the handler scales the control and the window to fit
 * the screen working area. CallFunction invokes player functions by name; GetImageData and
 * GetXmlData use it to fetch a capture and to build a manifest string. Screen arithmetic divides
 * pixel values by the static s_scale that the constructor derives from the DPI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using AxShockwaveFlashObjects;
using System.Xml;
using System.Runtime.InteropServices;
using zlib;

namespace ViewDwsTool
{
    public class ShockWaveUserControl : System.Windows.Forms.UserControl
    {
        public AxShockwaveFlash axShockwaveFlash1;
        /// <summary>
        /// Defaults to MP4; SetMovie overwrites it on every call.
        /// </summary>
        private SourceType typeSwf = SourceType.MP4;
        // 当前屏幕的缩放系数
        public static double s_scale = 1;
        /// <summary>
        /// Static, so all instances share the last path resolved by SetMovie, whether a temporary
        /// copy or the caller's path.
        /// </summary>
        public static string realpath = "";

        public float tscale = 0;
        /// <summary>
        /// Content size reported by the player, already divided by s_scale.
        /// </summary>
        public int swfWidth = 0, swfHeight = 0;
        /// <summary>
        /// Fit ratios of the working area to the content; each stays 0 until its dimension arrives,
        /// and the window is resized only once both are non-zero.
        /// </summary>
        public double x_scale = 0, y_scale = 0;

        private System.ComponentModel.IContainer components = null;

        public SourceType TypeSwf
        {
            get { return typeSwf; }
            set { typeSwf = value; }
        }

        /// <summary>
        /// The constructor also writes the static s_scale, so the last control created sets the
        /// scale that all instances use.
        /// </summary>
        public ShockWaveUserControl()
        {
            InitializeComponent();

            try
            {
                // Reading Handle creates the window handle if needed. At 144 DPI s_scale becomes
                // 1.5; a DPI below 96 is raised to 1, and any failure leaves 1.
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(this.Handle);
                s_scale = graphics.DpiX / 96;

                if (s_scale < 1)
                {
                    s_scale = 1;
                }
            }
            catch (Exception e)
            {
                s_scale = 1;
            }
        }

        /// <summary>
        /// Returns true with realPath set to a new temporary file when srcPath has the marker
        /// header. Returns false with realPath set to srcPath when it lacks the header, and returns
        /// false with realPath untouched when any step throws.
        /// </summary>
        public static bool getRealRes(string srcPath, ref string realPath)
        {
            try
            {
                string path;

                // Only the last segment, the file name, is used to name the output copy.
                string[] split = srcPath.Split('\\');

                FileStream fs = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                BinaryReader binary = new BinaryReader(fs, Encoding.Default);
                byte[] pData;

                char[] buf = binary.ReadChars(5);
                string sbuf = new string(buf);

                if (sbuf != "ViewD")
                {
                    binary.Close();
                    fs.Close();

                    realPath = srcPath;

                    return false;
                }

                //固定值 ViewD
                int versionLen = binary.ReadInt32();
                // The header is 5 marker characters plus two Int32 values, 13 bytes in all, which
                // is why later offsets start at 13; magicLen is the length of a trailer at the end
                // of the file.
                int magicLen = binary.ReadInt32();

                fs.Seek(-magicLen, SeekOrigin.End);

                buf = binary.ReadChars(magicLen);
                string magic = new string(buf);

                // A new GUID-named folder under TEMP keeps the copy's original name without
                // colliding with earlier copies, which matters because CreateNew throws if the
                // file already exists.
                string appData = Environment.GetEnvironmentVariable("TEMP");
                path = appData + "\\" + System.Guid.NewGuid().ToString();

                DirectoryInfo di = new DirectoryInfo(path);
                di.Create();

                path = path + "\\" + split[split.Length-1];

                // The two versionLen blocks after the header are written in swapped order. For
                // example, with versionLen 4, magicLen 6 and a 100-byte file, bytes 17–20 are
                // written, then bytes 13–16, then 73 bytes from offset 21, leaving out the
                // trailer.
                fs.Seek(13 + versionLen, SeekOrigin.Begin);
                pData = binary.ReadBytes(versionLen);


                FileStream fsDest = new FileStream(path, FileMode.CreateNew);
                BinaryWriter bw = new BinaryWriter(fsDest);
                bw.Write(pData);

                fs.Seek(13, SeekOrigin.Begin);
                pData = binary.ReadBytes(versionLen);

                bw.Write(pData);

                fs.Seek(13 + versionLen * 2, SeekOrigin.Begin);
                pData = binary.ReadBytes((int)fs.Length - 13 - magicLen - versionLen * 2);

                bw.Write(pData);

                fs.Close();
                binary.Close();
                fsDest.Close();
                bw.Close();

                realPath = path;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void SetMovie(SourceType _type,string path,string _flashvars)
        {
            try
            {
                TypeSwf = _type;

                // Cleared first so a failed getRealRes can be told apart, and the caller's path is
                // used as the fallback.
                realpath = "";

                if (!getRealRes(path, ref realpath))
                    realpath = path;


                // Only SWF input sizes the window here; other types pass the flash variables to
                // the player instead.
                if (typeSwf == SourceType.SWF)
                {
                    axShockwaveFlash1.Movie = realpath;

                    // Any exception, including one raised while OwnerWindow is still unset, is
                    // swallowed by the outer catch, so the movie may load while the window keeps
                    // its size.
                    FlashInfo info = null;
                    int width = 0;
                    int height = 0;

                    try
                    {
                        info = new FlashInfo(realpath);

                        width = (int)(info.Width / 1);
                        height = (int)(info.Height / 1);

                    }
                    catch
                    {
                        // Used when FlashInfo cannot read the file's dimensions.
                        width = 720;
                        height = 540;
                    }

                    // The two dimensions are replaced together: 800×300 becomes 420×380, not
                    // 800×380.
                    if (width < 420 || height < 380)
                    {
                        width = 420;
                        height = 380;
                    }

                    OwnerWindow.Width = width;
                    // Adds 26 pixels, converted by s_scale, of extra height on top of the content.
                    OwnerWindow.Height = height + (int)(26 / s_scale);

                    // Working-area pixels are divided by s_scale to match the window's units
                    // before centring.
                    int screenWidth = (int)(SystemInformation.WorkingArea.Width / s_scale);
                    int screenHeight = (int)(SystemInformation.WorkingArea.Height / s_scale);

                    OwnerWindow.Left = (int)((screenWidth - OwnerWindow.Width) / 2);
                    OwnerWindow.Top = (int)((screenHeight - OwnerWindow.Height) / 2);

                }
                else
                {
                    axShockwaveFlash1.Movie = realpath;
                    axShockwaveFlash1.FlashVars = _flashvars;
                }
            }
            catch (Exception error)
            {
            }
        }

        private Window ownerWindow;
        public Window OwnerWindow
        {
            get
            {
                return ownerWindow;
            }
            internal set
            {
                ownerWindow = value;
            }
        }

        private Border ownerBorder;
        public Border OwnerBorder
        {
            get
            {
                return ownerBorder;
            }
            internal set
            {
                ownerBorder = value;
            }
        }

        private void ShockWaveUserControl_Load(object sender, EventArgs e)
        {

        }

        #region MyRegion

        /// <summary>
        /// The player sends an invoke request whose string argument's dir attribute is "width" or
        /// "height" and whose number argument carries that size in pixels.
        /// </summary>
        private void m_Swf_FlashCall(object sender, _IShockwaveFlashEvents_FlashCallEvent e)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading the request cannot fetch external entities or DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(e.request);

                XmlNode node = doc.SelectSingleNode("invoke/arguments/string");

                string val = node.Attributes["dir"].Value;

                int max_width, max_height;

                // At s_scale 1 a 1920×1040 working area makes max_width 1920 − 30 = 1890 and
                // max_height 1010.
                max_width = (int)((SystemInformation.WorkingArea.Width - 30 * s_scale) / s_scale);

                max_height = (int)((SystemInformation.WorkingArea.Height - 30 * s_scale) / s_scale);

                if (val.CompareTo("width") == 0)
                {
                    node = doc.SelectSingleNode("invoke/arguments/number");

                    swfWidth = (int)(int.Parse(node.InnerText) / s_scale);

                    x_scale = max_width * 1.0 / swfWidth;
                }
                else if (val.CompareTo("height") == 0)
                {
                    node = doc.SelectSingleNode("invoke/arguments/number");

                    swfHeight = (int)(int.Parse(node.InnerText) / s_scale);

                    y_scale = max_height * 1.0 / swfHeight;
                }

                // The smaller ratio limits the fit. At s_scale 1 with a 1920×1040 area and 800×600
                // content, x_scale is 2.36 and y_scale is 1.68, so the height limits the fit. The
                // control becomes about 1346×1010, the window gets 30 extra height, and the window
                // sits at the top with Left (1920−1346)/2 = 287.
                if (x_scale != 0 && y_scale != 0)
                {
                    if (x_scale > y_scale)
                    {
                        this.Height = (int)(swfHeight * y_scale);
                        this.Width = (int)(swfWidth * y_scale);

                        OwnerWindow.Width = (int)(swfWidth * y_scale);
                        OwnerWindow.Height = (int)(swfHeight * y_scale + 30);


                        OwnerWindow.Left = (int)((SystemInformation.WorkingArea.Width/s_scale - OwnerWindow.Width) / 2);
                        OwnerWindow.Top = 0;
                    }
                    else
                    {
                        // When width limits the fit, the ratio is recomputed against the full
                        // working-area width with no 30-pixel margin, and the window is centred
                        // vertically.
                        max_width =(int)(SystemInformation.WorkingArea.Width/s_scale);

                        x_scale = max_width * 1.0 / swfWidth;

                        this.Height = (int)(swfHeight * x_scale);
                        this.Width = (int)(swfWidth * x_scale);

                        OwnerWindow.Width = (int)(swfWidth * x_scale);
                        OwnerWindow.Height = (int)(swfHeight * x_scale + 30 / s_scale);

                        OwnerWindow.Left =(int)((SystemInformation.WorkingArea.Width / s_scale - OwnerWindow.Width) / 2);
                        OwnerWindow.Top = (int)((SystemInformation.WorkingArea.Height / s_scale - (int)(swfHeight * x_scale + 30 / s_scale)) / 2);
                    }
                }
            }
            catch (Exception error)
            {
            }
        }

        //调用动作脚本的函数
        private string CallFunction(string funcName)
        {
            try
            {
                // funcName goes into the request as is. The player answers with the returned value
                // as one element, such as <string> or <number>, and its text is the result; any
                // failure yields "".
                string xml = axShockwaveFlash1.CallFunction("<invoke name=\"" + funcName + "\" returntype=\"xml\"></invoke>");

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNode node = doc.DocumentElement;

                return node.InnerText;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the player's getCaptureImg result as text, or "" when the call fails.
        /// </summary>
        public string GetImageData()
        {
            string ret = "";
            try
            {
                ret = CallFunction("getCaptureImg");
            }
            catch (Exception error)
            {

            }
            return ret;
        }

        /// <summary>
        /// Builds a manifest with the content's id, name and duration from the player. For typeStr
        /// "c" it also adds the capture in the cover element and uses the lecture placeholder URL;
        /// for anything else it uses the viewer one. Returns "" on any failure.
        /// </summary>
        public string GetXmlData(string typeStr)
        {
            string ret = "";
            try
            {
                string defaultUrl = "";

                if (typeStr.Equals("c"))
                {
                    defaultUrl = "__DEFAULT_LECTURE_RES_URL_FOR_CONVERITER__";
                }
                else
                {
                    defaultUrl = "__DEFAULT_VIEWER_RES_URL_FOR_CONVERITER__";
                }

                XmlDocument doc = new XmlDocument();

                string manifestXml;

                string id = CallFunction("getClassId");
                string name = CallFunction("getClassName");

                // id and name are escaped, so a value containing XML markup characters stays text.
                manifestXml = string.Format("<?xml version=\"1.0\" encoding=\"UTF-8\"?><adoby_discussion_manifest type=\"{0}\" version=\"1.0\"><head><id>{1}</id><name>{2}</name><res_url>{3}/</res_url><duration></duration><cover></cover></head><body></body></adoby_discussion_manifest>", typeStr, System.Security.SecurityElement.Escape(id), System.Security.SecurityElement.Escape(name), defaultUrl);

                doc.LoadXml(manifestXml);

                XmlNode node = doc.SelectSingleNode("adoby_discussion_manifest/head/duration");

                // CallFunction returns "" on failure, so a failed call leaves the element empty
                // rather than aborting.
                string val = CallFunction("getDuration");

                node.InnerText = val;

                if (typeStr == "c")
                {
                    node = doc.SelectSingleNode("adoby_discussion_manifest/head/cover");

                    val = CallFunction("getCaptureImg");

                    XmlNode cover = doc.SelectSingleNode("adoby_discussion_manifest/head/cover");

                    node.InnerText = val;


                }

                ret = doc.InnerXml;
            }
            catch (Exception error)
            {

            }
            return ret;
        }

        /// <summary>
        /// Centres the window in raw working-area pixels, without the s_scale division used by
        /// SetMovie and the FlashCall handler.
        /// </summary>
        internal void MaxControl()
        {
            int screenWidth = SystemInformation.WorkingArea.Width;
            int screenHeight = SystemInformation.WorkingArea.Height;

            OwnerWindow.Left = (int)((screenWidth - OwnerWindow.Width) / 2);
            OwnerWindow.Top = (int)((screenHeight - OwnerWindow.Height) / 2);
        }
        #endregion


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only on explicit disposal; the player
            // control is disposed through the Controls collection by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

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
