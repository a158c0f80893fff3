/*
 * Entry point that builds the WPF App on an STA thread, initializes it from its markup and runs
 * it.
 */
using System;
using System.Windows;

namespace UpdateModule
{
    class MainApp
    {
        [STAThread]
        public static void Main(String[] args)
        {             
            App app = new App();
            app.InitializeComponent();            
            app.Run();
        }
    }
}
