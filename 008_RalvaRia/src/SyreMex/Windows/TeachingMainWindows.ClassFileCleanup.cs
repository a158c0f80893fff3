/*
 * Handles the question-selection button and removes old dated subfolders from the current class's
 * folder. The click handler logs an operation code, closes the interaction popup, and shows either
 * a form or a window, depending on a config flag. DeleteClassFileByDays reads each subfolder name
 * as a date through FormatDirectoryNameToDateTime. It deletes the subfolder with its contents when
 * that date is earlier than the configured number of days back.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Tool.CommonTools;
using RalvaRia.ObvoTor;
using RalvaRia.ObteRix;
using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace RalvaRia.SyreMex.Windows
{
	public partial class TeachingMainWindows : System.Windows.Window, System.IDisposable, System.Windows.Markup.IComponentConnector
	{
		private void m_SelectQuestionBtn_Click(object sender, RoutedEventArgs e)
		{
			// The logged code records whether the second main grid was visible at click time.
			string operCode = m_SecondMainGrid.Visibility == Visibility.Visible ? "op_select_question_visible" : "op_select_question_hidden";
			DataStatisticsController.m_DataStatisticsController.AddOperCode(operCode);
			popup_interaction.IsOpen = false;
			if (SystemConfigInfo.s_bUseForm)
			{
				// A form that exists and is not disposed is shown again rather than rebuilt.
				if (ManageWindows.m_staticmanagewindows.m_SelectQuestionForm == null || ManageWindows.m_staticmanagewindows.m_SelectQuestionForm.IsDisposed)
				{
					ManageWindows.m_staticmanagewindows.m_SelectQuestionForm = new SelectQuestionForm();
				}
				ManageWindows.m_staticmanagewindows.m_SelectQuestionForm.Show(ManageWindows.SetFormOwer(ManageWindows.m_staticmanagewindows.m_mainwindow));
				return;
			}
			// The window path resets its CEF content before showing.
			ManageWindows.m_staticmanagewindows.m_SelectQuestionWindow.ResetCEF();
			ManageWindows.m_staticmanagewindows.m_SelectQuestionWindow.Show();
		}

		private void DeleteClassFileByDays()
		{
			try
			{
				string personName = UserInfo.s_person_name;
				string className = SysInfoData.m_staticsysinfodata.m_currentclassname;
				string classPath = SysInfoData.m_staticsysinfodata.m_sysfilepath + personName + "path_separator" + className;
				if (Directory.Exists(classPath))
				{
					DirectoryInfo classDir = new DirectoryInfo(classPath);
					foreach (DirectoryInfo subDir in classDir.GetDirectories())
					{
						string dirName = subDir.Name;
						DateTime dirDate = FormatDirectoryNameToDateTime(dirName);
						// The limit is taken from the current time for each subfolder. With a
						// setting of 7, folders dated more than seven days ago are deleted.
						DateTime limitDate = DateTime.Now.AddDays(-SysInfoData.m_staticsysinfodata.m_DeleteClassFileSetting);
						if (DateTime.Compare(dirDate, limitDate) < 0)
						{
							subDir.Delete(true);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception ends the loop, so later subfolders are left alone until the next
				// call.
				InfoLog.write("delete_class_file_error" + ex.Message + "stack_separator" + ex.StackTrace, true);
			}
		}

		private DateTime FormatDirectoryNameToDateTime(string dirfilename)
		{
			// A name that fails to parse yields the current time. With a positive setting, that
			// folder is kept.
			DateTime result = DateTime.Now;
			// The marker in the name decides which of the two formats is used.
			if (dirfilename.IndexOf("date_marker") != -1)
			{
				try
				{
					result = DateTime.ParseExact(dirfilename, "date_format_marked", DateTimeFormatInfo.InvariantInfo);
				}
				catch (Exception)
				{
					InfoLog.write("parse_marked_dir_name_error" + dirfilename, true);
				}
			}
			else
			{
				try
				{
					result = DateTime.ParseExact(dirfilename, "date_format_plain", DateTimeFormatInfo.InvariantInfo);
				}
				catch (Exception)
				{
					InfoLog.write("parse_plain_dir_name_error" + dirfilename, true);
				}
			}
			return result;
		}
	}
}
