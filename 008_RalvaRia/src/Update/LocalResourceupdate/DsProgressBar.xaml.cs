/*
 * Draws a progress bar from two named elements: back is the track and fore is the fill, and
 * wrapper properties drive their size and colours. Value is a percentage that sets the fill width
 * relative to Width1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalvaRia.Update.LocalResourceupdate
{
    /// <summary>
    /// DsProgressBar.xaml 的交互逻辑
    /// </summary>
    public partial class DsProgressBar : UserControl
    {
        public DsProgressBar()
        {
            // Fields are set directly, so the control's own Width and Height stay unset until
            // Width1 or Height1 is assigned.
            width1 = 200;
            height1 = 10;
            InitializeComponent();
        }

        private int width1;
        public int Width1
        {
            get { return width1; }
            set
            {
                width1 = value;
                this.Width = width1;
                // fore is not rescaled here; its width only follows a new Width1 on the next Value
                // assignment.
                back.Width = width1;
            }
        }

        private int height1;
        public int Height1
        {
            get { return height1; }
            set
            {
                height1 = value;
                this.Height = height1;
                back.Height = height1;
                fore.Height = height1;
            }
        }

        private string forebackground;
        public string Forebackground
        {
            get { return forebackground; }
            set
            {
                forebackground = value;
                // The colour setters run their brush update through the Dispatcher, while the size
                // and Value setters change the elements directly.
                this.Dispatcher.Invoke(new Action(ForebackgroundAction));
            }
        }

        private string background1;
        public string Background1
        {
            get { return background1; }
            set
            {
                background1 = value;
                this.Dispatcher.Invoke(new Action(Background1Action));
            }
        }

        private float m_value;
        public float Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                // Example: with width1 200 and value 45, inc = 45*200/100 = 90, so fore is 90
                // wide.
                float inc = (m_value) * width1 / 100;
                fore.Width = (int)inc;
            }
        }

        private void ForebackgroundAction() { fore.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(forebackground)); }
        private void Background1Action() { back.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(background1)); }

    }
}
