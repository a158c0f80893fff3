// Stand-in for MahApps.Metro's MetroWindow and MetroProgressBar (not the real library), for the
// main program (008): a plain Window and a plain ProgressBar, no Metro look.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window { }

    public class MetroProgressBar : ProgressBar { }
}
