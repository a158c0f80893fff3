/*
 * A horizontal progress bar built from two shapes, back and fore, whose size and colours are set
 * through properties. Width1 and Height1 resize the control together with its shapes. The colour
 * properties parse a colour string and apply it through the control's dispatcher. Value turns a
 * percentage into the width of fore.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UpdateModule
{
    /// <summary>
    /// DsProgressBar.xaml 的交互逻辑
    /// </summary>
    public partial class DsProgressBar : UserControl
    {
        private int width1=200;
        public DsProgressBar()
        {
            InitializeComponent();
        }

        public int Width1
        {
            get { return width1; }
            set { 
                // Only the control and back are resized here; fore keeps its width until Value is
                // assigned again, so Width1 should be set before Value.
                width1 = value;
                this.Width = width1;
                back.Width = width1;
            }
        }

        private int height1 = 10;
        public int Height1
        {
            get { return height1; }
            set { 
                height1 = value;
                this.Height=height1;
                back.Height = height1;
                fore.Height = height1;                
            }
        }

        private String forebackground;
        public String Forebackground
        {
            get { return forebackground; }
            set
            {
                forebackground = value;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // ConvertFromString accepts colour names or hex strings such as "#FF00FF00"; a
                    // string it cannot parse throws inside this Invoke.
                    fore.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(forebackground));
                }));
                
            }
        }

        private String background1;
        public String Background1
        {
            get { return background1; }
            set
            {
                background1 = value;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    back.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(background1));
                }));                
            }
        }

        private float m_value;
        public float Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
                // Value is a percentage of width1: with width1 at 200 and Value at 37.9, v is 75.8
                // and the cast makes fore 75 wide.
                float v = m_value * width1 / 100;
                this.fore.Width = (int)v;
            }
        }
    }
}
