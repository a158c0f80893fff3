/*
 * Defines a user control that turns a left mouse press on it into a bubbling MyButtonClick routed
 * event and swaps the image shown in cls1 as the pointer enters, leaves, presses and releases. The
 * constructor wires the press to OnMyButtonClick, which puts the sender and mouse arguments into
 * the event's old and new values. Any exception thrown while building an image is written to
 * InfoLog instead of propagating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;

namespace RalvaRia.PelleMex.DSPLMain
{
    /// <summary>
    /// DSButtonItem.xaml 的交互逻辑
    /// </summary>
    public partial class DSButtonItem : UserControl
    {
        /// <summary>
        /// Bubble routing lets a parent handle clicks from many items with one handler, and
        /// subscribers receive RoutedPropertyChangedEventArgs&lt;object&gt; rather than plain
        /// RoutedEventArgs.
        /// </summary>
        public static readonly RoutedEvent MyButtonClickEvent = EventManager.RegisterRoutedEvent("MyButtonClick",
            RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<object>), typeof (DSButtonItem));

        public DSButtonItem()
        {
            InitializeComponent();
            // OnMyButtonClick(object, object) fits RoutedEventHandler because RoutedEventArgs
            // converts to object, so on a press oldValue is the sender and newValue is the
            // MouseButtonEventArgs. Because this overload is not told to receive handled events, a
            // child that marks the press handled keeps MyButtonClick from firing.
            AddHandler(MouseLeftButtonDownEvent, new RoutedEventHandler(OnMyButtonClick));
        }

        private ControlType _controlType;

        /// <summary>
        /// Any code can read this, but only code in the same assembly can set it.
        /// </summary>
        public ControlType ControlType
        {
            get { return _controlType; }
            internal set { _controlType = value; }
        }

        private bool _closeBtnVisible;

        public bool CloseBtnVisible
        {
            get { return _closeBtnVisible; }
            internal set { _closeBtnVisible = value; }
        }

        /// <summary>
        /// Subscriptions made with += are stored by the routed event system rather than in a
        /// delegate field.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> MyButtonClick
        {
            add { AddHandler(MyButtonClickEvent, value); }
            remove { RemoveHandler(MyButtonClickEvent, value); }
        }
        /// <summary>
        /// Callers can also raise the event directly with their own values, and RaiseEvent then
        /// routes it upward from this control.
        /// </summary>
        public void OnMyButtonClick(object oldValue, object newValue)
        {
            RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, MyButtonClickEvent);
            RaiseEvent(args);
        }

        private void cls1_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void cls1_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (CloseBtnVisible==true)
            {
                return;
            }
            return;
        }

        private void ButtonMouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // If building the image throws, the assignment never runs and cls1 keeps its
                // previous image.
                cls1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/LessonAssetsCenter/close_btn.png"));
            }
            catch (Exception ex)
            {
                InfoLog.write("DSButtonItem界面ButtonMouseEnter函数异常信息："+ex.Message, true);
            }
           
        }

        private void ButtonMouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // ButtonMouseUp sets the same image, so both leaving and releasing put cls1 back
                // in one state.
                cls1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/LessonAssetsCenter/touming.png"));
            }
            catch (Exception ex)
            {
                InfoLog.write("DSButtonItem界面ButtonMouseLeave函数异常信息："+ex.Message, true);
            }

        }

        private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                cls1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/LessonAssetsCenter/touming.png"));
            }
            catch (Exception ex)
            {
                InfoLog.write("DSButtonItem界面ButtonMouseUp函数异常信息："+ex.Message, true);
            }

        }

        private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // dart.png stays visible until a release or a leave replaces it.
                cls1.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/LessonAssetsCenter/dart.png"));
            }
            catch (Exception ex)
            {
                InfoLog.write("DSButtonItem界面ButtonMouseLeftButtonDown函数异常信息："+ex.Message, true);
            }

        }
    }
}
