/*
 * A resource card that shows a name in m_stunamelab and a thumbnail in image, and keeps the
 * resource path and type that the list control reads when the card's buttons are clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.CalteLor
{
	/// <summary>
	/// DSPicItem.xaml 的交互逻辑
	/// </summary>
	public partial class DSPicItem : UserControl
	{
		private string resource_name;

		public string m_resource_path;

		string thumb_path;


		public Enumeration.SourceType m_resource_type;


		private ListViewItem m_parentItem;

		public ListViewItem ParentItem
		{
			get { return m_parentItem; }
			internal set { m_parentItem = value; }
		}


		 public DSPicItem()
		{
			this.InitializeComponent();

			// Fields start as empty strings rather than null until the list control assigns them.
			resource_name = string.Empty;
			m_resource_path = string.Empty;
			thumb_path = string.Empty;
		}

		private void Onclick_Preview(object sender, RoutedEventArgs e)
		{

		}

		public Color n_btn_color = Color.FromRgb(49, 168, 250);

		private void ItemBorderMouseLeftDown(object sender, MouseButtonEventArgs e)
		{
            
		}

		private void ItemBorderMouseEnter(object sender, MouseEventArgs e)
		{

		}




		private void ItemBorderMouseLeave(object sender, MouseEventArgs e)
		{

		}

		private void ButtonMouseEnter(object sender, MouseEventArgs e)
		{
		}

		private void ButtonMouseLeave(object sender, MouseEventArgs e)
		{

		}

		private void ReviewButtonClick(object sender, RoutedEventArgs e)
		{

        }

		public string Resource_name
		{
			get { return resource_name; }
			set
			{
				resource_name = value;
				m_stunamelab.Content = value;
			}
		}

		public string Thumb_path
		{
			get
			{
				return thumb_path;
			}
			set
			{
				thumb_path = value;
				// The string may be relative or absolute; Uri throws on one it cannot parse, after
				// thumb_path has already been updated.
				image.Source = new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
			}
		}


		private void InsertButtonClick(object sender, RoutedEventArgs e)
		{
			// Highlights the card border with n_btn_color, the same colour the list uses for
			// selection.
			item_border.BorderBrush = new SolidColorBrush(n_btn_color);
        }
	}
}
