/*
 * Shows a small picker that starts or stops picture collection, either for everyone or for a
 * chosen set of students and groups. "Send to all" goes straight to StartCollectPic with no lists.
 * "Send to group" opens the shared GroupSendWindow and subscribes to its two events. Whichever
 * event fires first detaches both handlers, and then either starts collection with the selection
 * or shows this window again. The window is never really closed, only hidden, so the same instance
 * is reused.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.InteractionPictrue.CollectPicture
{
  /// <summary>
  /// CollectPicSelectWindow.xaml 的交互逻辑
  /// </summary>
  public partial class CollectPicSelectWindow : Window {
    public CollectPicSelectWindow() {
      InitializeComponent();
    }

    /// <summary>
		/// 窗体关闭事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e) {
      // Cancelling every close request keeps the instance alive; it only disappears through Hide,
      // as called by HideWindow, StartCollectPic or the group flow.
      e.Cancel = true;
    }

    /// <summary>
    /// 鼠标左键按下 拖动窗口
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMouseLeftButtonDown_Titlelab(object sender, MouseButtonEventArgs e) {
      try {
        // The drag runs only while the left button is still pressed and the window is not
        // maximized.
        if (e.ButtonState == MouseButtonState.Pressed && this.WindowState != WindowState.Maximized) {
          this.DragMove();
        }
      }
      catch (Exception ex) {
        InfoLog.write("OnMouseLeftButtonDown_Titlelab:" + ex.Message, true);
      }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClick_Closebtn(object sender, RoutedEventArgs e) {
      if (ManageWindows.m_staticmanagewindows.m_mainwindow != null) {
        // The main window's current-function marker is cleared only when a main window exists,
        // then this window is hidden.
        ManageWindows.m_staticmanagewindows.m_mainwindow.CurrntFun = "";
      }
      HideWindow();
    }

    /// <summary>
    /// 点击发送全体
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClick_AllSendBtn(object sender, RoutedEventArgs e) {
      StartCollectPic();
    }

    /// <summary>
    /// 点击发送小组
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnClick_GroupSendBtn(object sender, RoutedEventArgs e) {
      try {
        if (SysInfoData.m_staticsysinfodata.m_grouplist.Count == 1
          && SysInfoData.m_staticsysinfodata.m_grouplist[0].GroupID == "unknown") {
          // A group list holding exactly one entry with GroupID "unknown" counts as no students
          // online: a modal alert is shown and the group window is not opened.
          DsAlertWindow dd = new DsAlertWindow("提示", "暂无学生端在线", "确定");
          ManageWindows.m_staticmanagewindows.m_alertwindow = dd;
          dd.ShowDialog();
          return;
        }
        // Removing before adding leaves exactly one subscription even after repeated clicks.
        // Removing works with a fresh delegate because delegates compare equal by target and
        // method.
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler += new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);

        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler += new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SetData();
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.Show();
        // This window stays hidden while the group window is open and comes back only through the
        // close handler.
        this.Hide();
      }
      catch (Exception ex) {
        InfoLog.write("OnClick_GroupSendBtn:" + ex.Message, true);
      }
    }

    private void M_GroupSendWindow_SelectGroupWindowCloseHandler() {
      try {
        // Both handlers are detached, so later events from the shared group window do not reach
        // this window until the group button subscribes again.
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);

        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
        this.Show();
      }
      catch (Exception ex) {
        InfoLog.write("M_GroupSendWindow_SelectGroupWindowCloseHandler:" + ex.Message, true);
      }
    }

    /// <summary>
    /// 选择完学生后 开启截图
    /// </summary>
    /// <param name="stulist"></param>
    /// <param name="groupids"></param>
    private void M_GroupSendWindow_SelectGroupStudentHandler(List<StudentInfo> stulist, List<string> groupids) {
      try {
        // Detaching both handlers first means a later close of the group window will not show this
        // picker again after collection has started.
        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupStudentHandler -= new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupStudent(M_GroupSendWindow_SelectGroupStudentHandler);

        ManageWindows.m_staticmanagewindows.m_GroupSendWindow.SelectGroupWindowCloseHandler -= new RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend.GroupSendWindow.SelectGroupWindowClose(M_GroupSendWindow_SelectGroupWindowCloseHandler);
        StartCollectPic(stulist, groupids);
      }
      catch (Exception ex) {
        InfoLog.write("M_GroupSendWindow_SelectGroupStudentHandler:" + ex.Message, true);
      }

    }

    /// <summary>
    /// 开启截图
    /// </summary>
		private void StartCollectPic(List<StudentInfo> list = null, List<string> groupids = null) {
      try {
        // A state of 0 starts collection (argument 1) with the given lists and hides the picker.
        // Any other state stops collection (argument 0) with null lists and leaves the picker
        // visible.
        if (ManageWindows.m_staticmanagewindows.m_mainwindow.m_collectpicstate == 0) {
          ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(1, list, groupids);
          this.Hide();
        }
        else {
          ManageValnoLioEvent.m_staticmanagevalnolioevent.ClickCollectPic(0, null, null);
        }
      }
      catch (Exception ex) {
        InfoLog.write("StartCollectPic:" + ex.Message, true);
      }
    }

    //关闭窗口
    public void HideWindow() {
      try {
        // Invoke runs the hide synchronously on the window's UI thread, so callers on other
        // threads can use this method.
        Dispatcher.Invoke(() => {
          this.Hide();
        });
      }
      catch (Exception ex) {
        InfoLog.write("CollectPicSelectWindow_HideWindow:" + ex.Message, true);
      }
    }
  }
}
