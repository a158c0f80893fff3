/*
 * Inserts classroom resources into the presentation open in PowerPoint. The resources are pictures
 * with click hyperlinks, icon cards for attached files, full-slide quiz and HTML5 images, audio,
 * video, and OLE objects. Most insertion methods follow the same path. First they find the target
 * slide's Shapes collection, either from the current selection or by creating or choosing a slide.
 * Then they prepare an image file, which is a temporary PNG, a generated icon card or a given
 * file, and hand it to an OfficeEdit helper. Finally they attach a mouse-click hyperlink and/or a
 * custom XML part whose Id is written into the shape name. State comes from Globals.ThisAddIn (the
 * Application object and the app_ppt_wps flag), and failures are logged through InfoLog instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.ObvoTor;
using System.IO;
using Office = Microsoft.Office.Core;
using PPT = Microsoft.Office.Interop.PowerPoint;
using System.Drawing;
using System.Runtime.InteropServices;
using LessonPreparationToolAddIn.Model;
using LessonPreparationToolAddIn.Model.Property;
using LessonPreparationToolAddIn.Model.UdpModel;
using LessonPreparationToolAddIn.Enumeration;
using LessonPreparationToolAddIn.Properties;

namespace LessonPreparationToolAddIn.VSTOEditer
{
    /// <summary>
    /// Public entry points for resource insertion. Apart from the Vstoparams property, nothing an
    /// insertion needs is kept on the instance; the methods read the active presentation from
    /// Globals.ThisAddIn each time they run.
    /// </summary>
    public class AddResourceControl
    {
        /// <summary>
        /// Win32 imports from user32 for reparenting, moving and showing windows, and for reading
        /// and writing window styles.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndParent);
        [DllImport("user32.dll")]
        public static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool BRePaint);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();
        /// <summary>
        /// Standard Win32 child-window style bit, for use with the style value read and written
        /// through GetWindowLong/SetWindowLong.
        /// </summary>
        public const long WS_CHILD = 0X40000000L;

        /// <summary>
        /// Standard Win32 index that makes GetWindowLong/SetWindowLong address the window style.
        /// </summary>
        public const int GWL_STYLE = -16;
        [DllImport("user32.dll")]
        public static extern void SetWindowLong(IntPtr handle, int oldStyle, IntPtr newStyle);

        [DllImport("user32.dll")]
        public static extern long GetWindowLong(IntPtr handle, int style);

        VstoParamsClass vstoparams;

        public VstoParamsClass Vstoparams
        {
            get { return vstoparams; }
            set { vstoparams = value; }
        }

        public void OpenEditSubjectToolAPI(string url)
        {
        }
        /// <summary>
        /// 保存PPT
        /// </summary>
        internal void SavePPT()
        {
            // Any exception from saving is written to the log with its stack trace and not
            // rethrown, so the caller cannot tell from this method whether the save happened.
            try
            {
                Globals.ThisAddIn.Application.ActivePresentation.Save();
            }
            catch (Exception ex)
            {
                InfoLog.write("子母课保存ppt出现异常:" + ex.Message + "\r\n" + ex.StackTrace, true);
            }
        }

        #region 添加Image

        /// <summary>
        /// Saves the caller's bitmap as a temporary PNG and inserts it at the top-left of the
        /// selected slide at the bitmap's pixel size. A click on the picture then opens
        /// recive.FileUrl, with recive.Title as the tooltip. The bitmap is disposed inside this
        /// method, so the caller must not use it afterwards.
        /// </summary>
        public void AddinHtml5ToolImageHyperLinkAPI(Bitmap bitmap, SZHtml5DataModel recive)
        {
            try
            {
                //清理空白自定义形状
                StaticFunctionHelper.CleaMsoShapeNotPrimitive();
                // Stays null when there is no window, selection or selected slide, because the
                // lookup below throws and the error is only logged; the null is then passed on to
                // OfficeEdit.AddPictureToPPT.
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = Globals.ThisAddIn.Application.ActivePresentation;
                try
                {
                    // Only the first selected slide of the first document window is used as the
                    // target.
                    shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                // Fallback size, used only if reading the bitmap's dimensions fails.
                int width = 100, height = 30;
                string fullpath = "";
                // A new GUID-named folder under %TEMP% holds a GUID-named .png, so repeated
                // inserts do not collide on the same image file.
                fullpath = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString();
                var dir = new DirectoryInfo(fullpath);
                dir.Create();
                fullpath = fullpath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString() + ".png";
                // The PNG must be written before the finally block below disposes the bitmap.
                bitmap.Save(fullpath, System.Drawing.Imaging.ImageFormat.Png);
                try
                {
                    width = bitmap.Width;
                    height = bitmap.Height;
                }
                catch
                {
                }
                finally
                {
                    // Runs whether or not reading the size succeeded, so ownership of the bitmap
                    // always ends here.
                    bitmap.Dispose();
                }
                // The picture is placed at (0,0) with the bitmap's size; for example, a 320x180
                // bitmap becomes a 320x180 shape. The click action of the new shape is then taken
                // for configuration.
                var action = OfficeEdit.AddPictureToPPT(shapes, fullpath, new System.Drawing.Rectangle(new Point(0, 0), new System.Drawing.Size(width, height))).ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                // The click target and tooltip both come from the received model.
                action.Hyperlink.Address = recive.FileUrl;
                action.Hyperlink.ScreenTip = recive.Title;
            }
            catch (Exception e)
            {
                // Errors from saving, inserting or configuring the link end here and are logged
                // with their stack trace; the method never throws to its caller.
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion

        /// <summary>
        /// 打开PPT文件
        /// </summary>
        /// <param name="filepath"></param>
        public void OpenPptORPptx(string filepath)
        {
            // Delegates opening to OfficeEdit with the application's Presentations collection.
            OfficeEdit.OpenPPT(Globals.ThisAddIn.Application.Presentations, filepath);
        }

        #region 插入测试

        /// <summary>
        /// Adds one new slide per question, fills it with the question's PNG at full slide size,
        /// and links a click on the picture to the question's ShowUrl. An empty list adds nothing.
        /// Each new slide is selected, and the next one is inserted after the selected slide, so
        /// the questions land in list order one after another.
        /// </summary>
        public void AddinInsertTestHyperLinkAPI(List<Question> test_list)
        {
            // Fixed tooltip shown for every quiz picture.
            string tittle = "测验";
            foreach (Question item in test_list)
            {
                // Reset for each question. If slide creation throws, it stays null and is passed
                // as null to AddPictureToPPT2.
                PPT.Shapes s = null;
                try
                {
                    PPT.Presentation p = null;
                    p = Globals.ThisAddIn.Application.ActivePresentation;
                    // An empty presentation gets its first slide with the title layout at position
                    // 1.
                    if (p.Slides.Count == 0)
                    {
                        PPT.Slide curSlide = p.Slides.Add(1, PPT.PpSlideLayout.ppLayoutTitle);
                        curSlide.Select();
                        s = curSlide.Shapes;
                        // Deletes shapes from the front of the new slide while they are
                        // msoShapeNotPrimitive, and stops at the first other shape or when the
                        // slide is empty, so shapes after it are kept. The code always reads
                        // Shapes[1] because each deletion shifts the remaining shapes forward.
                        while (s.Count > 0)
                        {
                            PPT.Shape shape = curSlide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                        curSlide.Select();
                    }
                    else
                    {
                        PPT.Slide curSlide = null;
                        try
                        {
                            // Inserts right after the selected slide; for example, with slide 3
                            // selected the question slide becomes slide 4.
                            int index = p.Windows[ 1].Selection.SlideRange[ 1].SlideIndex;
                            curSlide =p.Slides.Add(index + 1, PPT.PpSlideLayout.ppLayoutTitle);
                        }
                        catch (Exception ex)
                        {
                            // Without a usable selection the slide is appended at the end instead.
                            curSlide = p.Slides.Add(p.Slides.Count + 1, PPT.PpSlideLayout.ppLayoutTitle);
                        }
                        // Selecting the new slide makes it the reference point for the next
                        // question's insertion index.
                        curSlide.Select();
                        s = curSlide.Shapes;
                        // Same front-of-slide cleanup as in the empty-presentation branch.
                        while (s.Count > 0)
                        {
                            PPT.Shape shape = curSlide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("添加图片-->AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                // The 960x540 defaults apply only if PageSetup cannot be read; otherwise the
                // slide's own size is truncated to int, so 720.0 x 540.0 gives 720x540.
                int height = 540;
                int width = 960;
                try
                {
                    width = (int)(Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideWidth);
                    height = (int)(Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideHeight);
                }
                catch (Exception)
                {
                }
                // The question's PngData is stretched over the whole slide from the top-left
                // corner.
                PPT.Shape sha = OfficeEdit.AddPictureToPPT2(s, item.PngData, new System.Drawing.Rectangle(new Point(), new System.Drawing.Size(width, height)));
                PPT.ActionSetting action = sha.ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                action.Hyperlink.Address = item.ShowUrl;
                action.Hyperlink.ScreenTip = tittle;

                // Every quiz picture gets the same fixed name, with no per-question id in it.
                sha.Name = string.Format("{0}", ("__PHCDSTK__TEST__"));
            }
        }
        #endregion

        #region 插入动物总动 doc场景

        /// <summary>
        /// Inserts a picture for a DWS, SWF or HTML3D resource at pt on the selected slide, scaled
        /// down to fit the slide, and links a click on it to _path with _name as tooltip. For DWS
        /// the name, tool id and serialize id are also stored in a custom XML part that the shape
        /// name points to.
        /// </summary>
        public void AddinDWSImageHyperLinkAPI(string _path, string imagefile, SourceType _type, string _name,string _toolid,string _serializeid, System.Windows.Point pt = new System.Windows.Point())
        {
            try
            {
                //清理空白自定义形状
                StaticFunctionHelper.CleaMsoShapeNotPrimitive();
                PPT.Shapes shapes = null;
                try
                {
                    // Stays null when nothing is selected; the error is logged with its stack
                    // trace and insertion continues with the null collection.
                    shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message + "\r\n" + ex.StackTrace, true);
                }
                // 600x480 is kept only if the image file cannot be opened; in that case no
                // slide-size fitting happens either.
                int width = 600, height = 480;
                string image = imagefile;
                // For DWS, GenerateImage receives image by reference and may replace it with a
                // file written under the DWSCache folder; other types use imagefile unchanged.
                if (_type == SourceType.DWS)
                {
                    string path = SystemConfigInfo.s_Path + "\\DWSCache"; //文件临时目录
                    StaticFunctionHelper.GenerateImage(imagefile, path, ref image);
                }

                int tempW = width, tempH = height;
                try
                {
                    // The image is opened only to read its size and is disposed right away, so
                    // Image.FromFile does not keep the file locked while PowerPoint inserts it.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(image);
                    width = img.Width;
                    height = img.Height;
                    tempW = width;
                    tempH = height;
                    img.Dispose();
                
                    float slideHeight = Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideHeight;
                    int slideWidth = Convert.ToInt32(Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideWidth);
                    int pptH = Convert.ToInt32(slideHeight);
                    // Fits the width first and then the height, each time scaling from the
                    // original size so the aspect ratio is kept. For example, a 2000x1500 image on
                    // a 960x540 slide becomes 960x720 with 960/2000 = 0.48, and because 720 > 540
                    // it becomes 720x540 with 540/1500 = 0.36. An image that already fits keeps
                    // its size.
                    if (width > slideWidth)
                    {

                        double scale = Convert.ToDouble(slideWidth) / width;
                        tempW = Convert.ToInt32(scale * width);
                        tempH = Convert.ToInt32(scale * height);
                    }
                    // This compares the possibly width-scaled height, but the new scale is taken
                    // from the original height, which undoes the first step rather than
                    // compounding it.
                    if (tempH > pptH)
                    {
                        double scale = Convert.ToDouble(pptH) / height;

                        tempW = Convert.ToInt32(scale * width);
                        tempH = Convert.ToInt32(scale * height);
                    }
                }
                catch (Exception)
                {
                     
                }

                // pt is truncated to whole points; the default pt of (0,0) places the picture at
                // the top-left.
                PPT.Shape picture = OfficeEdit.AddPictureToPPT(shapes, image, new System.Drawing.Rectangle((int)pt.X, (int)pt.Y, tempW, tempH));

               
                // app_ppt_wps selects a host-specific branch; both branches set the same click
                // hyperlink to _path with _name as the tooltip.
                if ((int)Globals.ThisAddIn.app_ppt_wps == 0)
                {
                    PPT.ActionSetting action = picture.ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                    action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                    action.Hyperlink.Address = _path;
                    action.Hyperlink.ScreenTip = _name;
                }
                else
                { 
                    PPT.ActionSetting action = picture.ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                    action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                    action.Hyperlink.Address = _path;
                    action.Hyperlink.ScreenTip = _name;
                }

                #region 更换保存场景机制
                //隐藏保存子工具信息 
                if (_type == SourceType.DWS)
                {
                    //先对子工具信息做Base64编码
                    string macThumb = _name + "_" + _toolid + "_" + _serializeid;
                    // Base64 of the UTF-8 bytes keeps the joined text valid inside the XML element
                    // whatever characters it contains; for example, name A, tool 7 and serialize x
                    // join to A_7_x before encoding.
                    string str = Convert.ToBase64String(Encoding.UTF8.GetBytes(macThumb));
                    // The part's Id is written into the shape name, so the stored tool data can be
                    // found again from the shape.
                    Office.CustomXMLPart customerdata = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.Add(string.Format("<SZGJ>{0}</SZGJ>", str), Type.Missing);
                    picture.Name = string.Format("__PHCDSTK__DWS_{0}", customerdata.Id);
                    // The new picture becomes the current selection.
                    picture.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                }
                else if (_type == SourceType.SWF)
                {
                    // SWF and HTML3D pictures get fixed names without a data part; any other type
                    // keeps the name the helper gave it.
                    picture.Name = string.Format("__PHCDSTK__SWF_");
                }
                else if (_type == SourceType.HTML3D)
                {
                    picture.Name = string.Format("__PHCDSTK__HTML3D_");
                }
                #endregion

            }
            catch (Exception e)
            {
                // Every failure in this method, including image generation or part creation, is
                // logged and swallowed.
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion

        #region 添加图片 非附件 或者不是ppt本地资源 还有场景
        /// <summary>
        /// Same temporary-PNG flow as AddinHtml5ToolImageHyperLinkAPI, except the link address and
        /// tooltip are passed in directly; the bitmap is likewise disposed here.
        /// </summary>
        public void AddinPngHyperLinkAPIForSZTools(Bitmap bitmap, string _name, string _path)
        {
            try
            {
                //清理空白自定义形状
                StaticFunctionHelper.CleaMsoShapeNotPrimitive();
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = Globals.ThisAddIn.Application.ActivePresentation;
                try
                {
                    // Null on failure, as in the other selection-based inserts.
                    shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                // Fallback size if the bitmap's dimensions cannot be read.
                int width = 100, height = 30;
                string fullpath = "";
                // A GUID folder plus a GUID file name give each call its own PNG path under
                // %TEMP%.
                fullpath = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString();
                var dir = new DirectoryInfo(fullpath);
                dir.Create();
                fullpath = fullpath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString() + ".png";
                // Saved before disposal; the file stays on disk after insertion.
                bitmap.Save(fullpath, System.Drawing.Imaging.ImageFormat.Png);
                try
                {
                    width = bitmap.Width;
                    height = bitmap.Height;
                }
                catch
                {
                }
                finally
                {
                    // The caller's bitmap is disposed here in every case.
                    bitmap.Dispose();
                }
                // Inserted at the top-left with the bitmap's pixel size, and the returned shape's
                // click action is configured.
                var action = OfficeEdit.AddPictureToPPT(shapes, fullpath, new System.Drawing.Rectangle(new Point(0, 0), new System.Drawing.Size(width, height))).ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                action.Hyperlink.Address = _path;
                action.Hyperlink.ScreenTip = _name;
            }
            catch (Exception e)
            {
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        
        #region 插入链接
        /// <summary>
        /// Draws a type-specific icon card labelled with _name into a temporary PNG and inserts it
        /// at (0,0) with the size GenerateImage reports. _path is recorded in a custom XML part
        /// whose Id goes into the shape name; no click hyperlink is set in this method.
        /// </summary>
        public void AddinPngHyperLinkAPIForSZ(string _path, SourceType _type, string _name)
        {
            try
            {
                //清理空白自定义形状
                StaticFunctionHelper.CleaMsoShapeNotPrimitive();
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = Globals.ThisAddIn.Application.ActivePresentation;
                try
                {
                    shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                // Starting size, which GenerateImage overwrites through its ref parameters. Types
                // not listed below skip generation, so the 100x30 size and the unwritten path are
                // passed on.
                int width = 100, height = 30;
                String PNGImagePath = "";
                PNGImagePath = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString();
                var dir = new DirectoryInfo(PNGImagePath);
                dir.Create();
                PNGImagePath = PNGImagePath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString() + ".png";
                // Each type picks its own icon resource; TEST uses the URL icon and DWS the
                // subject-tools icon.
                if (_type == SourceType.EXE)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_exe, _name, PNGImagePath,ref width,ref height);
                }
                else if (_type == SourceType.WORD)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_word, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.TEST)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_url, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.EXCEL)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_Excel, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.TXT)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_txt, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.QT)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_qt, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.ZIP)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_zip, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.SWF)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_SWF, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.DWS)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_subjecttools, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.HTML3D)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_3d, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.QUESTION)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_Que, _name, PNGImagePath, ref width, ref height);
                }
                // Size and path come from the image generation step above.
                var pic = OfficeEdit.AddPictureToPPT(shapes, PNGImagePath, new System.Drawing.Rectangle(new Point(0, 0), new System.Drawing.Size(width, height)));

                #region 更换保存场景机制
                Office.CustomXMLPart part = null;
                // When app_ppt_wps is 0, the part comes from the presentation's CustomerData
                // collection and the XML is loaded after creation; otherwise CustomXMLParts.Add
                // creates the part with its XML in one call.
                if ((int)Globals.ThisAddIn.app_ppt_wps == 0)
                {
                    //添加UiCommand数据
                    part = ppt.CustomerData.Add();
                    // _path is XML-escaped before it is placed into the XML, so characters such
                    // as '<' or '&' are kept as text.
                    part.LoadXML(string.Format("<SZGJ>{0}</SZGJ>", System.Security.SecurityElement.Escape(_path)));
                }
                else
                {
                    part = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.Add(string.Format("<SZGJ>{0}</SZGJ>", System.Security.SecurityElement.Escape(_path)), Type.Missing);
                }
                // The shape name carries the part Id, which is the only link between the picture
                // and the stored path.
                pic.Name = string.Format("__PHCDSTK__{0}", part.Id);
                pic.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                #endregion
            }
            catch (Exception e)
            {
                // Failures from generation, insertion or part creation are logged, not rethrown.
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="_path"></param>
        /// <param name="_type"></param>
        /// <param name="_name"></param>
        public void AddinPngHyperLinkAPI(string _path, SourceType _type, string _name)
        {
            // Draws the same type-specific icon cards as AddinPngHyperLinkAPIForSZ, but links a
            // click on the card to _path with _name as tooltip instead of storing the path in XML.
            // Questions are then given the quiz label and a fixed name.
            try
            {
                //清理空白自定义形状
                StaticFunctionHelper.CleaMsoShapeNotPrimitive();
                PPT.Shapes shapes = null;
                try
                {
                    // The shape collection of the first selected slide, or null after a logged
                    // failure.
                    shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                // Starting size, replaced through the ref parameters for each listed type; other
                // types keep 100x30 and no image is drawn here.
                int width = 100, height = 30;
                String PNGImagePath = "";
                // Unique folder and file names under %TEMP%, as in the other icon-card insert.
                PNGImagePath = Environment.GetEnvironmentVariable("TEMP") + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString();
                var dir = new DirectoryInfo(PNGImagePath);
                dir.Create();
                PNGImagePath = PNGImagePath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString() + ".png";
                if (_type == SourceType.EXE)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_exe, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.WORD)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_word, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.TEST)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_url, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.EXCEL)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_Excel, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.TXT)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_txt, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.QT)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_qt, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.ZIP)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_zip, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.SWF)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_SWF, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.DWS)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_subjecttools, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.HTML3D)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_3d, _name, PNGImagePath, ref width, ref height);
                }
                else if (_type == SourceType.QUESTION)
                {
                    StaticFunctionHelper.GenerateImage(Resources.dspl_insert_Que, _name, PNGImagePath, ref width, ref height);
                }
                // Inserted at the top-left with the reported card size.
                var picture = OfficeEdit.AddPictureToPPT(shapes, PNGImagePath, new System.Drawing.Rectangle(new Point(0, 0), new System.Drawing.Size(width, height)));
                PPT.ActionSetting action = picture.ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                // The click action type is set first, then the target and tooltip.
                action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                action.Hyperlink.Address = _path;
                action.Hyperlink.ScreenTip = _name;


                #region 隐藏保存子工具信息 //题目的图片描点要显示
                // Questions replace the tooltip with the fixed quiz label, receive a fixed
                // DWS-prefixed name and are selected; no XML part is created, unlike the DWS path
                // in AddinDWSImageHyperLinkAPI.
                if (_type == SourceType.QUESTION)
                {

                    action.Hyperlink.ScreenTip = "测验";
                    picture.Name = string.Format("__PHCDSTK__DWS_");
                    picture.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any failure is logged with its stack trace and swallowed.
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion

        #region 插入ole对象  包括cad图片等
        /// <summary>
        /// Dispatches on _type. Images, media and SWF go to their own OfficeEdit helpers and return
        /// early; any other type falls through to AddOLEObject with the file path. The three
        /// dedicated helpers receive rectangles anchored at (0,0).
        /// </summary>
        public void AddinObjectAPI(string _path, SZSourceType _type)
        {
            try
            {
                //清理空白自定义形状
                StaticFunctionHelper.CleaMsoShapeNotPrimitive();
                PPT.Shapes shapes = null;
                try
                {
                    // Null when there is no selected slide; each helper then receives null.
                    shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                }
                catch (Exception ex)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }

                if (_type == SZSourceType.IMAGE)
                {
                    // Pictures and SWF receive a -1x-1 size, while media receives an all-zero
                    // rectangle.
                    OfficeEdit.AddPictureToPPT(shapes, _path, new System.Drawing.Rectangle(new Point(0, 0), new System.Drawing.Size(-1, -1)));
                    return;
                }
                if (_type == SZSourceType.MEDIA)
                {
                    Dictionary<string, string> cusattr = new Dictionary<string, string>();
                    // The helper receives the file path under the src attribute key.
                    cusattr.Add("src", _path);
                    OfficeEdit.AddMediaObject(shapes, "Media", cusattr, new System.Drawing.Rectangle(0, 0, 0, 0));
                    return;
                }
                if (_type == SZSourceType.SWF)
                {
                    Dictionary<string, string> cusattr = new Dictionary<string, string>();
                    cusattr.Add("src", _path);
                    // The SWF helper gets its path the same way, under the src key, with a false
                    // flag.
                    OfficeEdit.AddSwfToPPT(shapes, "Swf", cusattr, false, new System.Drawing.Rectangle(0, 0, -1, -1));
                    return;
                }
                // Reached only for types other than IMAGE, MEDIA and SWF.
                OfficeEdit.AddOLEObject(shapes, _path);
            }
            catch (Exception e)
            {
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }

        #endregion

        #region 插入html5课件
        /// <summary>
        /// Inserts the PNG file named by pngData over the whole selected slide, or over a new first
        /// slide in an empty presentation. A click on it opens the URL decoded from urldata with
        /// serializeID appended. The title and URL are stored in a custom XML part referenced from
        /// the shape name, and the PNG file is deleted afterwards.
        /// </summary>
        public void AddinHTMLToolHyperLinkAPI(string pngData,string urldata,string serializeID,string TittleStr)
        {
            try
            {
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = null;
                try
                {
                    ppt = Globals.ThisAddIn.Application.ActivePresentation;
                    // An empty presentation gets a title-layout slide at position 1, cleared of
                    // leading non-primitive shapes.
                    if (ppt.Slides.Count == 0)
                    {
                        PPT.Slide curSlide = ppt.Slides.Add(1, PPT.PpSlideLayout.ppLayoutTitle);
                        curSlide.Select();
                        shapes = curSlide.Shapes;
                        // Removes shapes from the front while they are msoShapeNotPrimitive,
                        // always reading Shapes[1] because deletion shifts the collection.
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curSlide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                        curSlide.Select();
                    }
                    else
                    {
                        PPT.Slide curslide = null;
                        try
                        {
                            // Uses the selected slide itself; unlike the quiz path, no new slide
                            // is added.
                            int index = ppt.Windows[ 1].Selection.SlideRange[ 1].SlideIndex;
                            curslide = ppt.Slides[ index];
                            shapes = ppt.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                        }
                        catch (Exception ex)
                        {
                            // Without a selection, the first slide is used and selected.
                            curslide = ppt.Slides[ 1];
                            curslide.Select();
                        }

                        // Replaces the selection's collection with the slide's own collection,
                        // which is the same slide when the lookup succeeded.
                        shapes = curslide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curslide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("添加图片-->AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                try
                {
                    Bitmap bitmap = new Bitmap(Resources.dspl_insert_HTML);

                   
                    // pngData is used as a file path, not as image bytes.
                    string pngimagepath = pngData;
                   

                    // The decoded URL and serializeID are joined with no separator; for example,
                    // page?id= with 42 gives page?id=42.
                    string url = StaticFunctionHelper.Base64ToStr(urldata) + serializeID;
                    float height = 576;
                    // 720x576 is the fallback if PageSetup cannot be read; otherwise the slide
                    // size is truncated to int.
                    int width = 720;
                    int _height = 576;
                    try
                    {
                        width = (int)(Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideWidth);
                        float hei = (int)(Globals.ThisAddIn.Application.ActivePresentation.PageSetup.SlideHeight);

                        width = Convert.ToInt32(width);
                        _height = Convert.ToInt32(hei);
                    }
                    catch (Exception ex)
                    {
                    }
                    // The picture covers the slide from the top-left corner.
                    PPT.Shape picture = OfficeEdit.AddPictureToPPT(shapes, pngimagepath, new System.Drawing.Rectangle(0, 0, width, _height), true);
                    PPT.ActionSetting action = picture.ActionSettings[PPT.PpMouseActivation.ppMouseClick];
                    action.Action = PPT.PpActionType.ppActionNamedSlideShow;
                    action.Hyperlink.Address = url;
                    action.Hyperlink.ScreenTip = TittleStr;

                    #region 更换保存场景机制
                    //先对html5对象名做Base64编码
                    string macThumb = TittleStr + "_" + url;
                    // Title and URL are joined with an underscore and then Base64-encoded, so the
                    // URL's characters cannot break the XML.
                    string str = Convert.ToBase64String(Encoding.UTF8.GetBytes(macThumb));
                    Office.CustomXMLPart customerdata = null;
                    // Same host-dependent choice as in AddinPngHyperLinkAPIForSZ between
                    // CustomerData with LoadXML and CustomXMLParts.Add.
                    if ((int)Globals.ThisAddIn.app_ppt_wps == 0)
                    {
                        customerdata = ppt.CustomerData.Add();
                        customerdata.LoadXML(string.Format("<SZGJ>{0}</SZGJ>", str));
                    }
                    else
                    {
                        customerdata = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.Add(string.Format("<SZGJ>{0}</SZGJ>", str), Type.Missing);
                    }

                    // The part Id in the name ties the picture to its stored title and URL.
                    picture.Name = string.Format("__PHCDSTK__HTML5_{0}", customerdata.Id);
                    picture.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                    // Runs only after the shape and the part are created; if an earlier step
                    // throws, the PNG stays on disk and the error is logged.
                    File.Delete(pngimagepath);
                    #endregion
                }
                catch (Exception e)
                {
                    InfoLog.write("AddInPngHyperLinkAPI-->ssss:" + e.Message + e.StackTrace, true);
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the inner block, which include nothing from slide
                // lookup because that has its own handler.
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion

        #region 音频插入
        /// <summary>
        /// Finds the target slide the same way as AddinHTMLToolHyperLinkAPI, resolves the resource
        /// path, and inserts it as a media object with the path under the src attribute.
        /// </summary>
        public void InsertAudioAPI(string m_resource_path, SourceType m_resource_type, string resource_name)
        {
            try
            {
                //清理空白自定义形状
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = null;
                try
                {
                    ppt = Globals.ThisAddIn.Application.ActivePresentation;
                    // An empty presentation gets a new title slide at position 1.
                    if (ppt.Slides.Count == 0)
                    {
                        PPT.Slide curSlide = ppt.Slides.Add(1, PPT.PpSlideLayout.ppLayoutTitle);
                        curSlide.Select();
                        shapes = curSlide.Shapes;
                        // Removes leading msoShapeNotPrimitive shapes from the new slide, stopping
                        // at the first other shape.
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curSlide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                        curSlide.Select();
                    }
                    else
                    {
                        PPT.Slide curslide = null;
                        try
                        {
                            // Uses the selected slide, or falls back to slide 1 below.
                            int index = ppt.Windows[ 1].Selection.SlideRange[ 1].SlideIndex;
                            curslide = ppt.Slides[ index];
                            shapes = ppt.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                        }
                        catch (Exception ex)
                        {
                            curslide = ppt.Slides[ 1];
                            curslide.Select();
                        }

                        shapes = curslide.Shapes;
                        // Same front-of-slide cleanup on the chosen slide.
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curslide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("添加图片-->AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                string resPath = "";
                // getRealRes fills resPath when it succeeds; when it returns false, the original
                // path is used unchanged.
                if (!StaticFunctionHelper.getRealRes(m_resource_path, ref resPath))
                {
                    resPath = m_resource_path;
                }
                Dictionary<string, string> cusattr = new Dictionary<string, string>();
                cusattr.Add("src", resPath);

                // Inserted with an all-zero rectangle.
                OfficeEdit.AddMediaObject(shapes, "Media", cusattr, new System.Drawing.Rectangle(0, 0, 0, 0));
            }
            catch (Exception e)
            {
                // Errors from resolving or inserting are logged and not rethrown.
                InfoLog.write("InsertMedieAPI-->AddInPngHyperLinkAPI:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion

        #region 视频插入
        /// <summary>
        /// Uses the same slide targeting and path resolution as InsertAudioAPI, but passes the
        /// resolved file to OfficeEdit.SaveMediaToPpt.
        /// </summary>
        public void InsertMedieAPI(string m_resource_path, SourceType m_resource_type, string resource_name)
        {
            try
            {
                //清理空白自定义形状
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = null;
                try
                {
                    ppt = Globals.ThisAddIn.Application.ActivePresentation;
                    // An empty presentation gets a new title slide at position 1.
                    if (ppt.Slides.Count == 0)
                    {
                        PPT.Slide curSlide = ppt.Slides.Add(1, PPT.PpSlideLayout.ppLayoutTitle);
                        curSlide.Select();
                        shapes = curSlide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curSlide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                        curSlide.Select();
                    }
                    else
                    {
                        PPT.Slide curslide = null;
                        try
                        {
                            // Uses the selected slide, or falls back to slide 1 if there is no
                            // selection.
                            int index = ppt.Windows[ 1].Selection.SlideRange[ 1].SlideIndex;
                            curslide = ppt.Slides[ index];
                            shapes = ppt.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                        }
                        catch (Exception ex)
                        {
                            curslide = ppt.Slides[ 1];
                            curslide.Select();
                        }

                        shapes = curslide.Shapes;
                        // Deletes leading non-primitive shapes until another shape or an empty
                        // slide is reached.
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curslide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("添加图片-->AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                string resPath = "";
                // Falls back to the raw path when getRealRes returns false.
                if (!StaticFunctionHelper.getRealRes(m_resource_path, ref resPath))
                {
                    resPath = m_resource_path;
                }
                Dictionary<string, string> cusattr = new Dictionary<string, string>();
                cusattr.Add("src", resPath);

                // The resolved path goes straight to the helper with an all-zero rectangle.
                OfficeEdit.SaveMediaToPpt(shapes, "Media", resPath, new System.Drawing.Rectangle(0, 0, 0, 0));
            }
            catch (Exception e)
            {
                InfoLog.write("InsertMedieAPI-->AddInPngHyperLinkAPI:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion

        #region 插入图像
        /// <summary>
        /// Uses the same slide targeting and path resolution as InsertAudioAPI, then inserts the
        /// resolved image through the two-argument AddPictureToPPT overload.
        /// </summary>
        public void InsertImageAPI(string m_resource_path, SourceType m_resource_type, Rectangle rec)
        {
            try
            {
                //清理空白自定义形状
                PPT.Shapes shapes = null;
                PPT.Presentation ppt = null;
                try
                {
                    ppt = Globals.ThisAddIn.Application.ActivePresentation;
                    // An empty presentation gets a new title slide at position 1.
                    if (ppt.Slides.Count == 0)
                    {
                        PPT.Slide curSlide = ppt.Slides.Add(1, PPT.PpSlideLayout.ppLayoutTitle);
                        curSlide.Select();
                        shapes = curSlide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curSlide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                        curSlide.Select();
                    }
                    else
                    {
                        PPT.Slide curslide = null;
                        try
                        {
                            // Uses the selected slide, or falls back to slide 1 when there is no
                            // selection.
                            int index = ppt.Windows[ 1].Selection.SlideRange[ 1].SlideIndex;
                            curslide = ppt.Slides[ index];
                            shapes = ppt.Windows[ 1].Selection.SlideRange[ 1].Shapes;
                        }
                        catch (Exception ex)
                        {
                            curslide = ppt.Slides[ 1];
                            curslide.Select();
                        }

                        shapes = curslide.Shapes;
                        // Same removal of leading msoShapeNotPrimitive shapes as in the other
                        // inserts.
                        while (shapes.Count > 0)
                        {
                            PPT.Shape shape = curslide.Shapes[ 1];
                            if (shape.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            else
                            {
                                shape.Delete();
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    InfoLog.write("添加图片-->AddInPngHyperLinkAPI-->GetSelectedShapes:" + ex.Message, true);
                }
                string resPath = "";
                // Falls back to the given path when getRealRes returns false.
                if (!StaticFunctionHelper.getRealRes(m_resource_path, ref resPath))
                {
                    resPath = m_resource_path;
                }
                // Placement and size are left to the helper's two-argument form.
                OfficeEdit.AddPictureToPPT(shapes, resPath);
            }
            catch (Exception e)
            {
                InfoLog.write("AddInPngHyperLinkAPI-->GetSelectedShapes:" + e.Message + "\r\n" + e.StackTrace, true);
            }
        }
        #endregion
    }
}
