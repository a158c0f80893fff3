/*
 * Inserts pictures, text boxes, ActiveX controls and media into PowerPoint slides through Office
 * interop, and reads parameter strings back from the selected shape. Each insert method takes a
 * Shapes collection or slide from the caller, creates the shape, and then configures it. Pictures
 * carry a parameter string in AlternativeText or in an attached custom XML part. Controls are
 * resolved from a CLSID string to a ProgID through Ole32, then receive properties by late-bound
 * reflection from a name/value dictionary. GetSelectOCXAttribute and GetOCXParams read those
 * strings back, and methods that need the active presentation reach it through
 * PelleMexWindow.tab.pptApp. Most failures are caught and written to InfoLog, so callers see a
 * null shape or a silent return rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.Windows;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using RalvaRia.ObteRix;
using MessageBox = System.Windows.Forms.MessageBox;

namespace RalvaRia.VSTOEditer
{
    /// <summary>
    /// The class has no instance fields. Its public helpers are static, while AddTextBox and
    /// AddMediaObj are private instance methods.
    /// </summary>
    public class OfficeEdit
    {
        /// <summary>
        /// Space-separated lists of dotted file extensions, grouped by kind. The media list
        /// contains every entry of both the audio and the video lists.
        /// </summary>
        public static String ExName_Picture = ".jpg .png .bmp .ico .icon .jpeg .gif";
        public static String ExName_Media = ".mp3 .wma .wav .mod .m4a .mk3d .mka .mks .ra .ram .rmi .rmjb .rmjp .rmm .rmx .rnd .rpm .rmp .rmvb .3gp .asf .asx .avi .mov .mp4 .mpg .rm .swf .wmv .dat";
        public static String ExName_Audio = ".mp3 .wma .wav .mod .m4a .mk3d .mka .mks .ra .ram .rmi .rmjb .rmjp .rmm .rmx .rnd .rpm .rmp .rmvb";
        public static String ExName_Video = ".3gp .asf .asx .avi .dat .mov .mp4 .mpg .rm .swf .wmv";
        public static String ExName_Real = ".rvp";
        public static String ExName_Flash = ".szj";
        public static String ExName_exe = ".exe";
        
        /// <summary>
        /// CLSID strings without braces. The insert methods compare the caller's clsid to these
        /// with plain string equality, so a braced or differently cased form of the same GUID does
        /// not match.
        /// </summary>
        public const string clsid_Flash = "D27CDB6E-AE6D-11cf-96B8-444553540000";
        public const string clsid_Media = "6BF52A52-394A-11D3-B153-00C04F79FAA6";
        public const string clsid_Real = "CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA";
        /// <summary>
        /// Looks up the ProgID registered for a CLSID. AddOLEObject needs that ProgID as its class
        /// name rather than the GUID itself.
        /// </summary>
        [DllImport("Ole32.dll")]
        private static extern long ProgIDFromCLSID([In] ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);
        /// <summary>
        /// Inserts an embedded copy of the picture file (not linked, saved with the document) and
        /// stores flashVars in its AlternativeText, where GetSelectOCXAttribute later reads it.
        /// Width and height default to -1, which lets PowerPoint use the picture's own size. The
        /// parameters are declared height, width, top, left, but AddPicture receives them as left,
        /// top, width, height.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SavePicToPpt(Microsoft.Office.Interop.PowerPoint.Shapes sps, string path, string flashVars, float height = -1, float width = -1, float top = 0, float left = 0)
        {
            try
            {
                InfoLog.write("将图片添加到PPT中", true);
                Microsoft.Office.Interop.PowerPoint.Shape shape = sps.AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, width, height);
                shape.AlternativeText = flashVars;
                InfoLog.write("插入图片完成", true);
            }
            catch (Exception e)
            {
                // Failures, including a missing file, are only logged, so the caller cannot tell
                // whether the picture was inserted.
                InfoLog.write("将图片添加到PPT中异常，原因：" + e.Message + "\n" + e.StackTrace, true);
            }
        }
        /// <summary>
        /// Adds a horizontal text box on the given slide at left 50 and top 100, 600 wide and 50
        /// high in points, holding textContent at 48 point in a fixed color. Errors are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddTextBox(Microsoft.Office.Interop.PowerPoint.Slide slide, string textContent)
        {
            try
            {
                Microsoft.Office.Interop.PowerPoint.Shape tb = slide.Shapes.AddTextbox(
                MsoTextOrientation.msoTextOrientationHorizontal,
                50.0F, 100.0F, 600.0F, 50.0F);
                tb.TextFrame.TextRange.Text = textContent;
                tb.TextFrame.TextRange.Font.Size = 48;
                tb.TextFrame.TextRange.Font.Color.RGB = System.Drawing.Color.DarkViolet.ToArgb();
            }
            catch (Exception e)
            {
                InfoLog.write("添加文本框异常，原因：" + e.Message, true);
            }

        }
        /// <summary>
        /// Inserts an embedded picture at the rectangle's position and size, then selects it with
        /// Replace set to true, so any earlier selection in the window is dropped. Returns null if
        /// AddPicture throws. If only Select throws, the shape is already on the slide and is still
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path, Rect rect)
        {
            Microsoft.Office.Interop.PowerPoint.Shape shap = null;
            try
            {
                InfoLog.write("添加课件图片到PPT中", true);
                shap = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, (float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
                shap.Select(MsoTriState.msoTrue);
            }
            catch (Exception e)
            {
                InfoLog.write("添加课件图片到PPT中异常，原因：" + e.Message + "\n" + e.StackTrace, true);
            }
            return shap;
        }
        /// <summary>
        /// 添加一个图片课件，但不会选掉所有的shape对象
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPT2(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path, Rect rect)
        {
            // Performs the same insert as the Rect overload above but never calls Select, so the
            // caller's current selection stays as it was. Returns null when the insert fails.
            Microsoft.Office.Interop.PowerPoint.Shape shap = null;
            try
            {
                InfoLog.write("添加课件图片到PPT中", true);
                shap = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, (float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
            }
            catch (Exception e)
            {
                InfoLog.write("添加课件图片到PPT中异常，原因：" + e.Message + "\n" + e.StackTrace, true);
            }
            return shap;
        }
        /// <summary>
        /// Overload without a rectangle: places the picture at the slide's top-left corner with
        /// width and height -1, so the image keeps its own size, then selects it and replaces any
        /// previous selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path)
        {
            Microsoft.Office.Interop.PowerPoint.Shape shap = null;
            try
            {
                InfoLog.write("添加课件图片到PPT中", true);
                shap = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0, -1, -1);
                shap.Select(MsoTriState.msoTrue);
            }
            catch (Exception e)
            {
                InfoLog.write("添加课件图片到PPT中异常，原因：" + e.Message + "\n" + e.StackTrace, true);
            }
            return shap;
        }
        /// <summary>
        /// 教鞭体附加内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPTFromTool(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path, Rect rect)
        {
            // Inserts the picture like AddPictureToPPT, then attaches a custom XML part built from
            // a file and selects the shape.
            Microsoft.Office.Interop.PowerPoint.Shape shap = null;
            try
            {
                InfoLog.write("添加课件图片到PPT中", true);
                shap = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, (float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
                // The file is read from the program's base directory. If the file
                // is missing, the exception is logged, but the picture already added above stays
                // on the slide, and the method returns it unselected.
                string xmlContent = System.IO.File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CustomPart.xml"));
                // Creates a custom XML part owned by this shape. The file text is wrapped in a
                // diqPart element, so what gets loaded always has that single root around whatever
                // the file holds.
                Microsoft.Office.Core.CustomXMLPart partNew = shap.CustomerData.Add();
                partNew.LoadXML("<diqPart>" + xmlContent + "</diqPart>");
                // The shape's Title receives the part's Id, which links the picture to its XML
                // part so the part can be found again from the shape.
                shap.Title = partNew.Id;
                shap.Select(MsoTriState.msoTrue); //选中该课件
            }
            catch (Exception e)
            {
                InfoLog.write("添加课件图片到PPT中异常，原因：" + e.Message, true);
            }
            return shap;
        }

        /// <summary>
        /// Inserts an ActiveX control identified by a CLSID string, marks it, optionally resizes
        /// it, and sets its properties from dic by late binding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDwsToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps,  //ppt定位
            string clsid,//课件类型
            Dictionary<string, string> dic,  //课件参数
            Rect rect//课件摆放位置
            )
        {

            try
            {
                InfoLog.write("添加课件对象到PPT中", true);

                // new Guid throws FormatException for a malformed string. Like every other
                // exception in this method, it is only logged.
                Guid clsids = new Guid(clsid);
                Type duixiangleixing = Type.GetTypeFromCLSID(clsids, true);
                string progId = null;
                // When no ProgID is registered for the CLSID, progId stays null or empty, and the
                // user is told the required player is not installed. Nothing is inserted.
                ProgIDFromCLSID(ref clsids, out progId);

                if (progId == null || progId == "")
                {
                    MessageBox.Show("电脑没有安装该课件所需的播放器，\n无法执行插入", "提示");
                    return;
                }
                Microsoft.Office.Interop.PowerPoint.Shape shape = null;
                // Width and height of -1 let the control take its default size. The empty file
                // name, DisplayAsIcon false and Link false create a new embedded control rather
                // than one loaded from a file.
                shape = sps.AddOLEObject((float)rect.Left, (float)rect.Top, -1, -1, progId, "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                // Fixed marker text in AlternativeText; AddSwfToPPT does not set it.
                shape.AlternativeText = "ow_bt";
                // The rectangle's size is applied only when both sides are nonzero. For example, a
                // Rect 100 wide and 0 high keeps the control's default size but still uses Left
                // and Top.
                if (rect.Width != 0 && rect.Height != 0)
                {
                    shape.Width = (float)rect.Width;
                    shape.Height = (float)rect.Height;
                }
                Object duixiang = shape.OLEFormat.Object;  //将OLE对象转换为object类型
                // Each key must name a property the control exposes, and every value is passed as
                // a string. A name the control rejects throws, which skips the remaining entries
                // and the Flash settings below but leaves the inserted control on the slide.
                foreach (var paraitem in dic)  //对图像参数进行设置
                {
                    object[] canshu1 = new Object[1];
                    canshu1[0] = paraitem.Value;
                    duixiang.GetType().InvokeMember(paraitem.Key, System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                }
                // These settings apply only when the caller passed exactly clsid_Flash. They run
                // after the dictionary, so they override any same-named entries in dic.
                if (clsid == clsid_Flash)
                {
                    object[] canshu1 = new Object[1];
                    canshu1[0] = true;
                    duixiang.GetType().InvokeMember("BackgroundTransparent", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                    canshu1 = new Object[1];
                    canshu1[0] = "sameTab";
                    duixiang.GetType().InvokeMember("ClickOpenMode", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                    canshu1 = new Object[1];
                    canshu1[0] = 0;
                    duixiang.GetType().InvokeMember("ClickOpenLinkSource", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                }
                InfoLog.write("插入课件的Shape控件设置完成", true);
            }
            catch (Exception e)
            {
                InfoLog.write("添加课件到PPT中异常，原因：" + e.Message + "\n" + e.StackTrace, true);
            }

        }

        /// <summary>
        /// Follows the same insert path as AddDwsToPPT without the AlternativeText marker. swfmode
        /// is consulted only inside the Flash settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSwfToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps,  //ppt定位
            
            string clsid,//课件类型
            Dictionary<string, string> dic,  //课件参数
            Boolean swfmode,  //是否是swf新做的课件
            Rect rect)      //课件摆放的位置
        {

            try
            {
                InfoLog.write("添加课件对象到PPT中", true);

                Guid clsids = new Guid(clsid);
                Type duixiangleixing = Type.GetTypeFromCLSID(clsids, true);
                string progId = null;
                // Same ProgID check as AddDwsToPPT: an unregistered CLSID ends in a message box
                // and nothing is inserted.
                ProgIDFromCLSID(ref clsids, out progId);

                if (progId == null || progId == "")
                {
                    MessageBox.Show("电脑没有安装该课件所需的播放器，\n无法执行插入", "提示");
                    return;
                }
                Microsoft.Office.Interop.PowerPoint.Shape shape = sps.AddOLEObject((float)rect.Left, (float)rect.Top, -1, -1, progId, "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                if (rect.Width != 0 && rect.Height != 0)
                {
                    shape.Width = (float)rect.Width;
                    shape.Height = (float)rect.Height;
                }
                Object duixiang = shape.OLEFormat.Object;  //将OLE对象转换为object类型
                foreach (var paraitem in dic)  //对图像参数进行设置
                {
                    object[] canshu1 = new Object[1];
                    canshu1[0] = paraitem.Value;
                    duixiang.GetType().InvokeMember(paraitem.Key, System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                }
                // As in AddDwsToPPT, these writes follow the dictionary and take precedence over
                // matching keys.
                if (clsid == clsid_Flash)
                {
                    object[] canshu1 = new Object[1];
                    canshu1[0] = true;
                    duixiang.GetType().InvokeMember("BackgroundTransparent", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                    if (swfmode)
                    {
                        canshu1 = new Object[1];
                        canshu1[0] = "sameWindow";
                        duixiang.GetType().InvokeMember("ClickOpenMode", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);

                    }
                    canshu1 = new Object[1];
                    canshu1[0] = "sameTab";
                    duixiang.GetType().InvokeMember("ClickOpenMode", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                    canshu1 = new Object[1];
                    canshu1[0] = 0;
                    duixiang.GetType().InvokeMember("ClickOpenLinkSource", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                }
                InfoLog.write("插入课件的Shape控件设置完成", true);
            }
            catch (Exception e)
            {
                InfoLog.write("插入课件出错，原因：" + e.Message + "\n" + e.StackTrace, true);
            }

        }


        /// <summary>
        /// 添加对象课件至PPT,在普通选择工具下，当前页
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void addObjectFromEXE(String tittle, String thumbs, String resourceID, String file_id, String index_file)
        {
            // Inserts a 50 by 50 OLE object of a fixed ProgID at the top-left of the slide range
            // selected in the active presentation's first window, then sets five string properties
            // on it by late binding and widens it to fit the title.
            Microsoft.Office.Interop.PowerPoint.Shape shape;
            // This call sits outside the try, so an exception from it reaches the caller instead
            // of being logged. Windows is a one-based COM collection, so index 1 is the first
            // window.
            shape = PelleMexWindow.tab.pptApp.ActivePresentation.Windows[1].Selection.SlideRange.Shapes.AddOLEObject(0, 0, 50, 50, "ForeverFree.Excute");
            try
            {
                object[] canshu1 = new Object[1];
                canshu1 = new Object[1];
                canshu1[0] = file_id;
                shape.OLEFormat.Object.GetType().InvokeMember("PlatFormParam", System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, canshu1);//操作OLE程序的PlatFormParam属性
                canshu1 = new Object[1];
                canshu1[0] = resourceID;
                shape.OLEFormat.Object.GetType().InvokeMember("ResourceID", System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, canshu1);//操作OLE程序的属性
                canshu1 = new Object[1];
                canshu1[0] = tittle;
                shape.OLEFormat.Object.GetType().InvokeMember("Title", System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, canshu1);//操作OLE程序的Title属性
                canshu1 = new Object[1];
                canshu1[0] = index_file;
                shape.OLEFormat.Object.GetType().InvokeMember("IndexFile", System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, canshu1);
                canshu1 = new Object[1];
                canshu1[0] = "课件加载至教室环境中会直接加载可执行程序(exe)";
                shape.OLEFormat.Object.GetType().InvokeMember("TipName", System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, canshu1);
                // Width grows by 35 points per title character. For example, a 4-character title
                // gives a width of 140, while the height is always 50.
                int strlen = tittle.Length;

                shape.Width = strlen * 35;
                shape.Height = 50;
            }
            catch (Exception e)
            {
                InfoLog.write("插入课件出错，原因：" + e.Message + "\n" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// 保存媒体文件到播放器中
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveMediaToPpt(Microsoft.Office.Interop.PowerPoint.Shapes sps, string clsid, string path, Rect rect)
        {
            //当前页，添加媒体文件
            Microsoft.Office.Core.MsoTriState autoplay = Microsoft.Office.Core.MsoTriState.msoFalse;
            Microsoft.Office.Core.MsoTriState link = Microsoft.Office.Core.MsoTriState.msoTrue;
            try
            {
                // The second and third arguments are LinkToFile and SaveWithDocument, so with
                // false and true the file is embedded in the presentation rather than linked. The
                // shape is placed at 0,0 and sized 720 by 540 points.
                sps.AddMediaObject2(path, autoplay, link, 0, 0, 720, 540);
            }
            catch (Exception e)
            {
                // Unlike the other insert methods, a failure here is shown to the user in a
                // message box and is not logged.
                MessageBox.Show("添加多媒体内容，出现错误，原因：" + e.Message, "提示");
            }
        }
        /// <summary>
        /// Inserts a player control for a CLSID, caps its default size, and passes it the media
        /// file name taken from dic.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMediaObject(Microsoft.Office.Interop.PowerPoint.Shapes sps,
                                        string clsid,
                                        Dictionary<string, string> dic, //媒体属性参数
                                        Rect rect) //摆放的位置
        {
            try
            {
                InfoLog.write("添加媒体对象到PPT中", true);

                Guid clsids = new Guid(clsid);
                Type duixiangleixing = Type.GetTypeFromCLSID(clsids, true);
                string progId = null;
                ProgIDFromCLSID(ref clsids, out progId);

                if (progId == null || progId == "")
                {
                    MessageBox.Show("电脑没有安装该课件所需的播放器，\n无法执行插入", "提示");
                    return;
                }
                Microsoft.Office.Interop.PowerPoint.Shape shape = null;
                shape = sps.AddOLEObject((float)rect.Left, (float)rect.Top, -1, -1, progId, "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                //宽度处理
                if (shape.Width > 720)
                {
                    shape.Width = 720;
                }
                if (shape.Height > 540)
                {
                    shape.Height = 540;
                }
                Object duixiang = shape.OLEFormat.Object;  //将OLE对象转换为object类型
                // Keys are not read. For the two player CLSIDs each value is written to FileName
                // in turn, so with several entries the last one enumerated is what remains. For
                // any other CLSID, no property is set.
                foreach (var paraitem in dic)  //对图像参数进行设置
                {
                    object[] canshu1 = new Object[1];
                    canshu1[0] = paraitem.Value;
                    if (clsid == clsid_Media)
                    {
                        duixiang.GetType().InvokeMember("FileName", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                    }
                    else if (clsid == clsid_Real)
                    {
                        duixiang.GetType().InvokeMember("FileName", System.Reflection.BindingFlags.SetProperty, null, duixiang, canshu1);
                    }

                }
            }
            catch (Exception e)
            {
                InfoLog.write("插入媒体文件异常，原因：" + e.Message + "\n" + e.StackTrace, true);
            }


        }

        #region OfficeEdit

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddMediaObj(Microsoft.Office.Interop.PowerPoint.Slide slide, Microsoft.Office.Interop.PowerPoint.Shape shape, string filePath)
        {
            try
            {
                // Adds a media object from filePath with the same left, top, width and height as
                // the given shape, then copies that shape's name onto it. The given shape is only
                // read and stays on the slide.
                Microsoft.Office.Interop.PowerPoint.Shape shp1 = slide.Shapes.AddMediaObject(filePath, shape.Left, shape.Top, shape.Width, shape.Height);
                shp1.Name = shape.Name;
            }
            catch (Exception e)
            {
                InfoLog.write("添加媒体文件到PPT中异常，原因：" + e.Message, true);
            }
        }

        #endregion
        /// <summary>
        /// 保存ocx控件返回属性
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean GetSelectOCXAttribute(ref string param)
        {
            // Reads the parameter string of the single shape selected in the active window into
            // param and returns true only when the string is nonempty. That string is
            // ActivityParams for an OLE control and AlternativeText for a picture. Other selection
            // kinds and other shape types return false.
            Object pptobj = null;
            Boolean r_result = false;
            try
            {

                Microsoft.Office.Interop.PowerPoint.Selection select = PelleMexWindow.tab.pptApp.ActiveWindow.Selection;
                if (select.Type == PpSelectionType.ppSelectionShapes)
                {
                    Microsoft.Office.Interop.PowerPoint.ShapeRange sr = select.ShapeRange;
                    // More than one selected shape is rejected before any type check, so Type,
                    // OLEFormat and AlternativeText below refer to exactly one shape.
                    if (sr.Count > 1)
                        return false;
                    if (sr.Type == MsoShapeType.msoOLEControlObject)
                    {
                        pptobj = sr.OLEFormat.Object;

                        try
                        {
                            // If reading ActivityParams fails, or it returns null so that ToString
                            // throws, the error is swallowed. param then keeps the value the
                            // caller passed in, and that value decides the result below.
                            Object r_object = pptobj.GetType().InvokeMember("ActivityParams", BindingFlags.GetProperty,
                                                                       null, pptobj, new Object[] { });
                            param = r_object.ToString();
                        }
                        catch (Exception) { }

                        if (param == "")
                            return false;
                        else
                            return true;
                    }//获取摄像设备的属性
                    else if (sr.Type == MsoShapeType.msoPicture)
                    {
                        // Pictures inserted by SavePicToPpt carry their parameter string here.
                        param = sr.AlternativeText;
                        if (param == "")
                            return false;
                        else
                            return true;
                    }//摄像图片属性
                }
            }
            catch (Exception e)
            {
                // Errors while reaching the selection are logged, and the method returns false.
                InfoLog.write("获取选中的控件信息出错，原因：" + e.Message + "\n" + e.StackTrace, true);
            }
            return r_result;
        }
        /// <summary>
        /// 获取对象参数包
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String GetOCXParams(Object obj)
        {
            // Returns the control's ActivityParams string only when it contains all three markers
            // DragType, file_type and file_path, and otherwise an empty string. For example,
            // "DragType=1;file_type=2" lacks file_path and yields "".
            try
            {
                // A non-string value fails the cast, and a null value makes IndexOf throw. Both
                // cases reach the catch, which logs the error and returns "".
                string rest = (string)obj.GetType().InvokeMember("ActivityParams", BindingFlags.GetProperty, null, obj,
                                                           new Object[] { });
                if (rest.IndexOf("DragType") != -1 && rest.IndexOf("file_type") != -1 && rest.IndexOf("file_path") != -1)
                    return rest;
            }
            catch (Exception e)
            {
                InfoLog.write("读取插入对象参数出错，原因：" + e.Message + "\n" + e.StackTrace, true);
                return "";
            }
            return "";

        }

    }
}
