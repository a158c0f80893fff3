/*
 * Zoom control built around slider_zoom. Every change to the slider value is reported as a string
 * through SetZoomValue. The labels and step images only set the slider's value, so their changes
 * are reported through that same path.
 */
using System;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// UCzoom.xaml 的交互逻辑
    /// </summary>
    public partial class UCzoom : UserControl
    {
        public delegate void DSetZoomValue(string value);
        public event DSetZoomValue SetZoomValue;
        public UCzoom()
        {
            InitializeComponent();
        }
        #region 设置滑块值
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (SetZoomValue!=null)
            {
                SetZoomValue(e.NewValue.ToString());
            }

        }
        /// <summary>
        /// The label's Tag must hold a number that fits in a short, because Convert.ToInt16 throws
        /// on anything else; an empty tag is ignored.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string vl = (sender as Label).Tag.ToString();
            if (!string.IsNullOrEmpty(vl))
            {
                slider_zoom.Value=Convert.ToInt16(vl);
            }
        }
        /// <summary>
        /// The image tagged "plus" lowers the value by one and stops at 0; any other tag raises it
        /// by one and stops at Maximum. For example, a value of 5 with "plus" becomes 4 and is
        /// reported as "4".
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string tag = (sender as Image).Tag.ToString();
            double val = slider_zoom.Value;
            if (tag.Equals("plus"))
            {
                if (val==0)
                {
                    return;
                }
                else
                {
                    slider_zoom.Value=val-1;
                }
            }
            else
            {
                if (val==slider_zoom.Maximum)
                {
                    return;
                }
                else
                {
                    slider_zoom.Value = val + 1;
                }
            }
           
        }

        #endregion
    }
}
