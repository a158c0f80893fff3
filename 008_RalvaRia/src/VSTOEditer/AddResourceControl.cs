/*
 * Inserts resources into the PowerPoint presentation behind the static PelleMexWindow.tab, and
 * opens editor or preview WPF windows embedded inside the Dspl visual of Vstoparams. Every
 * slide-inserting method follows the same path. It makes sure a presentation exists, prefers the
 * current tab's PPTUserControl presentation, and picks a target slide, either the selected one, a
 * newly added one or the first. It then strips leading shapes from that slide and adds a picture,
 * media, Flash or OLE object. Many inserted pictures get a click hyperlink and a pipe-separated
 * Title that encodes the resource type. The Open methods need Vstoparams to be set first. Public
 * methods catch exceptions and write them to InfoLog instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Office.Core;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.PelleMex.DSTest;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using Point = System.Windows.Point;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using RalvaRia.ObvoTor;
using System.Drawing;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using RalvaRia.Properties;
using RalvaRia;

namespace RalvaRia.VSTOEditer
{
    /// <summary>
    /// Its only instance state is vstoparams; all PowerPoint access goes through
    /// PelleMexWindow.tab, so these methods act on whatever presentation and tab are current when
    /// they are called.
    /// </summary>
    public class AddResourceControl
    {
        /// <summary>
        /// The Win32 WS_CHILD style bit, 0x40000000. It is ORed into an editor window's style so
        /// that SetParent turns it into a real child window, clipped to its parent and moving with
        /// it.
        /// </summary>
        public const long WS_CHILD = 1073741824L;
        /// <summary>
        /// The Win32 index that makes GetWindowLong and SetWindowLong read or write the basic
        /// window style instead of another window slot.
        /// </summary>
        public const int GWL_STYLE = -16;

        [DllImport("user32.dll", EntryPoint = "SetParent")]
        private static extern int SetParent(IntPtr hWndChild, IntPtr hWndParent);
        /// <summary>
        /// Positions and sizes are in device pixels relative to the parent's client area once the
        /// window has been reparented, which is why callers multiply by StaticVariableEnum.s_scale.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        public static extern int MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool BRePaint);
        /// <summary>
        /// Callers pass nCmdShow 1, the Win32 SW_SHOWNORMAL value, to make the window identified by
        /// PelleMexWindow.set_handle visible.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowWindow", SetLastError = true)]
        private static extern int ShowWindow(IntPtr hWnd, uint nCmdShow);
        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern void SetWindowLong(IntPtr handle, int oldStyle, IntPtr newStyle);
        /// <summary>
        /// Declared to return long; callers cast the result to int before ORing in WS_CHILD.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern long GetWindowLong(IntPtr handle, int style);

        /// <summary>
        /// Supplies ParentG, Dspl, DsplWidth and DsplHeight to the three Open methods. If it is
        /// null when one of them runs, the resulting exception is caught and only logged.
        /// </summary>
        private VstoParamsClass vstoparams;
        public VstoParamsClass Vstoparams
        {
            get
            {
                return vstoparams;
            }
            set
            {
                vstoparams = value;
            }
        }

        #region 以下是处理资源接口

        /// <summary>
        /// Opens a SubjectToolEditWindow in the NEW state for url, then embeds its Win32 window as
        /// a child of the Dspl visual's window so that it fills that area.
        /// </summary>
        public void OpenEditSubjectToolAPI(string url)
        {
            try
            {
                RalvaRia.PelleMex.DSPLWindow.SubjectToolEditWindow subjectToolEdit = new RalvaRia.PelleMex.DSPLWindow.SubjectToolEditWindow();
                subjectToolEdit.EditerEnum = RalvaRia.Enumeration.EditerEnumSates.NEW;
                subjectToolEdit.Url = url;
                // The window is stored as its own Tag, so code that receives only the Tag can
                // still reach the window instance.
                subjectToolEdit.Tag = subjectToolEdit;
                subjectToolEdit.ParentG = this.vstoparams.ParentG;
                subjectToolEdit.ShowActivated = true;
                // Show has to come before the handle lookup further down: a WPF window gets its
                // HwndSource only once it is shown, so PresentationSource.FromVisual would return
                // null earlier and the cast or the .Handle access would throw.
                subjectToolEdit.Show();

                // wd_Flag is true only when the current control type is PPT. It is assigned after
                // Show, so anything that runs during Show still sees the earlier value.
                if (PelleMexWindow.cur_type == RalvaRia.Enumeration.ControlType.PPT)
                {
                    subjectToolEdit.wd_Flag = true;
                }
                else
                {
                    subjectToolEdit.wd_Flag = false;
                }
                //获取窗口句柄。（WPF窗体，无法直接获取其句柄，需要调用接口获取，如下，将获得的句柄放在subjectToolEdit的实例变量Handle_Ptr里面）
                subjectToolEdit.Handle_Ptr = ((HwndSource)PresentationSource.FromVisual((Visual)subjectToolEdit)).Handle;
                // Reads the current style and sets the child bit. For example, an
                // overlapped-window style of 0x00CF0000 becomes 0x40CF0000.
                int style = (int)GetWindowLong(subjectToolEdit.Handle_Ptr, GWL_STYLE);
                // The style has to change before SetParent; otherwise the window would stay a
                // top-level window that merely has a parent, rather than an embedded child.
                SetWindowLong(subjectToolEdit.Handle_Ptr, GWL_STYLE, (IntPtr)((long)style | WS_CHILD));
                //获取主界面句柄，然后将子窗体设置为父窗口的子窗体（重要）
                SetParent(subjectToolEdit.Handle_Ptr, ((HwndSource)PresentationSource.FromVisual(this.vstoparams.Dspl)).Handle);
                //适应子窗体的分辨率大小
                MoveWindow(subjectToolEdit.Handle_Ptr, 0, 0, (int)((double)this.vstoparams.DsplWidth * StaticVariableEnum.s_scale), (int)((double)this.vstoparams.DsplHeight * StaticVariableEnum.s_scale), true);
                //设置子窗体为显示状态
                subjectToolEdit.Visibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                // If an exception is thrown after Show, it is logged here and the window stays
                // shown without the later steps having run.
                InfoLog.write("执行【OpenEditSubjectToolAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Same embedding sequence as OpenEditSubjectToolAPI, but the window starts in the Editer
        /// state and receives param as ParamEditer before it is shown, so it opens existing content
        /// instead of a new one.
        /// </summary>
        public void OpenEditSubjectToolAPIFromEditer(string url, string param)
        {
            try
            {
                RalvaRia.PelleMex.DSPLWindow.SubjectToolEditWindow subjectToolEdit = new RalvaRia.PelleMex.DSPLWindow.SubjectToolEditWindow();
                subjectToolEdit.EditerEnum = RalvaRia.Enumeration.EditerEnumSates.Editer;
                subjectToolEdit.ParamEditer = param;
                subjectToolEdit.Url = url;
                subjectToolEdit.Tag = subjectToolEdit;
                subjectToolEdit.ParentG = this.vstoparams.ParentG;
                subjectToolEdit.ShowActivated = true;
                subjectToolEdit.Show();

                if (PelleMexWindow.cur_type == RalvaRia.Enumeration.ControlType.PPT)
                {
                    subjectToolEdit.wd_Flag = true;
                }
                else
                {
                    subjectToolEdit.wd_Flag = false;
                }
                //获取窗口句柄。（WPF窗体，无法直接获取其句柄，需要调用接口获取，如下，将获得的句柄放在subjectToolEdit的实例变量Handle_Ptr里面）
                subjectToolEdit.Handle_Ptr = ((HwndSource)PresentationSource.FromVisual(subjectToolEdit)).Handle;
                int style = (int)GetWindowLong(subjectToolEdit.Handle_Ptr, GWL_STYLE);
                SetWindowLong(subjectToolEdit.Handle_Ptr, GWL_STYLE, (IntPtr)((long)style | WS_CHILD));
                //获取主界面句柄，然后将子窗体设置为父窗口的子窗体（重要）
                SetParent(subjectToolEdit.Handle_Ptr, ((HwndSource)PresentationSource.FromVisual(this.vstoparams.Dspl)).Handle);
                //适应子窗体的分辨率大小
                MoveWindow(subjectToolEdit.Handle_Ptr, 0, 0, (int)((double)this.vstoparams.DsplWidth * StaticVariableEnum.s_scale), (int)((double)this.vstoparams.DsplHeight * StaticVariableEnum.s_scale), true);
                //设置子窗体为显示状态
                subjectToolEdit.Visibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                InfoLog.write("执行【OpenEditSubjectToolAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Opens a ResourcePreviewWindow for a media resource and embeds it with the same Show,
        /// restyle, SetParent and MoveWindow sequence as the other Open methods.
        /// </summary>
        public void OpenEditSubjectToolAPIForMedia(string url, SourceType m_resource_type, string resource_name)
        {
            try
            {
                RalvaRia.PelleMex.DSPLWindow.ResourcePreviewWindow subjectToolEdit = new RalvaRia.PelleMex.DSPLWindow.ResourcePreviewWindow();
                subjectToolEdit.EditerEnum = RalvaRia.Enumeration.EditerEnumSates.NEW;
                // The preview window gets a reference to this instance together with the resource
                // type and name, all set before Show.
                subjectToolEdit.AddControl = this;
                subjectToolEdit.M_resource_type = m_resource_type;
                subjectToolEdit.Resource_name = resource_name;
                subjectToolEdit.Url = url;
                subjectToolEdit.Tag = subjectToolEdit;
                subjectToolEdit.ParentG = this.vstoparams.ParentG;
                subjectToolEdit.ShowActivated = true;
                subjectToolEdit.Show();

                if (PelleMexWindow.cur_type == RalvaRia.Enumeration.ControlType.PPT)
                {
                    subjectToolEdit.wd_Flag = true;
                }
                else
                {
                    subjectToolEdit.wd_Flag = false;
                }
                //获取窗口句柄。（WPF窗体，无法直接获取其句柄，需要调用接口获取，如下，将获得的句柄放在subjectToolEdit的实例变量Handle_Ptr里面）
                subjectToolEdit.Handle_Ptr = ((HwndSource)PresentationSource.FromVisual(subjectToolEdit)).Handle;
                int style = (int)GetWindowLong(subjectToolEdit.Handle_Ptr, GWL_STYLE);
                SetWindowLong(subjectToolEdit.Handle_Ptr, GWL_STYLE, (IntPtr)((long)style | WS_CHILD));
                //获取主界面句柄，然后将子窗体设置为父窗口的子窗体（重要）
                SetParent(subjectToolEdit.Handle_Ptr, ((HwndSource)PresentationSource.FromVisual(this.vstoparams.Dspl)).Handle);
                //适应子窗体的分辨率大小
                MoveWindow(subjectToolEdit.Handle_Ptr, 0, 0, (int)((double)this.vstoparams.DsplWidth * StaticVariableEnum.s_scale), (int)((double)this.vstoparams.DsplHeight * StaticVariableEnum.s_scale), true);
                //设置子窗体为显示状态
                subjectToolEdit.Visibility = Visibility.Visible;
            }
            catch (Exception e)
            {
                InfoLog.write("执行【OpenEditSubjectToolAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Inserts the browser OLE object through AddinToolAPI and discards the shape it returns,
        /// which is null when that method failed.
        /// </summary>
        public void InsertSujectToolAPI(string IMGPath, string url)
        {
            try
            {
                AddinToolAPI(IMGPath, url);
            }
            catch (Exception e)
            {
                InfoLog.write("执行【InsertSujectToolAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }          
        }

        /// <summary>
        /// Forwards the path to AddinSWFAPI, which embeds it in a Flash control on the current
        /// slide.
        /// </summary>
        public void InsertDwsOrSwfAPI(string _path, SourceType _type, string _name)
        {
            try
            {
                AddinSWFAPI(_path);
            }
            catch (Exception e)
            {
                InfoLog.write("执行【InsertDwsOrSwfAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// For each question, adds a new title-layout slide, clears its leading shapes and places
        /// the question's PNG with a click hyperlink to ShowUrl. An empty list does nothing.
        /// </summary>
        public void AddinInsertTestHyperLinkAPI(List<Question> test_list)
        {
            // The same literal tooltip string is set as the ScreenTip of every question picture.
            string tooltip = "DSLessonPlayTest.StrTip";
            foreach (Question item in test_list)
            {
                // Reset for every question. If the slide setup below throws before assigning it,
                // shapes stays null and the picture insertion after the catch has nothing to add
                // to.
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    // pptFlag ends up true if any open tab control is a PPTUserControl; the loop
                    // does not stop early, but the result is the same.
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    // A new presentation is added when PowerPoint has none or when no tab hosts
                    // one. msoTrue gives it a window, which the Windows[1] selection lookups
                    // depend on.
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    // The current tab's own presentation is preferred; otherwise
                    // ActivePresentation is used, which may be the one just added above.
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        // An empty presentation gets its first slide at position 1 with the title
                        // layout.
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        // Repeatedly deletes the first shape while its AutoShapeType is
                        // msoShapeNotPrimitive and stops at the first shape of any other type, so
                        // shapes after that one stay even if they qualify.
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            // Reads the index of the slide selected in the first window. This
                            // throws when the selection has no slide range, and the catch below
                            // then handles it.
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            // The question slide goes right after the selected one: with slide 3
                            // of 5 selected it becomes the new slide 4.
                            slide = preste.Slides.Add(index + 1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        }
                        catch (Exception)
                        {
                            // Without a usable selection the slide is appended, so with 5 slides
                            // it is added at position 6.
                            slide = preste.Slides.Add(preste.Slides.Count + 1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        }
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while setting up the slide is logged here and the question is
                    // still processed below, outside any try, so an exception there leaves the
                    // method and skips the remaining questions.
                    InfoLog.write("执行【AddPicturePPT】Add New Slide Exception " + e.Message, true);
                }
                // The picture inserted below is the file path this helper returns for the
                // question's PngData.
                string tempDir = StaticFunctionHelper.GetPictureFile(item.PngData);
                // The picture is placed at the slide origin, with its width and height converted
                // to integers from PngWidth and PngHeight.
                PowerPoint.Shape ppPic = OfficeEdit.AddPictureToPPT2(shapes, tempDir, new Rect(default(Point), new System.Windows.Size(Convert.ToInt32(item.PngWidth), Convert.ToInt32(item.PngHeight))));
                // The click action of the new picture carries the hyperlink.
                PowerPoint.ActionSetting aciton = ppPic.ActionSettings[PowerPoint.PpMouseActivation.ppMouseClick];
                aciton.Action = PowerPoint.PpActionType.ppActionNamedSlideShow;
                aciton.Hyperlink.Address = item.ShowUrl;
                aciton.Hyperlink.ScreenTip = tooltip; ;
                // The format produces "4||"; AddinPngHyperLinkAPI writes the same Title for its
                // QUESTION type.
                ppPic.Title = string.Format("{0}|{1}|{2}", 4, "", "");
            }
        }

        /// <summary>
        /// Places a generated icon on the selected slide (or the first slide) at pt and links it to
        /// _path. For DWS it also stores the tool's name, id and serial in a custom XML part of the
        /// presentation.
        /// </summary>
        public void AddinDWSHyperLinkAPI(string _path, SourceType _type, string _name, string _toolid, string _serializeid, Point pt = default(Point))
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                // Declared outside the inner try because the DWS branch needs the presentation
                // after slide setup to add the custom XML part.
                PowerPoint.Presentation preste = null;

                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            // Unlike the question inserter, this uses the selected slide itself
                            // and does not add one.
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            // Without a selection the first slide becomes the target and is
                            // selected.
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        // Whichever branch ran, the target is the chosen slide's own Shapes
                        // collection.
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【AddPicturePPT】Add New Slide Exception " + e.Message, true);
                }

                // Default icon size of 100×30. The values are passed by ref so that GenerateImage
                // can replace them, and the picture is later sized from whatever they hold.
                int scalew = 100;
                int scaleh = 30;
                string imagefile = "";

                // Each call creates a fresh GUID-named folder under the directory held in the
                // environment variable named by Variable.DSTempCacheDir. If that variable is unset
                // the result is null, and the concatenation produces a path that starts with a
                // backslash.
                imagefile = Environment.GetEnvironmentVariable(Variable.DSTempCacheDir) + @"\" + Guid.NewGuid().ToString();
                DirectoryInfo di = new DirectoryInfo(imagefile);
                di.Create();

               
                // A second GUID names the PNG inside that folder, so repeated inserts never
                // overwrite each other's images.
                imagefile = imagefile + @"\" + Guid.NewGuid().ToString() + ".png";
                // An image is written to that path only for DWS; for any other type this method
                // writes nothing there before inserting it.
                if (_type == SourceType.DWS)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_subjecttools, _name, imagefile, ref scalew, ref scaleh);
                }

                PowerPoint.Shape ppPic = OfficeEdit.AddPictureToPPT(shapes, imagefile, new Rect(pt, new System.Windows.Size(scalew, scaleh)));
                PowerPoint.ActionSetting aciton = ppPic.ActionSettings[PowerPoint.PpMouseActivation.ppMouseClick];
                aciton.Action = PowerPoint.PpActionType.ppActionNamedSlideShow;
                aciton.Hyperlink.Address = _path;

                if (_type == SourceType.DWS)
                {
                    // The three fields are joined with "||". For example, "Ruler", "12" and "A7"
                    // give "Ruler||12||A7". The result is then Base64-encoded from UTF-8 so that
                    // any characters can sit inside the XML element as plain text.
                    string toolinfo = _name + "||" + _toolid + "||" + _serializeid;
                    string encoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(toolinfo));

                    //新建CustomXMLPart
                    CustomXMLPart ppCustomXMLPart = preste.CustomerData.Add();

                    // The Base64 text becomes the only content of the root data element.
                    ppCustomXMLPart.LoadXML("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                        "<data xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"\">" +
                                        encoded + "</data>");

                    // The Title is the numeric type, two empty fields, then the part Id, giving
                    // "type|||partId". A reader can split on '|' and take the fourth field to find
                    // the stored tool information.
                    ppPic.Title = string.Format("{0}|{1}|{2}|{3}", (int)_type, "", "", ppCustomXMLPart.Id);

                    // The new shape is selected, and the window behind set_handle is shown and
                    // brought to the top.
                    ppPic.Select(MsoTriState.msoTrue);
                    ShowWindow(PelleMexWindow.set_handle, 1);
                    PelleMexWindow.BringWindowToTop(PelleMexWindow.set_handle);
                }

            }
            catch (Exception e)
            {
                InfoLog.write("执行【AddinTestHyperLinkAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Like AddinDWSHyperLinkAPI, but the caller supplies the image file. The picture is scaled
        /// to fit the slide, its ScreenTip is _name, and its Title depends on _type.
        /// </summary>
        public void AddinDWSImageHyperLinkAPI(string _path, string imagefile, SourceType _type, string _name, string _toolid = "", string _serializeid = "", Point pt = default(Point))
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                PowerPoint.Presentation preste = null;

                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【AddPicturePPT】Add New Slide Exception " + e.Message, true);
                }

                // Fallback size of 600×480, kept when the image can't be loaded or measured,
                // because the catch below swallows that error.
                int imagewidth = 600;
                int imageheight = 480;
                int picwidth = imagewidth;
                int picheight = imageheight;
                try
                {
                    System.Drawing.Image m_image = System.Drawing.Image.FromFile(imagefile);
                    imagewidth = m_image.Width;
                    imageheight = m_image.Height;
                    picwidth = imagewidth;
                    picheight = imageheight;
                    // The image is disposed as soon as its size is known, so the file isn't held
                    // open while PowerPoint inserts it.
                    m_image.Dispose();
                    // Slide dimensions come from pptApp.ActivePresentation, not from preste, so
                    // they apply to the target only when the two are the same presentation.
                    float m_pptHeight = PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideHeight;
                    int m_pptWidth = Convert.ToInt32(PelleMexWindow.tab.pptApp.ActivePresentation.PageSetup.SlideWidth);
                    int m_pptheig = Convert.ToInt32(m_pptHeight);
                    // Fits the width first. A 1200×900 image on a 960×540 slide gives k = 0.8,
                    // which yields 960×720.
                    if (imagewidth > m_pptWidth)
                    {
                        double k = Convert.ToDouble(m_pptWidth) / imagewidth;
                        picwidth = Convert.ToInt32(k * imagewidth);
                        picheight = Convert.ToInt32(k * imageheight);
                    }
                    // The height check runs on the result of the width step but rescales from the
                    // original size. In the example, 720 > 540 gives k = 540/900 = 0.6, and the
                    // final size is 720×540, which fits both ways.
                    if (picheight > m_pptheig)
                    {
                        double k = Convert.ToDouble(m_pptheig) / imageheight;
                        picwidth = Convert.ToInt32(k * imagewidth);
                        picheight = Convert.ToInt32(k * imageheight);
                    }
                }
                catch { }

                // The picture goes at pt with the fitted size.
                PowerPoint.Shape ppPic = OfficeEdit.AddPictureToPPT(shapes, imagefile, new Rect(pt, new System.Windows.Size(picwidth, picheight)));
                PowerPoint.ActionSetting aciton = ppPic.ActionSettings[PowerPoint.PpMouseActivation.ppMouseClick];
                aciton.Action = PowerPoint.PpActionType.ppActionNamedSlideShow;
                aciton.Hyperlink.Address = _path;
                aciton.Hyperlink.ScreenTip = _name;

                if (_type == SourceType.DWS)
                {
                    string toolinfo = _name + "||" + _toolid + "||" + _serializeid;
                    string encoded = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(toolinfo));

                    //新建CustomXMLPart
                    CustomXMLPart ppCustomXMLPart = preste.CustomerData.Add();

                    ppCustomXMLPart.LoadXML("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                        "<data xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"\">" +
                                        encoded + "</data>");

                    ppPic.Title = string.Format("{0}|{1}|{2}|{3}", (int)_type, "", "", ppCustomXMLPart.Id);

                    ppPic.Select(MsoTriState.msoTrue);
                    ShowWindow(PelleMexWindow.set_handle, 1);
                    PelleMexWindow.BringWindowToTop(PelleMexWindow.set_handle);
                }
                else if (_type == SourceType.SWF)
                {
                    ppPic.Title = string.Format("{0}|{1}|{2}", (int)_type, "", "");
                }
                else if (_type == SourceType.HTML3D)
                {
                    ppPic.Title = string.Format("{0}|{1}|{2}", (int)_type, "", "");
                }
            }
            catch (Exception e)
            {
                InfoLog.write("执行【AddinTestHyperLinkAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }

        /// <summary>
        /// Places a type-specific icon, captioned with _name, at the slide origin on the selected
        /// slide (or the first slide) and links it to _path.
        /// </summary>
        public void AddinPngHyperLinkAPI(string _path, SourceType _type, string _name = "")
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【AddPicturePPT】Add New Slide Exception " + e.Message, true);
                }
                // Same default size, ref sizing and GUID temp path as in AddinDWSHyperLinkAPI.
                int scalew = 100;
                int scaleh = 30;
                string imagefile = Environment.GetEnvironmentVariable(Variable.DSTempCacheDir) + @"\" + Guid.NewGuid().ToString();
                DirectoryInfo di = new DirectoryInfo(imagefile);
                di.Create();

               
                imagefile = imagefile + @"\" + Guid.NewGuid().ToString() + ".png";
                // Chooses the embedded icon resource by resource type. For a type not listed here,
                // no image is written to imagefile before it is inserted.
                if (_type == SourceType.EXE)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_exe, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.WORD)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_word, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.TEST)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_url, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.EXCEL)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_Excel, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.TXT)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_txt, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.QT)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_qt, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.ZIP)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_zip, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.SWF)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_SWF, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.DWS)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_subjecttools, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.HTML3D)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_3d, _name, imagefile, ref scalew, ref scaleh);
                }
                else if (_type == SourceType.QUESTION)
                {
                    StaticFunctionHelper.GenerateImage(Properties.Resources.dspl_insert_Que, _name, imagefile, ref scalew, ref scaleh);
                }

                // A Rect built only from a Size starts at (0,0), so the icon lands in the slide's
                // top-left corner.
                PowerPoint.Shape ppPic = OfficeEdit.AddPictureToPPT(shapes, imagefile, new Rect(new System.Windows.Size(scalew, scaleh)));
                PowerPoint.ActionSetting aciton = ppPic.ActionSettings[PowerPoint.PpMouseActivation.ppMouseClick];
                aciton.Action = PowerPoint.PpActionType.ppActionNamedSlideShow;
                aciton.Hyperlink.Address = _path;
                aciton.Hyperlink.ScreenTip = _name;

                // Question icons replace the ScreenTip with "QUESTION" and get the same "4||"
                // Title as AddinInsertTestHyperLinkAPI; then the shape is selected and the
                // set_handle window is brought forward.
                if (_type == SourceType.QUESTION)
                {
                    aciton.Hyperlink.ScreenTip = "QUESTION";
                    ppPic.Title = string.Format("{0}|{1}|{2}", 4, "", "");
                    ppPic.Select(MsoTriState.msoTrue);
                    ShowWindow(PelleMexWindow.set_handle, 1);
                    PelleMexWindow.BringWindowToTop(PelleMexWindow.set_handle);
                }
            }
            catch (Exception e)
            {
                InfoLog.write("执行【AddinTestHyperLinkAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }
        /// <summary>
        /// Adds an audio resource to the selected slide (or the first slide) through
        /// OfficeEdit.AddMediaObject, naming the media kind with the enum's name.
        /// </summary>
        public void InsertAudioAPI(string m_resource_path, SourceType m_resource_type, string resource_name)
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【Addin3dmediaAPI】Add New Slide Exception " + e.Message, true);
                }

                string pptPath = "";
                // getRealRes may resolve the path into pptPath. When it returns false, the
                // original path is used as is.
                if (!StaticFunctionHelper.getRealRes(m_resource_path, ref pptPath))
                    pptPath = m_resource_path;
                Dictionary<string, string> resource_attribute = new Dictionary<string, string>();
                // The resolved path is passed under the ResourceURL key.
                resource_attribute.Add("ResourceURL", pptPath);
                // A zero-size Rect at the origin is passed; any sizing is left to AddMediaObject.
                OfficeEdit.AddMediaObject(shapes, m_resource_type.ToString(), resource_attribute, new Rect(new System.Windows.Size(0, 0)));
            }
            catch (Exception e)
            {
                InfoLog.write("执行【Addin3dmediaAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }
        /// <summary>
        /// Inserts a media file into the selected slide (or the first slide) through
        /// OfficeEdit.SaveMediaToPpt, passing the resolved path directly.
        /// </summary>
        public void InsertMedieAPI(string m_resource_path, SourceType m_resource_type, string resource_name)
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【Addin3dmediaAPI】Add New Slide Exception " + e.Message, true);
                }
                string pptPath = "";
                if (!StaticFunctionHelper.getRealRes(m_resource_path, ref pptPath))
                    pptPath = m_resource_path;
                Dictionary<string, string> resource_attribute = new Dictionary<string, string>();
                resource_attribute.Add("ResourceURL", pptPath);
                // The type is passed by its enum name, with the same zero-size Rect at the origin
                // as in InsertAudioAPI.
                OfficeEdit.SaveMediaToPpt(shapes, m_resource_type.ToString(), pptPath, new Rect(new System.Windows.Size(0, 0)));
            }
            catch (Exception e)
            {
                InfoLog.write("执行【Addin3dmediaAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }
        /// <summary>
        /// Inserts an image file into the selected slide (or the first slide) after resolving its
        /// real path with getRealRes.
        /// </summary>
        public void InsertImageAPI(string m_resource_path, SourceType m_resource_type, Rect rec)
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【Addin3dmediaAPI】Add New Slide Exception " + e.Message, true);
                }

                string pptPath = "";
                if (!StaticFunctionHelper.getRealRes(m_resource_path, ref pptPath))
                    pptPath = m_resource_path;

                // The two-argument overload is used, so the picture's position and size come from
                // AddPictureToPPT.
                OfficeEdit.AddPictureToPPT(shapes, pptPath);
            }
            catch (Exception e)
            {
                InfoLog.write("执行【AddimageMediaAPI】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }
        /// <summary>
        /// Inserts an image into the selected slide (or the first slide) using the path exactly as
        /// given, with no getRealRes step, and passes rec through for placement.
        /// </summary>
        public void InsertImageAPITest(string m_resource_path, Rect rec)
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【Addin3dmediaAPI】Add New Slide Exception " + e.Message, true);
                }
                string pptPath = m_resource_path;

                // Placement and size come from rec, through AddPictureToPPTFromTool.
                OfficeEdit.AddPictureToPPTFromTool(shapes, pptPath, rec);
            }
            catch (Exception e)
            {
                InfoLog.write("执行【AddimageMediaAPI】exception：Message:" + e.Message, true);
            }
        }
        #endregion

        #region 添加搜索到的资源
        /// <summary>
        /// Resolves the path, reads the Flash movie's dimensions and adds a FLASHControl of that
        /// size to the selected slide (or the first slide), pointing at the file.
        /// </summary>
        private void AddinSWFAPI(string _path)
        {
            try
            {
                PowerPoint.Shapes shapes = null;
                try
                {
                    bool pptFlag = false;
                    foreach (UserControl control in PelleMexWindow.tab.list_Control)
                    {
                        if (control is PPTUserControl)
                        {
                            pptFlag = true;
                        }
                    }
                    if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                    {
                        PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                    }
                    PowerPoint.Presentation preste = null;
                    if (PelleMexWindow.tab.cur_control is PPTUserControl)
                    {
                        preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                    }
                    else
                    {
                        preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                    }
                    if (preste.Slides.Count == 0)
                    {
                        PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                        slide.Select();
                    }
                    else
                    {
                        PowerPoint.Slide slide = null;
                        try
                        {
                            var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                            slide = preste.Slides[index];
                            shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                        }
                        catch (Exception)
                        {
                            slide = preste.Slides[1];
                            slide.Select();
                        }
                        shapes = slide.Shapes;
                        while (shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                }
                catch (Exception e)
                {
                    InfoLog.write("执行【Addin3dmediaAPI】Add New Slide Exception " + e.Message, true);
                }
                string pptPath = "";
                if (!StaticFunctionHelper.getRealRes(_path, ref pptPath))
                    pptPath = _path;
                int width = 0;
                int height = 0;
                // FlashInfo reads the movie's width and height from the file. If that throws for
                // any reason, the control falls back to 640×480.
                try
                {
                    RalvaRia.ObteRix.FlashInfo flashInfo = new RalvaRia.ObteRix.FlashInfo(pptPath);
                    width = flashInfo.Width;
                    height = flashInfo.Height;
                }
                catch
                {
                    width = 640;
                    height = 480;
                }
                Dictionary<string, string> resource_attribute = new Dictionary<string, string>();
                // The movie location is passed under the FlashPlayUri key.
                resource_attribute.Add("FlashPlayUri", pptPath);
                // The false argument and the size-only Rect are passed unchanged to AddSwfToPPT,
                // which places the control at the slide origin.
                OfficeEdit.AddSwfToPPT(shapes, "FLASHControl", resource_attribute, false, new Rect(new System.Windows.Size(width, height)));
            }
            catch (Exception e)
            {
                InfoLog.write("执行【自动播放】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
        }
        #endregion

        /// <summary>
        /// Adds an OLE object with ProgID "Adbe Shockwave Flash Object" and sets its Movie, URL and
        /// boundary through late binding. It sizes the object to 640×360, centres it on the slide,
        /// and moves to another slide when the target slide already holds a browser control. It
        /// returns the new shape, or null on failure.
        /// </summary>
        public PowerPoint.Shape AddinToolAPI(string IMGPath, string url)
        {
            // m_bgimg is what gets assigned to the object's Movie property.
            string m_bgimg = IMGPath;
            PowerPoint.Shape newShape = null;
            try
            {
                bool pptFlag = false;
                // Set when the chosen slide already holds a browser OLE control, which sends the
                // new object elsewhere.
                bool pptEndFlag = false;
                foreach (UserControl control in PelleMexWindow.tab.list_Control)
                {
                    if (control is PPTUserControl)
                    {
                        pptFlag = true;
                    }
                }
                if (PelleMexWindow.tab.pptApp.Presentations.Count == 0 || !pptFlag)
                {
                    PelleMexWindow.tab.pptApp.Presentations.Add(MsoTriState.msoTrue);
                }
                PowerPoint.Presentation preste = null;
                if (PelleMexWindow.tab.cur_control is PPTUserControl)
                {
                    preste = (PelleMexWindow.tab.cur_control as PPTUserControl).Pres;
                }
                else
                {
                    preste = PelleMexWindow.tab.pptApp.ActivePresentation;
                }
                // The slide count is captured before any slide is added here, so later it indexes
                // what was the last slide on entry. It is 0 when the presentation started empty.
                int slideNumber = preste.Slides.Count;
                PowerPoint.Shapes shapes = null;
                if (slideNumber == 0)
                {
                    PowerPoint.Slide slide = preste.Slides.Add(1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                    slide.Select();
                    shapes = slide.Shapes;
                    while (shapes.Count > 0)
                    {
                        PowerPoint.Shape shape = slide.Shapes[1];
                        if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                        {
                            break;
                        }
                        shape.Delete();
                    }
                    slide.Select();
                }
                else
                {
                    PowerPoint.Slide slide = null;
                    try
                    {
                        var index = preste.Windows[1].Selection.SlideRange.SlideIndex;
                        slide = preste.Slides[index];
                        // Like the other inserters, this falls back to the first slide when the
                        // selection can't be read, and then uses the chosen slide's Shapes
                        // collection.
                        shapes = preste.Windows[1].Selection.SlideRange.Shapes;
                    }
                    catch (Exception)
                    {
                        slide = preste.Slides[1];
                        slide.Select();
                    }
                    shapes = slide.Shapes;

                    while (shapes.Count > 0)
                    {
                        PowerPoint.Shape shape = slide.Shapes[1];
                        if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                        {
                            break;
                        }
                        shape.Delete();
                    }
                }
                // An OLE control counts as a browser when its object's ToString() returns
                // "browser", ignoring case; the first match ends the scan.
                foreach (PowerPoint.Shape item in shapes)
                {
                    if (item.Type == MsoShapeType.msoOLEControlObject)
                    {
                        if (item.OLEFormat.Object.ToString().ToLower().Equals("browser"))
                        {
                            pptEndFlag = true;
                            break;
                        }
                    }
                }

                // Example: with 4 slides and a browser on selected slide 2, the object goes onto
                // slide 4 if that slide has none; otherwise a new slide 5 is added. With 0 or 1
                // slides on entry, a new slide is added at slideNumber + 1.
                if (pptEndFlag)
                {
                    PowerPoint.Slide slide = null;
                    if (slideNumber > 1)
                    {
                        bool browserFlag = false;
                        // With more than one slide, the last slide from the start of the call is
                        // checked for its own browser control.
                        slide = preste.Slides[slideNumber];
                        shapes = slide.Shapes;
                        foreach (PowerPoint.Shape item in shapes)
                        {
                            if (item.Type == MsoShapeType.msoOLEControlObject)
                            {
                                if (item.OLEFormat.Object.ToString().ToLower().Equals("browser"))
                                {
                                    browserFlag = true;
                                    break;
                                }
                            }
                        }
                        // If the last slide also holds a browser, a cleared title-layout slide is
                        // appended. Otherwise the last slide keeps its content and receives the
                        // new object.
                        if (browserFlag)
                        {
                            slide = preste.Slides.Add(slideNumber + 1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                            slide.Select();
                            while (slide.Shapes.Count > 0)
                            {
                                PowerPoint.Shape shape = slide.Shapes[1];
                                if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                                {
                                    break;
                                }
                                shape.Delete();
                            }
                        }
                    }
                    else
                    {
                        // With 0 or 1 slides on entry, the object always goes onto a new slide at
                        // slideNumber + 1, cleared the same way.
                        slide = preste.Slides.Add(slideNumber + 1, PowerPoint.PpSlideLayout.ppLayoutTitle);
                        slide.Select();
                        while (slide.Shapes.Count > 0)
                        {
                            PowerPoint.Shape shape = slide.Shapes[1];
                            if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
                            {
                                break;
                            }
                            shape.Delete();
                        }
                    }
                    // The object is created at (0,0) with a 50×50 size, no file and no link, as an
                    // object rather than an icon; the size and position are set afterwards.
                    newShape = slide.Shapes.AddOLEObject(0, 0, 50, 50, "Adbe Shockwave Flash Object", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                }
                else
                {
                    newShape = shapes.AddOLEObject(0, 0, 50, 50, "Adbe Shockwave Flash Object", "", MsoTriState.msoFalse, "", 0, "", MsoTriState.msoFalse);
                }
                // Fallback dimensions used when PageSetup can't be read. Because the height
                // exceeds the width, centring then assumes a portrait slide.
                float m_pptHeight = 841f;
                float m_pptWidth = 595f;
                try
                {
                    m_pptHeight = preste.PageSetup.SlideHeight;
                    m_pptWidth = preste.PageSetup.SlideWidth;
                }
                catch (Exception e)
                {
                    RalvaRia.ObteRix.InfoLog.write("执行【AddWebPPT ppt尺寸获取】Exception " + e.Message, true);
                }
                int cur_width = Convert.ToInt32(m_pptWidth);
                int cur_height = Convert.ToInt32(m_pptHeight);
                int width = 640;
                int height = 360;
                // The OLE object is only exposed as object, so each property is set by name
                // through InvokeMember with SetProperty, one single-element argument array per
                // call.
                object[] args = new object[1];
                args = new object[1];
                args[0] = m_bgimg;
                newShape.OLEFormat.Object.GetType().InvokeMember("Movie", BindingFlags.SetProperty, null, newShape.OLEFormat.Object, args);

                args = new object[1];
                args[0] = url;
                newShape.OLEFormat.Object.GetType().InvokeMember("URL", BindingFlags.SetProperty, null, newShape.OLEFormat.Object, args);

                // Each insertion gets a fresh GUID string as its boundary value, so no two
                // inserted objects share one.
                string boundary = System.Guid.NewGuid().ToString();

                args = new object[1];
                args[0] = boundary;
                newShape.OLEFormat.Object.GetType().InvokeMember("boundary", BindingFlags.SetProperty, null, newShape.OLEFormat.Object, args);

                // The object is fixed at 640×360, matching width and height, whatever size the
                // slide is.
                newShape.Width = 640f;
                newShape.Height = 360f;
                // Centring uses integer division. On a 960×540 slide, Left = (960 − 640) / 2 = 160
                // and Top = (540 − 360) / 2 = 90. A 721-wide slide gives (721 − 640) / 2 = 40.
                newShape.Left = (cur_width - width) / 2;
                newShape.Top = (cur_height - height) / 2;
            }
            catch (Exception e)
            {
                // Any failure is logged here, and newShape stays null if it failed before the OLE
                // object was created.
                InfoLog.write("执行【AddBrowserPPT】exception：Message:" + e.Message + " StackTrace:" + e.StackTrace, true);
            }
            return newShape;
        }
    }

}
