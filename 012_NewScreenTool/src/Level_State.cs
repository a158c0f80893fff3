/*
 * Holds one integer level value, initially 3, and raises PropertyChanged on each assignment so
 * bindings refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NewScreenTool
{
    public class Level_State : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int m_Level_State
        {
            get
            {
                return _Level_state;
            }
            set
            {
                _Level_state = value;
                // Fires even when the value is unchanged, since no comparison precedes it.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(m_Level_State)));
            }
        }

        private int _Level_state = 3;
    }
}
