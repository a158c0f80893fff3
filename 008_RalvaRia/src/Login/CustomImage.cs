/*
 * Builds a 55-pixel-wide tile with a round photo, a name label beneath it, and a small icon in its
 * top-right corner that appears only while the mouse is over the tile. Clicking the tile raises
 * UserHandleOnePerson with "edit", and clicking the icon raises it with "delete"; both pass the
 * current photo path, name, LoginName and m_person_id. Callers set PhotoPath and PersonName after
 * construction to replace the default picture and fill the label.
 */
using System;
using System.Text;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Shapes;
using RalvaRia.ObteRix;
using System.Windows.Controls.Primitives;

namespace RalvaRia.Login
{
    public class CustomImage : Grid
    {
        private string photoPath ;
        private string personName;
        private ImageBrush img;
        private Rectangle rect;
        private Label name_label = null;
        public string LoginName = "";
        public string m_person_id = "";

        public CustomImage()
        {
            photoPath = "";
            personName = "";
            img = new ImageBrush();
            rect = new Rectangle();
            name_label = new Label();
            try
            {
                this.Width = 55;
                this.Height = 55+27;

                RowDefinition rd1 = new RowDefinition();
                // Star sizes 55 and 27 split the fixed 82-pixel height proportionally, giving rows
                // of exactly 55 and 27 pixels.
                rd1.Height = new GridLength(55, GridUnitType.Star);
                RowDefinition rd2 = new RowDefinition();
                rd2.Height = new GridLength(27, GridUnitType.Star);
                this.RowDefinitions.Add(rd1);
                this.RowDefinitions.Add(rd2);


                Ellipse ellipse = new Ellipse();
                img.ImageSource = new BitmapImage(new Uri(@"/RalvaRia;component/Resources/temp/default.dat"
                ,UriKind.RelativeOrAbsolute));

                ellipse.Fill = img;
                ellipse.Stretch = Stretch.Fill;
                // Using Width for both dimensions makes the ellipse a 55 by 55 circle, so the
                // photo is shown clipped to a round shape.
                ellipse.Width = this.Width;
                ellipse.Height = this.Width;
                ellipse.VerticalAlignment = VerticalAlignment.Top;
                ellipse.SetValue(Grid.RowProperty, 0);

                name_label.Height = 27;
                name_label.VerticalAlignment = VerticalAlignment.Top;
                name_label.HorizontalAlignment = HorizontalAlignment.Center;
                name_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 170, 170, 170));
                name_label.Padding = new Thickness(0, 5, 0, 0);
                name_label.Content = "\r\r";
                name_label.FontSize = 12;
                name_label.SetValue(Grid.RowProperty, 1);
                

                SolidColorBrush _brush = new SolidColorBrush();
                // Fully transparent but non-null, this background makes the whole Grid
                // hit-testable, so mouse enter, leave and click events fire over its empty areas
                // too.
                _brush.Color = Color.FromArgb(0x00, 0xff, 0xff, 0xff);

                this.Children.Add(ellipse);
                this.Children.Add(name_label);

                rect.Stretch = Stretch.Fill;
                rect.Width = 15;
                rect.Height = 15;

                ImageBrush deleteBrush = new ImageBrush();
                deleteBrush.ImageSource = new BitmapImage(new Uri(@"/RalvaRia;component/Resources/select/login/正在升级.png"
               , UriKind.RelativeOrAbsolute));
                rect.Fill = deleteBrush;

                rect.VerticalAlignment = VerticalAlignment.Top;
                rect.HorizontalAlignment = HorizontalAlignment.Right;
                // The icon starts hidden; CustomImage_MouseMove shows it on mouse enter and
                // CustomImage_MouseLeave hides it again.
                rect.Visibility = Visibility.Hidden;
                rect.MouseLeftButtonDown += Rect_MouseUp;

                this.MouseEnter += CustomImage_MouseMove;
                this.MouseLeave += CustomImage_MouseLeave;
                this.Children.Add(rect);
                this.Background = _brush;
                this.MouseLeftButtonDown += CustomImage_MouseLeftButtonUp; 
            }
            catch (Exception ex)
            {
                InfoLog.write("CustomImage: = " + ex.Message + " || 堆栈:" + ex.StackTrace, true);
            }
        }



        void CustomImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if(UserHandleOnePerson != null)
            {
                UserHandleOnePerson(this,"edit", photoPath, personName,LoginName, m_person_id);
            } 
        }

        private void Rect_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled keeps it from reaching the tile's own MouseLeftButtonDown
            // handler, so an icon click raises only "delete", not "edit" as well.
            e.Handled = true;
            if (UserHandleOnePerson != null)
            {
                UserHandleOnePerson(this, "delete", photoPath, personName, LoginName, m_person_id);
            }
        }

        void CustomImage_MouseLeave(object sender, MouseEventArgs e)
        {
            rect.Visibility = Visibility.Hidden;
            this.Cursor = Cursors.Arrow; 
        }

        void CustomImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (rect.Visibility == Visibility.Hidden)
                rect.Visibility = Visibility.Visible;
            this.Cursor = Cursors.Hand;
        }

        public string PhotoPath
        {
            set 
            {
                try
                {
                    photoPath = value;
                    // The old image is cleared first, so if the new path fails to load the tile
                    // shows no picture rather than the previous one; photoPath keeps the new value
                    // either way.
                    img.ImageSource = null;

                    // The path must be an absolute URI such as a full file path; a relative one
                    // throws and is logged.
                    img.ImageSource = new BitmapImage(new System.Uri(photoPath, System.UriKind.Absolute));
                }
                catch (Exception ex)
                {
                    InfoLog.write("数据库人员照片异常 = " + ex.Message + " || 堆栈:" + ex.StackTrace, true);
                }
            }
            get { return photoPath; }
        }

        public string PersonName 
        {
            set 
            {
                try
                {
                    personName = value;
                    // Length is measured in bytes of the default encoding, not in characters, so
                    // the label shows at most 8 bytes of the name.
                    byte[] ss = System.Text.Encoding.Default.GetBytes(personName);
                    if (ss.Length > 8)
                    {
                        byte[] ss2 = new byte[8];

                        for (int i = 0; i < 8; i++)
                        { 
                            ss2[i] = ss[i];
                        }
                        // Example: in an encoding with two bytes per character, a five-character
                        // name is 10 bytes; the first 8 bytes decode to four characters, shown
                        // with a trailing backquote and the full name in a tooltip.
                        string personName2 = System.Text.Encoding.Default.GetString(ss2);
                        // A cut through the middle of a multibyte character can decode to '?',
                        // which is dropped here; a real '?' at that position is dropped too.
                        if (personName2[personName2.Length - 1] == '?')
                        {
                            personName2 = personName2.Substring(0, personName2.Length - 1);
                        }
                        personName2 = personName2 + "`";
                        name_label.Content = personName2;
                        System.Windows.Controls.ToolTip tool = new System.Windows.Controls.ToolTip();
                        tool.Content = personName;
                        name_label.ToolTip = tool;
                    }
                    else
                    {
                        name_label.Content = personName;
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("名称转换异常 = " + ex.Message + " || 堆栈:" + ex.StackTrace, true);
                }                
            }
            get { return personName; }
        }

        /// <summary>
        /// For events raised by this class, type is "edit" or "delete", and sender is the tile
        /// itself.
        /// </summary>
        public delegate void HandleOnePerson(object sender,string type,string photePath ,string personName,string loginname,string personid );

        public event HandleOnePerson UserHandleOnePerson = null;
    }
}
