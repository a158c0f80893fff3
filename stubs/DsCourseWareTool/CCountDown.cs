// Stand-in for DSCourseWareTool.Forms.CCountDown, the countdown tool window (not the real library):
// a plain empty window with the tool's title; it counts nothing.
using System.Windows;

namespace DSCourseWareTool.Forms
{
    public class CCountDown : Window
    {
        public CCountDown()
        {
            Title = "CCountDown";
            Width = 400;
            Height = 300;
        }
    }
}
