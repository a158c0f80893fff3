/*
 * On load, it creates and initializes the main school window, then picks a path by product type:
 * unknown or classroom products show that window modally, and teaching products only call
 * BeginSchoolAPI when the class has ended.
 */
using System.Windows;

namespace RalvaRia
{
    public partial class GuidWindow
    {
        public EvreDorSchoolWindow dsw = null;

        public GuidWindow()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.dsw = new EvreDorSchoolWindow();
            this.dsw.InitialWindow();
            if (RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum == RalvaRia.Enumeration.ProductName.UNKNOWN || RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum == RalvaRia.Enumeration.ProductName.DSCLASSROOM)
            {
                // ShowDialog blocks this handler until the school window closes.
                this.dsw.ShowDialog();
            }
            else if (RalvaRia.ObvoTor.StaticVariableEnum.app_product_enum == RalvaRia.Enumeration.ProductName.DSTEACHING)
            {
                if (RalvaRia.ObvoTor.StaticVariableEnum.ctClassType == RalvaRia.Enumeration.ClassType.ClassEND)
                {
                    // In this branch the window is initialized but never shown; any other product
                    // or class state does nothing further.
                    this.dsw.BeginSchoolAPI("", "");
                }
            }
        }
    }
}
