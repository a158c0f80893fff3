// Stand-in for MahApps.Metro.Controls.ProgressRing (not the real library): a plain control that
// keeps IsActive and shows itself only while active; no ring is drawn.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public partial class ProgressRing : Control
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(ProgressRing), new PropertyMetadata(true,
                (d, e) => ((ProgressRing)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
