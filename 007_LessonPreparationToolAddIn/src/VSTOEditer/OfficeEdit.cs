/*
 * Static helpers that insert content into PowerPoint slides through the Office interop API and
 * read tags back from the current selection. The content covers pictures, ActiveX controls, media
 * clips, OLE objects and text boxes. Most methods take the target Shapes collection and add one
 * shape to it. Some then configure the new control by setting its properties through late-bound
 * reflection. addObjectFromEXE and GetSelectOCXAttribute instead reach the running application
 * through Globals.ThisAddIn. Tags link the methods together: SavePicToPpt writes a picture's
 * AlternativeText and addObjectFromEXE sets a control's resourceID, and GetSelectOCXAttribute
 * later reads these values from the selected shape. Most failures are written to InfoLog and
 * swallowed, so callers receive null or nothing at all rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using LessonPreparationToolAddIn.ObvoTor;
using LessonPreparationToolAddIn.ObteRix;
using LessonPreparationToolAddIn.DataDownloader.HelpClass;

namespace LessonPreparationToolAddIn.VSTOEditer
{
    /// <summary>
    /// Holds no instance state; the only shared data are the static extension lists and CLSID
    /// strings below, which the methods read but never change.
    /// </summary>
    public  class OfficeEdit
    {

        #region 与资源类型相关的扩展名定义 

        /// <summary>
        /// Each list separates entries with '|' and also ends with '|'. The picture and media lists
        /// begin with a label rather than an extension. Letter case differs between lists, for
        /// example upper case in the audio list and lower case in the video list.
        /// </summary>
        public static String ExName_Picture = "图片|bmp|jpg|jpeg|gif|png|";
        public static String ExName_Media = "影音类|AVI|WAV|MPG|WMV|";
        public static String ExName_Audio = "AAC|AIF|AIFF|AU|FLAC|MP3|M4A|M4R|MID|MIDI|OGG|RA|RAM2|SND|WAV|WMA|";
        public static String ExName_Video = "3g2|3gp|3gs|3gpp|asf|asx|avi|dat|divx|dv|divx|dvr-ms|dvx|f4v|flv|m1v|m1a|m2v|m21|m4u|mp4|m4v|mj2|movie|mpg|mpe|mpeg|mp4|mts|mod|mov|mov|qt|mod|moov|mpeg|mpe|mpg|mpv2|m21|mod|ogv|mod|mov|wmv|wm|wmp|wmx|rmvb|vob|mod|moov|qt|";
        public static String ExName_Real = "ra|rm|ram|rmvb|";
        public static String ExName_Flash = "swf|";
        
        /***************
        * PPT各种能带入的资源
        * 图形 bmp,jpg,jpeg,gif,png
        * 目前专题类型以此为教学资源，及统称附件。教学资源：影音(es影像),Flash课件(教学课件(swf文件)),DWS课件(教学课件(dws文件))，文档(如pdf文档)
        *******************/
        public static String ExName_exe = "exe|";

        /// <summary>
        /// The insert methods compare their clsid argument to these strings with ordinal ==, so a
        /// caller must pass exactly this form: no braces and the same letter case, or the
        /// type-specific property setup is skipped.
        /// </summary>
        public const string clsid_Flash = "D27CDB6E-AE6D-11cf-96B8-444553540000";  
        public const string clsid_Media = "6BF52A52-394A-11D3-B153-00C04F79FAA6";
        public const string clsid_Real = "CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA";

        #endregion

        #region 资源类型相关

        /// <summary>
        /// Ole32 lookup of the ProgID registered for a CLSID. The insert methods below use it to
        /// obtain the class name that AddOLEObject needs, and they stop early when the lookup
        /// yields nothing.
        /// </summary>
        [DllImport("Ole32.dll")]
        static extern long ProgIDFromCLSID([In] ref Guid clsid,
            [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SavePicToPpt(Microsoft.Office.Interop.PowerPoint.Shapes sps, string path, string flashVars, float height = -1, float width = -1, float top = 0, float left = 0)
        {
            try
            {
                InfoLog.write("开始插入图片", true);
                // The picture is embedded (not linked) and saved with the document. With the
                // default -1 width and height it keeps its native size. Note that this method
                // takes height before width, but AddPicture takes width before height.
                Microsoft.Office.Interop.PowerPoint.Shape shp = sps.AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, width, height);
                // AlternativeText serves as a tag store here; GetSelectOCXAttribute returns it
                // when a single picture is selected.
                shp.AlternativeText = flashVars;
                InfoLog.write("结束插入图片", true);
            }
            catch (System.Exception e)
            {
                InfoLog.write("插入图片失败:" + e.Message + "," + e.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddTextBox(Microsoft.Office.Interop.PowerPoint.Slide slide, string textContent)
        {
            try
            {
                // Fixed box at left 50, top 100, 600 points wide and 50 high, regardless of slide
                // size.
                Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes.AddTextbox(            //// 添加文本框//
                MsoTextOrientation.msoTextOrientationHorizontal, 50, 100, 600, 50);
                shape.TextFrame.TextRange.Text = textContent;                //  传入字符//
                shape.TextFrame.TextRange.Font.Size = 48;                    // 设置字体大小//
                shape.TextFrame.TextRange.Font.Color.RGB =                   // 设置字体颜色//
                System.Drawing.Color.DarkViolet.ToArgb();                      //  DarkViolet为列表中能显示的颜色//
            }
            catch (System.Exception e)
            {
                InfoLog.write("自我调试添加文本失败-> " + e.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
         public static void OpenPPT(Presentations presentations, string filepath)
        {
            try
            {
                // Opens the file read-write as a titled presentation with a window; the opened
                // presentation is not returned to the caller.
                presentations.Open(filepath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            }
            catch (System.Exception e)
            {
                InfoLog.write("打开ppt 失败:" + e.Message, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path, System.Drawing.Rectangle rect, bool flag = false)
        {
            Microsoft.Office.Interop.PowerPoint.Shape shp = null;
            try
            {
                InfoLog.write("开始插入图片", true);
                // With flag true the rect sets both position and size. With flag false only its
                // corner is used, for example rect (10,20,300,200) gives a native-size picture at
                // 10,20.
                if (flag)
                    shp = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, rect.Left, rect.Top, rect.Width, rect.Height);
                else
                    shp = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, rect.Left, rect.Top, -1, -1);
                shp.Select(MsoTriState.msoTrue);  //自动设置新插入的图片被选中
            }
            catch (System.Exception e)
            {
                InfoLog.write("插入图片失败:" + e.Message + "," + e.StackTrace, true);
            }
            // Null when AddPicture fails, because the exception is only logged; callers must check
            // before using the result.
            return shp;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPT2(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path, System.Drawing.Rectangle rect)
        {
            Microsoft.Office.Interop.PowerPoint.Shape shp = null;
            try
            {
                InfoLog.write("开始插入图片", true);
                // Always sized to the rect and, unlike the overload above, leaves the selection
                // unchanged.
                shp = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, rect.Left, rect.Top, rect.Width, rect.Height);
            }
            catch (System.Exception e)
            {
                InfoLog.write("插入图片失败:" + e.Message + "," + e.StackTrace, true);
            }
            return shp;
        }
        /// <summary>
        /// 专用于素材添加到ppt中的添加图片功能
        /// </summary>
        /// <param name="sps"></param>
        /// <param name="_path"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path)
        {
            Microsoft.Office.Interop.PowerPoint.Shape shp = null;
            try
            {
                InfoLog.write("开始插入图片", true);
                // Native size, anchored at the slide's top-left corner.
                shp = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0, -1, -1);
                shp.Select(MsoTriState.msoTrue);  //自动设置新插入的图片被选中
            }
            catch (System.Exception e)
            {
                InfoLog.write("插入图片失败:" + e.Message + "," + e.StackTrace, true);
            }
            return shp;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Microsoft.Office.Interop.PowerPoint.Shape AddPictureToPPTFromTool(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path, System.Drawing.Rectangle rect)
        {
            Microsoft.Office.Interop.PowerPoint.Shape shp = null;
            try
            {
                InfoLog.write("开始插入图片", true);
                shp = sps.AddPicture(_path, MsoTriState.msoFalse, MsoTriState.msoTrue, rect.Left, rect.Top, rect.Width, rect.Height);
                // Resolved against the add-in's base directory, not the process's working directory.
                // If the file is missing an exception is thrown, and the picture already added
                // stays on the slide untagged.
                string xxmlstr = System.IO.File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zalranex_image_xxml.xml"));
                // Attaches a new custom XML part to the shape itself. The file text is wrapped in
                // a namespaced root element, so it must be well-formed once wrapped: one or more
                // elements, with no XML declaration.
                var pptCustomXMLPart = shp.CustomerData.Add();
                pptCustomXMLPart.LoadXML("<tbsIlink  xmlns=\"http://www.vendor.example\">" + xxmlstr + "</tbsIlink>");
                // Stores the part's Id in the shape title so the part can later be found again in
                // the shape's CustomerData.
                shp.Title = pptCustomXMLPart.Id;
                shp.Select(MsoTriState.msoTrue);  //自动设置新插入的图片被选中
            }
            catch (System.Exception e)
            {
                InfoLog.write("插入图片失败:" + e.Message);
            }
            return shp;
        }
        //直接添加素材
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDwsToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps, string clsid, Dictionary<string, string> dic, System.Drawing.Rectangle rect)
        {
            try
            {
                InfoLog.write("开始添加Dws", true);
                // A malformed clsid throws FormatException here, which is caught below and logged,
                // and no shape is added.
                Guid gid = new Guid(clsid);
                Type _type = Type.GetTypeFromCLSID(gid, true);

                string sProgID = null;
                // An empty ProgID means the control class is not registered. In that case a
                // message box is shown and the method returns before any shape is created.
                ProgIDFromCLSID(ref gid, out sProgID);

                if (sProgID == null || sProgID == "")
                {
                    MessageBox.Show("安装不正确，无法验证播放器的控件信息", "错误提示");
                    return;
                }

                //添加Flash
                Microsoft.Office.Interop.PowerPoint.Shape shp = sps.AddOLEObject(rect.Left, rect.Top,
                    -1, -1, sProgID,
                    "", MsoTriState.msoFalse, "",
                    0,"",
                    MsoTriState.msoFalse);

                // A fixed notice is stored in AlternativeText. For an OLE control,
                // GetSelectOCXAttribute reads resourceID rather than this text.
                shp.AlternativeText = "调整文档时,不要修改标题文本，以免文档无法正常播放！";
                // The rect size applies only when both sides are nonzero; rect (0,0,0,200) keeps
                // the control's default size.
                if (rect.Width != 0 && rect.Height != 0)
                {
                    shp.Width =rect.Width;
                    shp.Height =rect.Height;
                }
                //初始化Flash参数
                var obj = shp.OLEFormat.Object;

                // Each key is treated as a property name on the control and set through
                // reflection. An unknown name throws, which skips the remaining entries and the
                // Flash settings, while the shape stays on the slide.
                foreach (KeyValuePair<string, string> kvp in dic)
                {
                   
                    obj.GetType().InvokeMember(kvp.Key, BindingFlags.SetProperty, null, obj,
                        new object[] {kvp.Value});
                }
                //Flash 设置属性    11.0.0.358
                if (clsid == OfficeEdit.clsid_Flash)//播放flash
                {
                    obj.GetType().InvokeMember("Playing", BindingFlags.SetProperty, null, obj,
                       new object[] {true });
                    obj.GetType().InvokeMember("Quality", BindingFlags.SetProperty, null, obj,
                     new object[] {"19"});
                    obj.GetType().InvokeMember("SAlign", BindingFlags.SetProperty, null, obj,
                     new object[] {0});
                }
                InfoLog.write("添加Dws结束", true);
            }
            catch (System.Exception e)
            {
                InfoLog.write("添加Dws失败:" + e.Message + "," + e.StackTrace, true);
            }
        }

        //直接添加素材
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSwfToPPT(Microsoft.Office.Interop.PowerPoint.Shapes sps, string clsid, Dictionary<string, string> dic, bool swfmode, System.Drawing.Rectangle rect)
        {
            try
            {
                // Same flow as AddDwsToPPT, except that no AlternativeText is written and the
                // swfmode flag controls one extra Flash property.
                InfoLog.write("开始添加Swf", true);
                Guid gid = new Guid(clsid);
                Type _type = Type.GetTypeFromCLSID(gid, true);

                string sProgID = null;
                ProgIDFromCLSID(ref gid, out sProgID);

                if (sProgID == null || sProgID == "")
                {
                    MessageBox.Show("安装不正确，无法验证播放器的控件信息", "错误提示");
                    return;
                }

                //添加Flash
                Microsoft.Office.Interop.PowerPoint.Shape shp = sps.AddOLEObject(rect.Left, rect.Top,
                    -1, -1, sProgID,
                    "", MsoTriState.msoFalse,"",
                    0,
                    "", MsoTriState.msoFalse);

                if (rect.Width != 0 && rect.Height != 0)
                {

                    shp.Width = rect.Width;
                    shp.Height = rect.Height;
                }

                //初始化Flash参数
                object obj = shp.OLEFormat.Object;
                foreach (KeyValuePair<string, string> kvp in dic)
                {
                    obj.GetType().InvokeMember(kvp.Key, BindingFlags.SetProperty, null, obj,
                         new object[] { kvp.Value });
                }
                //Flash 设置属性    11.0.0.358
                if (clsid == OfficeEdit.clsid_Flash)//播放flash
                {

                    obj.GetType().InvokeMember("Playing", BindingFlags.SetProperty, null, obj,
                     new object[] { true });
                    // BufferTime is set only when both swfmode is true and the clsid matches the
                    // Flash constant.
                    if (swfmode)
                    {

                        obj.GetType().InvokeMember("BufferTime", BindingFlags.SetProperty, null, obj,
                      new object[] { "10" });
                    }
                    obj.GetType().InvokeMember("Quality", BindingFlags.SetProperty, null, obj,
                     new object[] { "19" });
                    obj.GetType().InvokeMember("SAlign", BindingFlags.SetProperty, null, obj,
                     new object[] { 0 });
                }
                InfoLog.write("添加Dws结束", true);
            }
            catch (System.Exception e)
            {
                InfoLog.write("添加Swf失败:" + e.Message + "," + e.StackTrace, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void addObjectFromEXE(string tittle, string thumbs, string resourceID, string file_id, string index_file)
        {
            //获得OLEObjects
            Microsoft.Office.Interop.PowerPoint.Shape shape = Globals.ThisAddIn.Application.ActivePresentation.Windows[1].Selection.SlideRange[1].Shapes.AddOLEObject(0, 0,
                50, 50,
                DataDownloader.HelpClass.CommHelper.clsid_GUID,
                "", MsoTriState.msoFalse, "",
                0, "",
                MsoTriState.msoFalse);

            try
            {
                // Argument-to-property mapping: file_id goes to Url, resourceID to resourceID,
                // tittle to src2, index_file to src1, a constant to src0, and thumbs to filename.
                // The first failure stops the remaining steps, and the shape stays at 50x50.
                object[] para = new object[1];
                para = new object[1];
                para[0] =  file_id ;

                shape.OLEFormat.Object.GetType().InvokeMember("Url",
                    System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, para);

                para = new object[1];
                para[0] = resourceID ;

                // This resourceID is the value GetSelectOCXAttribute later reads when the control
                // is selected.
                shape.OLEFormat.Object.GetType().InvokeMember("resourceID",
                    System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, para);
                
                para = new object[1];
                para[0] = tittle;

                shape.OLEFormat.Object.GetType().InvokeMember("src2",
                    System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, para);

                para = new object[1];
                para[0] = index_file;

                shape.OLEFormat.Object.GetType().InvokeMember("src1",
                    System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, para);

                para = new object[1];
                para[0] = "bvbv";

                shape.OLEFormat.Object.GetType().InvokeMember("src0",
                    System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, para);

                para = new object[1];
                para[0] = thumbs;

                shape.OLEFormat.Object.GetType().InvokeMember("filename",
                    System.Reflection.BindingFlags.SetProperty, null, shape.OLEFormat.Object, para);

                // The width grows 35 points per title character, so a 4-character title gives 140
                // by 50. A null title throws here, and the exception is logged.
                int w = tittle.Length;
                shape.Width = w * 35;
                shape.Height = 50;

            }
            catch (Exception ex)
            {
                InfoLog.write("EXE资源加载失败：" + ex.Message + "," + ex.StackTrace, true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveMediaToPpt(Microsoft.Office.Interop.PowerPoint.Shapes sps,string clsid, string path,System.Drawing.Rectangle rect)
        {
           
            // Linked and not saved with the document, so the media file must stay at its path for
            // playback.
            MsoTriState saveWith = MsoTriState.msoFalse;
            MsoTriState link = MsoTriState.msoTrue;

            try
            {
                // The version setting is parsed as a number. Above 12.0 the AddMediaObject2 call
                // is used, which takes the link and save flags; otherwise the older call is used.
                // Both place the clip at 0,0 sized 720x540.
                if (Convert.ToDouble(StaticParam.s_Verion) > 12.0)//2010及以上版本
                {
                    sps.AddMediaObject2(path, saveWith, link, 0, 0, 720, 540);
                }
                else
                {
                    sps.AddMediaObject(path, 0, 0, 720, 540);
                }
            }
            catch (System.Exception ex)
            {
                // Unlike the other insert methods, failures here are shown to the user instead of
                // being logged.
                MessageBox.Show("插入视频失败：" + ex.Message, "错误提示");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMediaObject(Microsoft.Office.Interop.PowerPoint.Shapes sps, string clsid, Dictionary<string, string> dic, System.Drawing.Rectangle rect)
        {
            try
            {
                InfoLog.write("开始添加媒体", true);
                Guid gid = new Guid(clsid);
                Type _type = Type.GetTypeFromCLSID(gid, true);

                string sProgID = null;
                ProgIDFromCLSID(ref gid, out sProgID);

                if (sProgID == null || sProgID == "")
                {
                    MessageBox.Show("安装不正确，无法验证播放器的控件信息", "错误提示");
                    return;
                }

                Microsoft.Office.Interop.PowerPoint.Shape obj = sps.AddOLEObject(rect.Left, rect.Top,
                    -1, -1, sProgID,
                    "", MsoTriState.msoFalse, "",
                    0, "",
                    MsoTriState.msoFalse);
                // Width and height are clamped independently with no aspect ratio kept: 800x600
                // becomes 720x540, while 800x300 becomes 720x300.
                if (obj.Width > 720)
                {
                    obj.Width = 720;
                }
                if (obj.Height > 540)
                {
                    obj.Height = 540;
                }

                //初始化播放媒体控件参数
                object thisobj = obj.OLEFormat.Object;
                // Dictionary entries are applied only when the clsid matches the media or Real
                // constant. Any other clsid leaves the control inserted but unconfigured.
                foreach (KeyValuePair<string, string> kvp in dic)
                {
                    object[] para = new object[1];
                    para[0] = kvp.Value;
                    if (clsid == OfficeEdit.clsid_Media)
                    {
                        thisobj.GetType().InvokeMember(kvp.Key, BindingFlags.SetProperty, null, thisobj,
                        para);
                    }
                    else if (clsid == OfficeEdit.clsid_Real)
                    {
                        thisobj.GetType().InvokeMember(kvp.Key, BindingFlags.SetProperty, null, thisobj,
                            para);
                    }
                }

            }
            catch (System.Exception e)
            {
                InfoLog.write("添加媒体失败:" + e.Message + "," + e.StackTrace, true);
            }
        }

        /// <summary>
        /// ActiveX容纳音频文件的学习资源
        /// </summary>
        /// <param name="slide">页资源位置</param>
        /// <param name="shape">面貌</param>
        /// <param name="filePath">文件路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddMediaObj(Microsoft.Office.Interop.PowerPoint.Slide slide, Microsoft.Office.Interop.PowerPoint.Shape shape, string filePath)
        {
            try
            {
                // AddMediaObj 用于添加//
                Microsoft.Office.Interop.PowerPoint.Shape item =
                    slide.Shapes.AddMediaObject(filePath,
                    shape.Left, shape.Top, shape.Width, shape.Height); //添加媒体资源：置于选定页，添加位置和大小属性设置//
                item.Name = shape.Name; // 名称设置//
            }
            catch (System.Exception e)
            {
                InfoLog.write("添加媒体资源错误-> " + e.Message, true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSelectOCXAttribute(ref string param)
         {
            object shapOcxobj = null;
            bool f = false;
            try
            {
                var selection = Globals.ThisAddIn.Application.ActiveWindow.Selection;
                // Returns true only for a single selected shape that carries a non-empty tag. Text
                // or slide selections, multiple shapes and other shape types all fall through to
                // false.
                if (selection.Type == Microsoft.Office.Interop.PowerPoint.PpSelectionType.ppSelectionShapes)
                {
                    var activeShapes = selection.ShapeRange;
                    if (activeShapes.Count > 1)
                        return false;
                    //选定的Shape控件
                    if (activeShapes.Type == MsoShapeType.msoOLEControlObject)
                    {
                        // A failed resourceID read is swallowed, so param keeps the value the
                        // caller passed in, and the result below depends on that value.
                        shapOcxobj = activeShapes.OLEFormat.Object;
                        try
                        {
                            Object objparam = shapOcxobj.GetType().InvokeMember("resourceID",
                          BindingFlags.GetProperty, null, shapOcxobj, new object[] { });
                            param =objparam.ToString ();
                        }
                        catch (System.Exception)
                        {
                        }

                        return param != ""; //只处理自动生成的音视频
                    }
                    else if (activeShapes.Type == MsoShapeType.msoPicture)
                    {
                        // Returns the tag that SavePicToPpt writes into AlternativeText.
                        param = activeShapes.AlternativeText;
                       
                        return param != "";
                    }
                }
            }
            catch (System.Exception e)
            {
                InfoLog.write("检测WPS选定视频资源失败:" + e.Message + "," + e.StackTrace, true);
            }
            return f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetOCXParams(object obj)
        {
            try
            {
                // A non-string MenuParams value makes the cast throw, and a null value makes
                // IndexOf throw. Both are logged and give an empty result.
                string param = (string)obj.GetType().InvokeMember("MenuParams",
                BindingFlags.GetProperty, null, obj, new object[] { });
                // The text is accepted only when all three tags appear somewhere in it, in any
                // order; otherwise an empty string is returned.
                if (param.IndexOf("<mediaserver>") != -1 &&
                    param.IndexOf("<res_code>") != -1 && param.IndexOf("<click>") != -1)
                {
                    return param;
                }
            }
            catch (System.Exception e)
            {
                InfoLog.write("检测ActiveX播放器信息失败:" + e.Message + "," + e.StackTrace, true);
            }
            return "";
        }
	
        #endregion

        #region 插入OLE对象
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddOLEObject(Microsoft.Office.Interop.PowerPoint.Shapes sps, string _path)
        {
            // Creates the object from the file at _path with no class name, not linked, at default
            // size and at the top-left corner. There is no try here, so errors reach the caller,
            // and the new shape is not returned.
            sps.AddOLEObject(0, 0, -1, -1, "", _path, MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
        }
        #endregion


    }

}
