/*
 * Displays one selectable person tile with a name, an optional photo, an optional crown marker and
 * a background image that shows whether it is selected. Each visual property first stores its
 * value in a backing field, then updates the matching XAML element through Dispatcher.Invoke, so a
 * caller on another thread blocks until the UI thread has applied it. Exceptions, including those
 * raised inside the dispatched delegate, are caught and logged through InfoLog instead of reaching
 * the caller. Clicking the tile flips IsSelected, and Loginname and Personid are plain stored
 * values with no visual effect.
 */
using System;
using System.Windows.Controls;
using RalvaRia.ObteRix;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RalvaRia.SyreMex.Windows.UserControls
{
	/// <summary>
	/// RandomSelectPersonItem.xaml 的交互逻辑
	/// </summary>
	public partial class RandomSelectPersonItem : UserControl
	{
		/// <summary>
		/// The backing fields start at these defaults, but the XAML elements change only when a
		/// setter runs, so until then the tile shows whatever the markup defines.
		/// </summary>
		private string loginname = "";
		private string personname = "";
		private bool isSelected = false;
		private string personid = "";
		private string userPhoto = "";
		private bool isShowCrown = false;
		private bool isShowPhoto = true;
		public string Loginname
		{
			get { return loginname; }
			set {
				loginname = value; 
			}
		}
		public string Personname
		{
			get { return personname; }
			// Names longer than ten characters get font size 18 and all others get 23, so an
			// 11-character name gives 18 and a 10-character name gives 23. A null value is stored
			// in the field before the length check throws, and that exception is caught below and
			// logged.
			set {
			    try
			    {
			        personname = value;
			        this.Dispatcher.Invoke((Action)delegate
			        {
                        txt_PersonName.Text = value;
                        if( value.Length > 10 )
                        {
                            txt_PersonName.FontSize = 18;
                        }
                        else 
                        {
                            txt_PersonName.FontSize = 23;
                        }
			        });
			    }
			    catch(Exception ex )
			    {
			        InfoLog.write("Personname -> " + ex.Message + "\r\n" + ex.StackTrace, true);
			    }
			}
		}
		public bool IsSelected
		{
			get { return isSelected; }
			// Setting true loads the selected background from the application's packaged images
			// and false loads the unselected one, and every set builds a new BitmapImage even when
			// the value is unchanged.
			set {
			    try
			    {
			        isSelected = value;
			        this.Dispatcher.Invoke((Action)delegate
			        {
                        if (value == true)
                        {
                            img_SelectBG.Source = new BitmapImage(new Uri("pack://application:,,,/images/SyreMex/SyreMex_RandomSelectStuList_Img_SelectedBG.png", UriKind.Absolute));
                        }
                        else
                        {
                            img_SelectBG.Source = new BitmapImage(new Uri("pack://application:,,,/images/SyreMex/SyreMex_RandomSelectStuList_Img_NotSelectBG.png", UriKind.Absolute));
                        }
			        });
			    }
			    catch(Exception ex )
			    {
			        InfoLog.write("IsSelected -> " + ex.Message + "\r\n" + ex.StackTrace, true);
			    }
			}
		}
		public string Personid
		{
			get { return personid; }
			set { personid = value; }
		}
		public string UserPhoto
		{
			get { return userPhoto; }
			// The field keeps the path exactly as given, and the conversion to an image source
			// happens only on the UI thread.
			set {
			    try
			    {
			        userPhoto = value;
			        this.Dispatcher.Invoke((Action)delegate
			        {
                        Img_Photo.ImageSource = StaticFunctionHelper.GetBitmapImageFromPath(value);
			        });
			    }
			    catch(Exception ex )
			    {
			        InfoLog.write("UserPhoto -> " + ex.Message + "\r\n" + ex.StackTrace, true);
			    }
			}
		}
		public bool IsShowCrown
		{
			get { return isShowCrown; }
			set {
			    try
			    {
			        isShowCrown = value;
			        this.Dispatcher.Invoke((Action)delegate
			        {
                        if (value == true)
                        {
                            m_Crown.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_Crown.Visibility = Visibility.Collapsed;
                        }
			        });
			    }
			    catch(Exception ex )
			    {
			        InfoLog.write("IsShowCrown -> " + ex.Message + "\r\n" + ex.StackTrace, true);
			    }
			}
		}
		public bool IsShowPhoto
		{
			get { return isShowPhoto; }
			set {
			    try
			    {
			        isShowPhoto = value;
			        this.Dispatcher.Invoke((Action)delegate
			        {
                        // With the photo shown, the crown is centred and shifted 45 units left.
                        // With the photo collapsed, the crown moves to the left edge, 20 in and 30
                        // down, so the crown's placement depends on this setter having run.
                        if (value == true)
                        {
                            img_PhotoContainer.Visibility = System.Windows.Visibility.Visible;
                            m_Crown.HorizontalAlignment = HorizontalAlignment.Center;
                            m_Crown.Margin = new System.Windows.Thickness(-45, 0, 0, 0);
                        }
                        else
                        {
                            img_PhotoContainer.Visibility = System.Windows.Visibility.Collapsed;
                            m_Crown.HorizontalAlignment = HorizontalAlignment.Left;
                            m_Crown.Margin = new System.Windows.Thickness(20, 30, 0, 0);
                        }
			        });
			    }
			    catch(Exception ex )
			    {
			        InfoLog.write("IsShowPhoto -> " + ex.Message + "\r\n" + ex.StackTrace, true);
			    }
			}
		}

		public RandomSelectPersonItem()
		{
			InitializeComponent();
		}

        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggling through the property rather than the field makes the background image
            // follow the new state.
            this.IsSelected = !this.IsSelected;
        }
	}
}
