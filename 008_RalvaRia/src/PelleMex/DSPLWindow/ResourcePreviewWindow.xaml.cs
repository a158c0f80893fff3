/*
 * Hosts a preview of one resource whose path, type and name are handed in from outside, and lets
 * the user either insert it or dismiss it. The caller fills the internal setters and the Url
 * property, and Url also feeds the path to the media player. Both the insert button and the close
 * button end in CloseWindowFromTag. That method uses Win32 calls to hide the native window whose
 * handle is held by the window stored in Tag, reparents it to the desktop and closes it, then
 * shows or hides the shared courseware window depending on PelleMexWindow.cur_type. Inserting is
 * handed to the AddResourceControl before the window closes.
 */
using RalvaRia.CalteLor;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using RalvaRia.VSTOEditer;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using RalvaRia.Enumeration;
using System.Windows.Forms.Design;
using File = System.IO.File;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Shapes = Microsoft.Office.Interop.PowerPoint.Shapes;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// ResourcePreviewWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResourcePreviewWindow : Window
    {
        #region -----------字段变量--------------
        /// <summary>
        /// 用于标记是否动态调节
        /// </summary>
        public bool wd_Flag = false;

        /// <summary>
        /// 预览窗口的句柄
        /// </summary>
        private IntPtr _handleptr = new IntPtr();

        /// <summary>
        /// 预览窗口的父级容器
        /// </summary>
        private Grid _parentg = null;

        /// <summary>
        /// 用于存放打开的文件路径
        /// </summary>
        private string url = "";

        /// <summary>
        /// 用于编辑模式的 xmltool字符串
        /// </summary>
        private string _parameditor = null;

        /// <summary>
        /// 编辑枚举 预览模式 编辑模式 播放模式
        /// </summary>
        private EditerEnumSates _editerenum;


        /// <summary>
        /// Receives the chosen resource on insert; it is supplied by the caller through AddControl
        /// and stays null until then.
        /// </summary>
        AddResourceControl _addcontrol = null;

        /// <summary>
        /// 素材类型
        /// </summary>
        private SourceType _resuorce_type;

        /// <summary>
        /// 素材的名称
        /// </summary>
        private string _resource_name = null;


        private string tool_serialize = "";
        #endregion


        #region --------API------
        /// <summary>
        /// 置顶窗体API
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool BringWindowToTop(IntPtr hWnd);
        /// <summary>
        /// Gives the desktop window handle, used as the new parent so the preview's native window
        /// is detached from its host before closing.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Moves a native window under another parent window; here it is used only to hand the
        /// preview back to the desktop.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern Int32 SetParent(IntPtr hWndChild, IntPtr hWndParent);

        /// <summary>
        /// nCmdShow follows the Win32 values: 0 hides the window and 1 shows it in its normal
        /// state.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern Int32 ShowWindow(IntPtr hWnd, uint nCmdShow);
        #endregion


        #region ------属性
        /// <summary>
        /// 预览窗口的句柄
        /// </summary>
        public IntPtr Handle_Ptr { get => _handleptr; internal set => _handleptr = value; }

        /// <summary>
        /// 预览窗口的父级容器
        /// </summary>
        public Grid ParentG { get => _parentg; internal set => _parentg = value; }

        /// <summary>
        /// 用于存放打开的文件路径
        /// </summary>
        public string Url
        {
            get
            {
                return url;
            }
            set
            {

                url = value;
                // Keeps the media element in step with the path: assigning Url immediately changes
                // what mediauser shows, while the getter returns only the stored string.
                mediauser.MediaSource = value;
            }
        }

        /// <summary>
        /// 用于编辑模式的 xmltool字符串
        /// </summary>
        public string ParamEditer { get => _parameditor; internal set => _parameditor = value; }

        /// <summary>
        /// 编辑枚举 预览模式 编辑模式 播放模式
        /// </summary>
        public EditerEnumSates EditerEnum { get => _editerenum; internal set => _editerenum = value; }



        public AddResourceControl AddControl { get => _addcontrol; internal set => _addcontrol = value; }

        /// <summary>
        /// 当前素材类型
        /// </summary>
        public SourceType M_resource_type { get => _resuorce_type; internal set => _resuorce_type = value; }
        /// <summary>
        /// 素材的名称
        /// </summary>
        public string Resource_name { get => _resource_name; internal set => _resource_name = value; }
        #endregion

        #region -------窗体实现-----

        /// <summary>
        /// 资源预览窗体构造函数
        /// </summary>
        public ResourcePreviewWindow()
        {
            InitializeComponent();


        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 监听窗口大小变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


        /// <summary>
        /// 删除这个界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindowFromTag();
        }
        #endregion

        #region ---------退出窗口------
        /// <summary>
        /// 退出窗体实现
        /// </summary>
        public void CloseWindowFromTag()
        {
            try
            {
                // Tag should hold a ResourcePreviewWindow; if it holds anything else rw is null
                // and the next call throws, which the catch below logs instead of letting it
                // escape.
                ResourcePreviewWindow rw = this.Tag as ResourcePreviewWindow;
                // The native window is hidden and reparented to the desktop before rw is closed,
                // so it is no longer a child of its former host when the close happens.
                ShowWindow(rw.Handle_Ptr, 0);
                SetParent(rw.Handle_Ptr, GetDesktopWindow());
                rw.Close();
                // After the preview goes away, the shared courseware window is shown again only
                // when the current control type is PPT and hidden for every other type.
                if (PelleMexWindow.cur_type == ControlType.PPT)
                {
                    //显示当前预制课件窗体
                    ShowWindow(PelleMexWindow.wd_handle, 1);
                }
                else
                {
                    //隐藏当前预制课件窗体
                    ShowWindow(PelleMexWindow.wd_handle, 0);
                }

            }
            catch (Exception ex)
            {
                // Any failure in the sequence is logged with its message and swallowed, so every
                // step after the failing one is skipped.
                InfoLog.write("资源插入窗口:" + ex.Message, true);
            }
        }
        #endregion

        #region ---------插入资源----------
        /// <summary>
        /// 统一的插入按钮事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddinButton_Click(object sender, RoutedEventArgs e)
        {
            //插入资源到编辑器
            AddControl.InsertMedieAPI(url, M_resource_type, Resource_name);

            //退出预览窗口
            this.CloseWindowFromTag();

        }

       
        private Shape AddinToolAPI()
        {
            return null;
        }
        #endregion




    }
}
