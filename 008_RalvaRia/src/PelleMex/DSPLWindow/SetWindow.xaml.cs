/*
 * Settings window that exposes a frame, a parent grid, a host window handle and a VSTO parameter
 * object for the caller to assign, and forwards its editor button click to whoever subscribes to
 * ClickHandler. It has no logic of its own beyond raising that event. The properties only store
 * what is set through their internal setters, so they can be filled only from within the same
 * assembly. A fresh AddResourceControl is created for every instance by a field initializer.
 */
using RalvaRia.VSTOEditer;

using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;


using System.Windows.Interop;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using Form = System.Windows.Forms.Form;
using FrameworkElement = System.Windows.FrameworkElement;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using IDataObject = System.Windows.IDataObject;
using Image = System.Windows.Controls.Image;
using Orientation = System.Windows.Controls.Orientation;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Drawing.Size;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace RalvaRia.PelleMex.DSPLWindow
{
    /// <summary>
    /// SetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetWindow : Window
    {
        #region -------字段变量-----

        /// <summary>
        /// 设置窗体按钮点击的委托
        /// </summary>
        public delegate void ButtonClickEvent();
        /// <summary>
        /// 设置窗体AddIn中按钮被点击时保存图片变化事件
        /// </summary>
        public event ButtonClickEvent ClickHandler;

        /// <summary>
        /// 用于设置整个窗体存放的Frame父级窗体
        /// </summary>
        private Frame _frame;

        /// <summary>
        /// 父级窗体的句柄
        /// </summary>
        private IntPtr _ptr = new IntPtr();

        /// <summary>
        /// 组件容器
        /// </summary>
        private Grid parent_control;

        /// <summary>
        /// VSTO框架参数
        /// </summary>
        private VstoParamsClass _vsto_param;

        /// <summary>
        /// Built during field initialization, before InitializeComponent runs in the constructor,
        /// so each window owns its own instance.
        /// </summary>
        AddResourceControl addres_control = new AddResourceControl();

        #endregion




        /// <summary>
        /// 加载编辑器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditerClickEvent(object sender, RoutedEventArgs e)
        {
            // ClickHandler is null while no handler is attached, and the check keeps a click with
            // no subscriber from throwing. Every attached handler is called with no arguments, in
            // the order it was subscribed.
            if (this.ClickHandler != null)
            {
                this.ClickHandler();
            }
        }

        #region -------- 类隐式字段处理器-----



        /// <summary>
        /// 设置窗体AddIn 的附加编辑框
        /// </summary>
        public Frame M_Frame { get => _frame; internal set => _frame = value; }

        /// <summary>
        /// 当前窗口的句柄
        /// </summary>
        public IntPtr Ppt_Handle { get => _ptr; internal set => _ptr = value; }
        #endregion

        /// <summary>
        /// 组建的容器
        /// </summary>
        public Grid Parent_Control { get => parent_control; internal set => parent_control = value; }

        /// <summary>
        /// VSTO 参数
        /// </summary>
        public VstoParamsClass VstoParam { get => _vsto_param; internal set => _vsto_param = value; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SetWindow()
        {
            // Loads the XAML layout; the public properties stay at their defaults, a null frame
            // and grid and a zero handle, until the caller assigns them.
            InitializeComponent();
        }
    }
}
