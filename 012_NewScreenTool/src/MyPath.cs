using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace NewScreenTool
{
    /// <summary>
    /// This class is used to allow the UI to bind and use a collection
    /// of PathGeometry's.
    /// </summary>
    internal class MyPath : INotifyPropertyChanged
    {

        /// <summary>
        /// The XML Path for a specific WPF Path Geometry
        /// </summary>
        public string m_Path
        {
            get { return _path; }
            // The event fires on every set, even when the value is unchanged.
            set { _path = value;
                // Raise PropertyChanged whenever the property is updated
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("m_Path")); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
       public SolidColorBrush m_fill 
            {
            get { return _fill; }
            set { _fill = value; 
                // The name string must match the property name exactly, or bound controls won't
                // redraw the fill.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("m_fill")); }
        }
        /// <summary>
        /// Starts empty rather than null until a path is assigned.
        /// </summary>
        string _path = "";
        /// <summary>
        /// The white color fill <see cref="Colors.White"/> of the respective path in <see cref="MyPath.m_Path"/>
        /// </summary>
        SolidColorBrush _fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
    }
}
