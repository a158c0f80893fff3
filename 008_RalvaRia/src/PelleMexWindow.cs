/*
 * Drives a window that hosts PowerPoint presentations: its button clicks, image swaps on hover and
 * press, opening or switching presentations through the tab's PowerPoint application, and starting
 * a class from the current presentation. Most handlers wrap their work in try/catch and write
 * failures to InfoLog, so exceptions do not reach WPF. Starting a class (SureCurrentClick) reads
 * global class state from StaticVariableEnum, checks that the presentation has slides and shows a
 * class-selection dialog. It then starts a slide show and swaps this window for a teaching window.
 * Closing the window releases the two browsers on background threads and then calls Dispose.
 */
using RalvaRia.CalteLor;
using RalvaRia.PelleMex.DSPLMain;
using RalvaRia.PelleMex.DSPLPPT;
using RalvaRia.PelleMex.DSPLWindow;
using RalvaRia.SyreMex.Windows;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using MahApps.Metro.Controls;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia
{
	public partial class PelleMexWindow : System.Windows.Window, IDisposable
	{
		private void Homepage_grid_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Does nothing unless LoginCheck passes, then acts on the button's Tag string. "begin"
		/// toggles the class-begin popup and "upload" opens a modal upload window owned by this
		/// one; any other tag does nothing.
		/// </summary>
		private void Item_btn_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				if (!LoginCheck())
				{
					return;
				}
				System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
				if (button.Tag.Equals("begin"))
				{
					popup_classbegin.IsOpen = !popup_classbegin.IsOpen;
				}
				else if (button.Tag.Equals("upload"))
				{
					try
					{
						PPTUploadWindow pPTUploadWindow = new PPTUploadWindow();
						pPTUploadWindow.Owner = this;
						// Subscribes before ShowDialog because ShowDialog blocks, and upload
						// success can be reported while the dialog is still open.
						pPTUploadWindow.NotifyUploadSucEvent += Puw_NotifyUploadSucEvent;
						pPTUploadWindow.ShowDialog();
						// Runs after the dialog closes whatever its result, because the ShowDialog
						// return value is not checked. It is skipped only if one of the steps
						// above throws.
						bEdit = true;
					}
					catch (Exception ex)
					{
						RalvaRia.ObteRix.InfoLog.write("Btn_upload_Click_Error:" + ex.Message, true);
					}
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("Item_btn_Click_Error:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Called by the upload window on success. It asks the owner window's browser to run the
		/// menu script, but only while the owner's native window is visible.
		/// </summary>
		private void Puw_NotifyUploadSucEvent()
		{
			try
			{
				if (RalvaRia.WindowsAPI.Win32APIS.IsWindowVisible(OwnerWindow.Handle) && OwnerWindow != null)
				{
					OwnerWindow.broswer.ExecuteJavascript("menu_new_show('0')");
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("Puw_NotifyUploadSucEvent_Error:" + ex.Message + "堆栈信息:" + ex.StackTrace, true);
			}
		}

		private void Btn_Addin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Nothing in this class closes the popup, because the matching leave handlers below
			// are empty.
			popup_addin.IsOpen = true;
		}

		private void Btn_Addin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void Popup_addin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Reacts only when the double-click target is a Border whose Tag is "addBtn". In that case
		/// it re-enables addbtn_temp if one is set.
		/// </summary>
		private void LCon_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
				if (e.Device.Target is System.Windows.Controls.Border)
				{
					System.Windows.Controls.Border border = e.Device.Target as System.Windows.Controls.Border;
					if (border.Tag != null && border.Tag.Equals("addBtn"))
					{
						if (addbtn_temp != null)
						{
							addbtn_temp.IsEnabled = true;
						}
						string.Concat(GetCurrentDirectory(), "\\datas\\SaveConfig\\PLW");
					}
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("LCon_MouseDoubleClick_Error:" + ex.Message, true);
			}
		}

		private void Window_Closed(object sender, System.EventArgs e)
		{
			try
			{
				RalvaRia.ObteRix.InfoLog.write("关闭事件 StartClear", true);
				// Each browser is released on its own new thread so the UI thread does not wait.
				// The threads are not joined, so Dispose below can run while a release is still in
				// progress.
				if (lession_broswer != null)
				{
					Thread thread = new Thread(ReleaseLessionBroswer);
					thread.Start();
				}
				if (Res_broswer != null)
				{
					Thread thread2 = new Thread(ReleaseResBroswer);
					thread2.Start();
				}
				Dispose();
				RalvaRia.ObteRix.InfoLog.write("lession_broswerdispose", true);
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("关闭lession出错" + ex.Message, true);
			}
			// This line is outside the try, so "ending" is logged even when cleanup throws.
			RalvaRia.ObteRix.InfoLog.write("ending", true);
		}

		/// <summary>
		/// Swaps a button image to its hover variant according to the Tag. "null" here is the
		/// literal string, not a null reference. A Tag that is actually null makes Equals throw,
		/// and the error is logged.
		/// </summary>
		private void ButtonMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
				if (button.Tag.Equals("preview_toppage"))
				{
					app_cls8.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls8_hover.png"));
				}
				else if (button.Tag.Equals("preview_end"))
				{
					// "preview_end" has two image sets chosen by the window state field; for
					// Minimized neither branch runs and the image stays as it was.
					if (state == System.Windows.WindowState.Normal)
					{
						app_cls9.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls9_hover.png"));
					}
					else if (state == System.Windows.WindowState.Maximized)
					{
						app_cls9.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls9small_hover.png"));
					}
				}
				else if (button.Tag.Equals("preview_small"))
				{
					app_cls10.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls10_hover.png"));
				}
				else if (!button.Tag.Equals("addin"))
				{
					if (button.Tag.Equals("null"))
					{
						app_cls4.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls4_hover.png"));
					}
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("NewButton_MouseEnter_Error:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Mirror of ButtonMouseEnter: it puts back the normal images for the same tags and the
		/// same state split.
		/// </summary>
		private void ButtonMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			try
			{
				System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
				if (button.Tag.Equals("preview_toppage"))
				{
					app_cls8.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls8.png"));
				}
				else if (button.Tag.Equals("preview_end"))
				{
					if (state == System.Windows.WindowState.Normal)
					{
						app_cls9.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls9.png"));
					}
					else if (state == System.Windows.WindowState.Maximized)
					{
						app_cls9.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls9small.png"));
					}
				}
				else if (button.Tag.Equals("preview_small"))
				{
					app_cls10.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls10.png"));
				}
				else if (!button.Tag.Equals("addin"))
				{
					if (button.Tag.Equals("null"))
					{
						app_cls4.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls4.png"));
					}
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("NewButton_MouseLeave_Error:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Sets the same normal images as ButtonMouseLeave, so the hover or pressed look ends when
		/// the mouse button is released.
		/// </summary>
		private void ButtonMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
				System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
				if (button.Tag.Equals("preview_toppage"))
				{
					app_cls8.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls8.png"));
				}
				else if (button.Tag.Equals("preview_end"))
				{
					if (state == System.Windows.WindowState.Normal)
					{
						app_cls9.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls9.png"));
					}
					else if (state == System.Windows.WindowState.Maximized)
					{
						app_cls9.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls9small.png"));
					}
				}
				else if (button.Tag.Equals("preview_small"))
				{
					app_cls10.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls10.png"));
				}
				else if (!button.Tag.Equals("addin"))
				{
					if (button.Tag.Equals("null"))
					{
						app_cls4.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/images/newppt/cls4.png"));
					}
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("NewButton_MouseUp_Error:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Unlike the hover handlers, the sender here is an Image, which gets its own Source
		/// replaced, and the URIs are relative. It also handles the "addin" and "begin" tags, which
		/// the hover handlers ignore.
		/// </summary>
		private void ButtonMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
				System.Windows.Controls.Image image = sender as System.Windows.Controls.Image;
				if (image.Tag.Equals("preview_toppage"))
				{
					image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/newppt/cls8_selected.png", System.UriKind.Relative));
				}
				else if (image.Tag.Equals("preview_end"))
				{
					if (state == System.Windows.WindowState.Normal)
					{
						image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/newppt/cls9_selected.png", System.UriKind.Relative));
					}
					else if (state == System.Windows.WindowState.Maximized)
					{
						image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/newppt/cls9small_selected.png", System.UriKind.Relative));
					}
				}
				else if (image.Tag.Equals("preview_small"))
				{
					image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/newppt/cls10_selected.png", System.UriKind.Relative));
				}
				else if (image.Tag.Equals("addin"))
				{
					image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/PreNew/addin_selected.png", System.UriKind.Relative));
				}
				else if (image.Tag.Equals("null"))
				{
					image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/newppt/cls4_selected.png", System.UriKind.Relative));
				}
				else if (image.Tag.Equals("begin"))
				{
					image.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/images/PreNew/classbegin_nor.png", System.UriKind.Relative));
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("Puw_NotifyUploadSucEvent_Error:" + ex.Message, true);
			}
		}

		private void Onclick_Preview(object sender, System.Windows.RoutedEventArgs e)
		{
		}

		private void Popup_classbegin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		private void Btn_classbegin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Only suppresses finalization and sets IsDisposed. Window_Closed calls it after starting
		/// the browser release threads.
		/// </summary>
		public void Dispose()
		{
			System.GC.SuppressFinalize(this);
			IsDisposed = true;
		}

		/// <summary>
		/// Switches to another presentation file. If a slide show is running on the current
		/// control, it exits that show first. It then shows the window, resets the start index to
		/// 1, raises the show flag, records open type 1 and opens the file.
		/// </summary>
		public void ChangePPT(string path)
		{
			try
			{
				if (tab.cur_control != null)
				{
					PPTUserControl pPTUserControl = tab.cur_control as PPTUserControl;
					if (RalvaRia.ObvoTor.StaticVariableEnum.pptStartOREnd == StaticVariableEnum.PPTStartOrEnd.START)
					{
						pPTUserControl.Pres.SlideShowWindow.View.Exit();
					}
				}
				base.Visibility = System.Windows.Visibility.Visible;
				tab._startindex_currentppt = 1;
				tab.show_flag_currentppt = true;
				RalvaRia.ObvoTor.StaticVariableEnum.s_opentype = new OpenType
				{
					Type = 1
				};
				// The Open arguments are ReadOnly false, Untitled false and WithWindow true, so
				// the file opens editable, under its own name and in a visible document window.
				tab.pptApp.Presentations.Open(path, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("ChangePPT_Error_1:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Same sequence as ChangePPT, except that it does not exit a running show and does not set
		/// s_opentype, so s_opentype keeps its previous value.
		/// </summary>
		public void OpenPPT(string path)
		{
			try
			{
				base.Visibility = System.Windows.Visibility.Visible;
				tab._startindex_currentppt = 1;
				tab.show_flag_currentppt = true;
				tab.pptApp.Presentations.Open(path, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("OpenPPT_Error_2:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Ends a running slide show and resets the tab's start index and show flag, but opens no
		/// file.
		/// </summary>
		public void ChangePPTFROMLocal()
		{
			try
			{
				if (tab.cur_control != null)
				{
					PPTUserControl pPTUserControl = tab.cur_control as PPTUserControl;
					if (RalvaRia.ObvoTor.StaticVariableEnum.pptStartOREnd == StaticVariableEnum.PPTStartOrEnd.START)
					{
						// deleteSlideShowEnd is called with false before the Exit and with true
						// after it, bracketing the exit.
						tab.deleteSlideShowEnd(false);
						pPTUserControl.Pres.SlideShowWindow.View.Exit();
						tab.deleteSlideShowEnd(true);
					}
				}
				base.Visibility = System.Windows.Visibility.Visible;
				tab._startindex_currentppt = 1;
				tab.show_flag_currentppt = true;
				// The window is made visible and then hidden again, so it always ends this method
				// hidden.
				base.Visibility = System.Windows.Visibility.Hidden;
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("ChangePPT_Error_1:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Starts a class from the current presentation. Steps, in order: refuse if a class is
		/// running, refuse an empty presentation, show the class-selection dialog, start the slide
		/// show, then swap this window for the teaching window.
		/// </summary>
		public void SureCurrentClick(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				// Any class type other than ClassEND means a class is already running, so a
				// message is shown and nothing starts.
				if (RalvaRia.ObvoTor.StaticVariableEnum.ctClassType != RalvaRia.Enumeration.ClassType.ClassEND)
				{
					StaticFunctionHelper.MyMessageBox("当前已有课堂正在进行,请先结束当前课堂", this);
					return;
				}
				if (tab != null)
				{
					tab.RecordSaved();
				}
				PPTUserControl pPTUserControl = tab.cur_control as PPTUserControl;
				if (tab != null)
				{
					tab.RecoverSaved();
				}
				try
				{
					// An empty presentation stops the class from starting. If reading Slides.Count
					// throws, e.g. the current tab holds no presentation, the same alert is shown
					// and no class is started.
					if (pPTUserControl.Pres.Slides.Count == 0)
					{
						DsAlertWindow dsAlertWindow = new DsAlertWindow("提示", "当前课件没有可以显示的幻灯片", "确闻");
						dsAlertWindow.ShowDialog();
						return;
					}
				}
				catch (Exception ex)
				{
					RalvaRia.ObteRix.InfoLog.write("SlidesCount_Error:" + ex.Message, true);
					new DsAlertWindow("提示", "当前课件没有可以显示的幻灯片", "确闻").ShowDialog();
					return;
				}
				// The teaching window is created before the guard below, so a new instance is
				// built even when the method returns early there.
				teach_mainwindow = new RalvaRia.SyreMex.Windows.TeachingMainWindows();
				// This flag is true while a selection dialog is open. A second click that arrives
				// through the dialog's nested message loop therefore returns here instead of
				// opening another dialog.
				if (RalvaRia.ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow)
				{
					return;
				}
				RalvaRia.SyreMex.Windows.SelectClassWindow selectClassWindow = new RalvaRia.SyreMex.Windows.SelectClassWindow();
				RalvaRia.ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = true;
				selectClassWindow.ShowDialog();
				RalvaRia.ObvoTor.SystemConfigInfo.m_bShowSelectClassWindow = false;
				// If the dialog is not confirmed, pending upload data in jsUploadModel is cleared
				// and no class starts.
				if (!selectClassWindow.Sure)
				{
					selectClassWindow.Close();
					if (RalvaRia.ObvoTor.StaticVariableEnum.jsUploadModel != null)
					{
						RalvaRia.ObvoTor.StaticVariableEnum.jsUploadModel.ClearALL();
					}
					return;
				}
				// Saved state is recorded again before the show starts. The show-start failure
				// paths and the normal path below all call RecoverSaved.
				if (tab != null)
				{
					tab.RecordSaved();
				}
				teach_mainwindow.SetMainWindow();
				System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
				_ = OwnerWindow;
				try
				{
					// "cur_toppage" starts the show at slide 1. "cur_end" starts it at the slide
					// selected in PowerPoint's active window. Any other tag skips starting a show
					// but still opens the teaching window below.
					if (button.Tag.Equals("cur_toppage"))
					{
						try
						{
							ShowCurrentPPT(1, pPTUserControl.Pres.Slides.Count, pPTUserControl.Pres);
							try
							{
								// The arrow pointer is set after the show has started, so a
								// failure here is only logged and the class still starts.
								pPTUserControl.Pres.SlideShowWindow.View.PointerType = Microsoft.Office.Interop.PowerPoint.PpSlideShowPointerType.ppSlideShowPointerArrow;
							}
							catch (Exception ex)
							{
								RalvaRia.ObteRix.InfoLog.write("指针异常" + ex.Message, true);
							}
						}
						catch (Exception ex)
						{
							RalvaRia.ObteRix.InfoLog.write("Openslideshow_Error1:" + ex.Message, true);
							DsAlertWindow dsAlertWindow = new DsAlertWindow("提示", "当前课件没有可以显示的幻灯片", "确闻");
							dsAlertWindow.ShowDialog();
							if (tab != null)
							{
								tab.RecoverSaved();
							}
							return;
						}
					}
					else if (button.Tag.Equals("cur_end"))
					{
						try
						{
							int currentIndex = 1;
							try
							{
								// If the user has slide 5 selected, currentIndex becomes 5 and the
								// show runs from slide 5 to Slides.Count. If reading the selection
								// throws, it stays at 1.
								currentIndex = tab.pptApp.ActiveWindow.Selection.SlideRange.SlideNumber;
							}
							catch (Exception ex)
							{
								RalvaRia.ObteRix.InfoLog.write("GetCurrentPage_error" + ex.Message, true);
							}
							ShowCurrentPPT(currentIndex, pPTUserControl.Pres.Slides.Count, pPTUserControl.Pres);
							try
							{
								pPTUserControl.Pres.SlideShowWindow.View.PointerType = Microsoft.Office.Interop.PowerPoint.PpSlideShowPointerType.ppSlideShowPointerArrow;
							}
							catch (Exception ex)
							{
								RalvaRia.ObteRix.InfoLog.write("指针异常" + ex.Message, true);
							}
						}
						catch (Exception ex)
						{
							RalvaRia.ObteRix.InfoLog.write("Openslideshow_Error1:" + ex.Message, true);
							DsAlertWindow dsAlertWindow = new DsAlertWindow("提示", "当前课件没有可以显示的幻灯片", "确闻");
							dsAlertWindow.ShowDialog();
							if (tab != null)
							{
								tab.RecoverSaved();
							}
							return;
						}
					}
					if (tab != null)
					{
						tab.RecoverSaved();
					}
					SetPPTVisibleState();
					// Records that the app is now in the combined prepare-and-teach mode.
					RalvaRia.ObvoTor.StaticVariableEnum.s_appwindowtype_enum = RalvaRia.Enumeration.AppWindowType.PREPARE_AND_SCHOOLTEACHING;
					teach_mainwindow.Show();
					base.Visibility = System.Windows.Visibility.Hidden;
					// Marking the class type as PLWClassType makes the check at the top refuse
					// another start until the type returns to ClassEND.
					RalvaRia.ObvoTor.StaticVariableEnum.ctClassType = RalvaRia.Enumeration.ClassType.PLWClassType;
				}
				catch (Exception ex)
				{
					RalvaRia.ObteRix.InfoLog.write("SureCurrentClick_Error:" + ex.Message, true);
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("SureCurrentClick_Error_1:" + ex.Message, true);
			}
		}

		/// <summary>
		/// Advances one slide only while a show is running and PowerPoint has at least one open
		/// presentation. If cur_control is not a PPTUserControl, the cast yields null, and the
		/// resulting exception is logged.
		/// </summary>
		public void NextSlide()
		{
			try
			{
				if (RalvaRia.ObvoTor.StaticVariableEnum.pptStartOREnd == StaticVariableEnum.PPTStartOrEnd.START && tab.pptApp != null && tab.pptApp.Presentations.Count > 0)
				{
					(tab.cur_control as PPTUserControl).Pres.SlideShowWindow.View.Next();
				}
			}
			catch (Exception ex)
			{
				RalvaRia.ObteRix.InfoLog.write("Button_Click_Error_5:" + ex.Message, true);
			}
		}
	}
}
