/*
 * A paged list of subject-tool resources: assigning Resourcelist computes the page count, and
 * AddResource fills lv_main with one page of DSPicItem cards. The first, previous, next, last and
 * go-to buttons move m_current_page_index, then call AddResource to rebuild the page. Each card's
 * insert and review buttons carry their DSPicItem in Tag, so the click handlers read the resource
 * path, type and name from it and route by type to AddResourceControl calls, a preview window or a
 * started process. Item borders share one selected border, cur_border, whose highlight hover does
 * not change. Exceptions in the handlers are written to InfoLog instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;

using System.Diagnostics;

using System.Windows.Media.Animation;

namespace RalvaRia.CalteLor
{
	/// <summary>
	/// DSListViewSubjectToolUserControl.xaml 的交互逻辑
	/// </summary>
	public partial class DSListViewSubjectToolUserControl : UserControl
	{
		/// <summary>
		/// Full resource list; each page is a slice of m_resource_num items from it.
		/// </summary>
		List<RalvaRia.ObteRix.StaticFunctionHelper.FileListObject> resourcelist;

		/// <summary>
		/// Page size used both for the page count and for the slice AddResource takes.
		/// </summary>
		public int m_resource_num = 10;

		public int m_total_page_num;


		/// <summary>
		/// One-based number of the page shown; the page buttons change it before calling
		/// AddResource.
		/// </summary>
		public int m_current_page_index = 1;

		/// <summary>
		/// Highlight colour for hovered and selected item borders.
		/// </summary>
		public Color n_btn_color = Color.FromRgb(49, 168, 250);

		/// <summary>
		/// Receives every insert and media-edit call made from this control.
		/// </summary>
		public RalvaRia.VSTOEditer.AddResourceControl add_control = new RalvaRia.VSTOEditer.AddResourceControl();

		public List<RalvaRia.ObteRix.StaticFunctionHelper.FileListObject> Resourcelist
		{
			get
			{
				return resourcelist;
			}
			set
			{
				try
				{
					resourcelist = value;
					// Rounds up, so 23 resources at 10 per page give 3 pages; a null list throws
					// here and the catch logs it, with resourcelist already replaced.
					m_total_page_num = (int)System.Math.Ceiling((decimal)resourcelist.Count / (decimal)m_resource_num);
					// Shows the current index, which this setter does not reset; the list view
					// itself is not refilled until AddResource runs.
					rCurrent.Text = m_current_page_index.ToString() + "/" + m_total_page_num.ToString();
				}
				catch (Exception e)
				{
					RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + e.Message, true);
				}
			}
		}

		PelleMexWindow m_showParent;

		public PelleMexWindow ShowParent
		{
			get { return m_showParent; }
			internal set { m_showParent = value; }
		}



		public DSListViewSubjectToolUserControl()
		{
			this.InitializeComponent();
		}


		private void Onclick_Preview(object sender, RoutedEventArgs e)
		{

		}

		private void ListViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Path is the application directory plus templates\vsto\subjecttool.dll; the
				// double-clicked item is not consulted.
				string ddd = PelleMexWindow.GetCurrentDirectory();
				ddd = ddd + "\\templates\\vsto\\subjecttool.dll";
				add_control.OpenEditSubjectToolAPI(ddd + "");
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}

		/// <summary>
		/// Downloads URL into filename and reports the outcome as the string "ok" or "fail" rather
		/// than throwing.
		/// </summary>
		public static string DownloadFile(string URL, string filename)
		{
			try
			{
				System.Net.HttpWebRequest Myrq = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(URL);
				using (System.Net.HttpWebResponse myrp = (System.Net.HttpWebResponse)Myrq.GetResponse())
				{
					long totalBytes = myrp.ContentLength;

					using (System.IO.Stream st = myrp.GetResponseStream())
					using (System.IO.Stream so = new System.IO.FileStream(filename, System.IO.FileMode.Create))
					{
						byte[] by = new byte[1024];
						// Copies in 1024-byte chunks until Read returns 0 at end of stream.
						int osize = st.Read(by, 0, (int)by.Length);
						while (osize > 0)
						{
							so.Write(by, 0, osize);
							osize = st.Read(by, 0, (int)by.Length);
						}
					}
				}
				return "ok";
			}
			catch (System.Exception e)
			{
				RalvaRia.ObteRix.InfoLog.write("Downlaodfile : !!!!!!!!!!!" + e.Message, true);
				// Deletes the partly written file so a failed download leaves no partial copy.
				if (System.IO.File.Exists(filename))
				{
					System.IO.File.Delete(filename);
				}
				return "fail";
			}
		}

		//向list中添加资源
		public void AddResource(int index)
		{
			try
			{
				//先清空listview
				while (lv_main.Items.Count > 0)
				{
					lv_main.Items.RemoveAt(0);
				}
				this.UpdateLayout();

				// Takes the slice for a one-based page: page 2 at 10 per page covers resources 10
				// to 19, and with 23 resources page 3 covers only 20 to 22 because the loop breaks
				// at Count.
				for (int start_index = (index - 1) * m_resource_num; start_index < index * m_resource_num; start_index++)
				{
					if (start_index >= resourcelist.Count)
					{
						break;
					}
					RalvaRia.ObteRix.StaticFunctionHelper.FileListObject fl = resourcelist[start_index];
					ListViewItem item = new ListViewItem();
					DSPicItem dd = new DSPicItem();
					// Handlers are attached to each new card; both buttons get the card in Tag so
					// InsertButtonClick and ReviewButtonClick can find its resource.
					dd.insert_btn.Click += new RoutedEventHandler(InsertButtonClick);
					dd.review_btn.Click += new RoutedEventHandler(ReviewButtonClick);
					dd.ParentItem = item;
					dd.insert_btn.Tag = dd;
					dd.review_btn.Tag = dd;
					dd.Resource_name = fl.ResourceName;
					dd.m_resource_path = fl.ResourcePath;
					dd.m_resource_type = fl.ResourceType;
					// Setting Thumb_path loads the thumbnail; a string Uri cannot parse throws,
					// and the catch below ends filling at that item.
					dd.Thumb_path = fl.ThumbPath;
					item.Content = dd;
					lv_main.Items.Add(item);
				}

				// Label shows the page passed in, for example "2/3".
				rCurrent.Text = index.ToString() + "/" + m_total_page_num.ToString();
				lv_main.UpdateLayout();
				this.UpdateLayout();
			}
			catch (Exception e)
			{
				RalvaRia.ObteRix.InfoLog.write("AddSubjectListResource error 1 :!!!!!!!!!!!" + e.Message, true);

			}
		}

		private void NextPageButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Stops at the last page; with zero pages the check 1 >= 0 also returns.
				if (m_current_page_index >= m_total_page_num)
				{
					return;
				}
				m_current_page_index++;
				AddResource(m_current_page_index);
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}

		private void LastPageButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				m_current_page_index = m_total_page_num;
				AddResource(m_current_page_index);
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}

		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			try
			{
				// Text that is not an integer throws and is only logged; numbers outside 1 to
				// m_total_page_num are ignored.
				int index = int.Parse(m_PageTB.Text);
				if (index < 1 || index > m_total_page_num)
				{
					return;
				}
				m_current_page_index = index;
				AddResource(m_current_page_index);
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
		}

		private void FirstPageButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				m_current_page_index = 1;
				AddResource(m_current_page_index);
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}

		private void PreviousPageButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Page 1 is the lower bound.
				if (m_current_page_index <= 1)
				{
					return;
				}
				m_current_page_index--;
				AddResource(m_current_page_index);
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}
		private void ButtonMouseLeave(object sender, MouseEventArgs e)
		{
		}

		private void ButtonMouseEnter(object sender, MouseEventArgs e)
		{
		}

		private void InsertButtonClick(object sender, RoutedEventArgs e)
		{
			try
			{
				Button bt = sender as Button;
				// Tag holds the DSPicItem assigned in AddResource.
				if (bt.Tag is RalvaRia.CalteLor.DSPicItem)
				{
					DSPicItem dd = bt.Tag as DSPicItem;
					// DWS and SWF go to InsertDwsOrSwfAPI, MP3 to InsertMedieAPI, and EXE, TEST
					// and WORD to AddinPngHyperLinkAPI; other types do nothing.
					if (dd.m_resource_type == Enumeration.SourceType.DWS || dd.m_resource_type == RalvaRia.Enumeration.SourceType.SWF)
					{
						add_control.InsertDwsOrSwfAPI(dd.m_resource_path, dd.m_resource_type,  dd.Resource_name);
					}
					else if (dd.m_resource_type == RalvaRia.Enumeration.SourceType.MP3)
					{
						add_control.InsertMedieAPI(dd.m_resource_path, dd.m_resource_type,  dd.Resource_name);
					}
					else if (dd.m_resource_type == RalvaRia.Enumeration.SourceType.EXE || dd.m_resource_type == RalvaRia.Enumeration.SourceType.TEST || dd.m_resource_type == RalvaRia.Enumeration.SourceType.WORD)
					{
						add_control.AddinPngHyperLinkAPI(dd.m_resource_path, dd.m_resource_type,  dd.Resource_name);
					}
				}
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
		}

		/// <summary>
		/// Depth-first search of the visual tree: each child is tested before its descendants, so
		/// the first match in that order is returned, or null when nothing matches.
		/// </summary>
		private ChildType FindVisualChild<ChildType>(DependencyObject obj) where ChildType : DependencyObject
		{
			try
			{

				// Search immediate children  
				for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
				{
					DependencyObject child = VisualTreeHelper.GetChild(obj, i);
					if (child != null && child is ChildType)
					{
						return (ChildType)child;
					}
					else
					{
						ChildType childOfChild = FindVisualChild<ChildType>(child);
						if (childOfChild != null)
							return childOfChild;
					}
				}
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!!!!!!!!!" + ee.Message, true);
			}
			return null;
		}


		/// <summary>
		/// Border last clicked in ItemBorderMouseLeftDown; it keeps the highlight, and the hover
		/// handlers leave it untouched.
		/// </summary>
		Border cur_border;

		private void ReviewButtonClick(object sender, RoutedEventArgs e)
		{
			try
			{

				Button bt = sender as Button;
				if (bt.Tag is DSPicItem)
				{
					DSPicItem dd = bt.Tag as DSPicItem;
					// DWS and SWF open a modal ShockWaveWindow owned by ShowParent, MP3 opens the
					// media editor, and EXE is started as a process; other types do nothing.
					if (dd.m_resource_type == Enumeration.SourceType.DWS || dd.m_resource_type == RalvaRia.Enumeration.SourceType.SWF)
					{

						ShockWaveWindow shock = new ShockWaveWindow();
						shock.resource_type = dd.m_resource_type;
						shock.resource_path = dd.m_resource_path;
						shock.resource_name = dd.Resource_name;
						shock.swftxtname.Text = dd.Resource_name;
						shock.Owner = this.ShowParent;
						// ShowDialog blocks this handler until the preview window closes.
						shock.ShowDialog();
					}
					else if (dd.m_resource_type == RalvaRia.Enumeration.SourceType.MP3)
					{
						add_control.OpenEditSubjectToolAPIForMedia(dd.m_resource_path, dd.m_resource_type, dd.Resource_name);
					}
					else if (dd.m_resource_type == RalvaRia.Enumeration.SourceType.EXE)
					{
						Process.Start(dd.m_resource_path);
					}
				}
			}
			catch (Exception ee)
			{
				RalvaRia.ObteRix.InfoLog.write("!!!ReviewButtonClick!!!!!!!!" + ee.Message, true);
			}
		}

		private void ItemBorderMouseEnter(object sender, MouseEventArgs e)
		{
			Border bd = sender as Border;
			// Skips the selected border so hovering does not change its colour.
			if (cur_border != bd)
			{
				bd.BorderBrush = new SolidColorBrush(n_btn_color);
			}
		}

		private void ItemBorderMouseLeave(object sender, MouseEventArgs e)
		{
			Border bd = sender as Border;
			if (cur_border != bd)
			{
				bd.BorderBrush = new SolidColorBrush(Colors.LightGray);
			}
		}


		private void ItemBorderMouseLeftDown(object sender, MouseButtonEventArgs e)
		{
			Border bd = sender as Border;
			// Resets the previous selection to light grey before moving the selection to bd, so
			// only the newest click keeps the selection highlight.
			if (cur_border != null)
			{
				cur_border.BorderBrush = new SolidColorBrush(Colors.LightGray);
			}
			cur_border = bd;
			bd.BorderBrush = new SolidColorBrush(n_btn_color);

		}

	}
}
