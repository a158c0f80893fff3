/*
 * Shows one group as a WPF panel: a name label above a wrap panel that holds student picture items
 * and, optionally, plain text blocks. SetGroupInfo stores the group and shows its name, while
 * SetWidth, AddPic, AddTxt and GetItemNum move their work onto the UI thread through the
 * Dispatcher. SetAllSelect, GetIsAllSelect and GetAllItems read the children on the calling thread
 * instead. Every method catches its own exceptions and logs them rather than throwing.
 */
using RalvaRia.SyreMex.Data;
using RalvaRia.SyreMex.Windows.UserControls;
using RalvaRia.ObteRix;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.GroupSend
{
	/// <summary>
	/// GroupPanelUserControl.xaml 的交互逻辑
	/// </summary>
	public partial class GroupPanelUserControl : UserControl
	{
		/// <summary>
		/// The group is kept after SetGroupInfo, and Refresh reads its name from here.
		/// </summary>
		public GroupInfo m_GroupInfo;
		public GroupPanelUserControl()
		{
			InitializeComponent();
		}
		public void SetWidth(Double w)
        {
			Dispatcher.Invoke(() =>
			{
				try
				{
					// The outer control and the inner wrap panel get the same width, so items wrap
					// at the panel's visible edge.
					this.Width = Wrap_StuItem.Width = w;
				}
				catch (Exception ex)
				{
					InfoLog.write("GroupPanelUserControl->SetWidth InvokeException:" + ex.Message + "-" + ex.StackTrace, true);
				}
			});
		}

		public void SetGroupInfo(GroupInfo groupin)
        {
			m_GroupInfo = groupin;
			// Invoke waits for Refresh to finish, so the name label is updated when SetGroupInfo
			// returns.
			Dispatcher.Invoke(Refresh);
		}
		public void AddPic(StuPictrueItem SPI)
        {
			Dispatcher.Invoke(() =>
			{
				try
				{
					Wrap_StuItem.Children.Add(SPI);
				}
				catch (Exception ex)
				{
					InfoLog.write("GroupPanelUserControl->AddPic InvokeException:" + ex.Message + "-" + ex.StackTrace, true);
				}
			});
		}
		/// <summary>
		/// 设置全选/全不选学生
		/// </summary>
		/// <param name="sel"></param>
		public int SetAllSelect(Boolean sel)
        {
			// If the loop throws partway, the catch still returns the count of items set so far.
			int setNum = 0;
			try
            {
                // Only StuPictrueItem children are set; text blocks added by AddTxt are skipped.
                foreach (var child in Wrap_StuItem.Children)
                {
					StuPictrueItem item = child as StuPictrueItem;
					if (item == null)
						continue;
					item.CheckItem.IsChecked = sel;
					setNum++;
                }
			}
            catch (Exception ex)
            {
				InfoLog.write("GroupPanelUserControl->SetAllSelect Exception:" + ex.Message + "-" + ex.StackTrace, true);
			}
			// Count includes only the picture items that were set.
			return setNum;
		}
		/// <summary>
		/// 获取当前是否全选状态
		/// </summary>
		/// <returns></returns>
		public Boolean GetIsAllSelect()
        {
			// Starting at true makes a panel with no picture items report that all are selected.
			Boolean b = true;
			try
			{
				// Like SetAllSelect, only StuPictrueItem children are checked.
				foreach (StuPictrueItem child in Wrap_StuItem.Children.OfType<StuPictrueItem>())
				{
					Boolean? r = child.CheckItem.IsChecked;
					// IsChecked is nullable, and only an explicit false stops the loop; a null
					// (indeterminate) box counts as selected. For example, states {true, null,
					// true} give true, and {true, false} gives false.
					if (r == false)
                    {
						b = false;
						break;
                    }
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("GroupPanelUserControl->GetIsAllSelect Exception:" + ex.Message + "-" + ex.StackTrace, true);
			}
			return b;
		}
		public int GetItemNum()
        {
			int itemCount=0;
			// Invoke blocks until the count is read on the UI thread, so itemCount is set before it is
			// returned.
			Dispatcher.Invoke(() =>
			{
				itemCount = Wrap_StuItem.Children.OfType<StuPictrueItem>().Count();
			});
			return itemCount;
		}
		public System.Collections.Generic.List<StuPictrueItem> GetAllItems()
        {
			System.Collections.Generic.List<StuPictrueItem> list = new System.Collections.Generic.List<StuPictrueItem>();
			try
			{
				// Like SetAllSelect, text blocks added by AddTxt are skipped.
				foreach (StuPictrueItem child in Wrap_StuItem.Children.OfType<StuPictrueItem>())
				{
					list.Add(child);
				}
			}
			catch (Exception ex)
			{
				InfoLog.write("GroupPanelUserControl->GetAllItems Exception:" + ex.Message + "-" + ex.StackTrace, true);
			}
			return list;
		}
		public void AddTxt(String str)
        {
			// BeginInvoke queues the add without waiting; GetItemNum counts no text blocks.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				try
				{
					TextBlock t = new TextBlock();
					// Each text block has a fixed 120 by 30 size, so longer text wraps and is then
					// cut off with an ellipsis.
					t.Width = 120;t.Height = 30;
					t.FontSize = 16;
					t.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
					t.Margin = new System.Windows.Thickness(0, 5, 10, 0);
					t.Text = str;
					t.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
					t.TextWrapping = System.Windows.TextWrapping.Wrap;
					Wrap_StuItem.Children.Add(t);
				}
				catch (Exception ex)
				{
					InfoLog.write("GroupPanelUserControl->AddTxt InvokeException:" + ex.Message + "-" + ex.StackTrace, true);
				}
			}));
		}
		private void Refresh()
		{
			try
			{
				// If no group has been set, the null reference is caught and logged, and the label
				// stays unchanged.
				Text_GroupName.Text = m_GroupInfo.GroupName;
			}
			catch (Exception ex)
			{
				InfoLog.write("GroupPanelUserControl->InitData Exception:" + ex.Message + "-" + ex.StackTrace, true);
			}
		}
	}
}
