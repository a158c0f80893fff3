/*
 * Tracks the chosen screen layout (1, 4 or 6) and exposes three bool flags that a bound view can
 * watch through INotifyPropertyChanged. Setting ScreenType sets the matching flag to true and the
 * other two to false, with each flag raising its own change event, and then raises ScreenType's
 * event last. Any other number is stored and announced but leaves the flags as they were.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RalvaRia.SyreMex.Windows.InteractionWindow.PushScreen
{
    public class ScreenUIBinding : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int _screenType;
        public int ScreenType
        {
            set
            {
                // Assigning the current value does nothing: no events fire and the flags are not
                // reset.
                if (_screenType != value)
                {
                    _screenType = value;
                    // Example: setting 4 when the type is 1 sets One to false, Four to true and
                    // Six to false, giving four change events in all.
                    switch (value)
                    {
                        case 1:
                            OneScreenShow = true; FourScreenShow = false; SixScreenShow = false;
                            break;
                        case 4:
                            OneScreenShow = false; FourScreenShow = true; SixScreenShow = false;
                            break;
                        case 6:
                            OneScreenShow = false; FourScreenShow = false; SixScreenShow = true;
                            break;
                    }
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ScreenType)));
                }
            }
            get { return _screenType; }
        }


        private bool oneScreenShow;
        /// <summary>
        /// 校推：单屏
        /// PC端：单屏
        /// </summary>
        public bool OneScreenShow
        {
            // The flag setters have no equality check and do not update ScreenType, so writing a
            // flag directly can leave it out of step with ScreenType.
            set
            {
                oneScreenShow = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OneScreenShow)));
            }
            get { return oneScreenShow; }
        }


        private bool fourScreenShow;
        /// <summary>
        /// 校推：四屏
        /// PC端：四格
        /// </summary>
        public bool FourScreenShow
        {
            set
            {
                fourScreenShow = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FourScreenShow)));
            }
            get { return fourScreenShow; }
        }

        private bool sixScreenShow;
        /// <summary>
        /// 校推：六屏
        /// PC端：六格
        /// </summary>
        public bool SixScreenShow
        {
            set
            {
                sixScreenShow = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SixScreenShow)));
            }
            get { return sixScreenShow; }
        }

        public ScreenUIBinding()
        {
            // Writes the backing fields directly, so no events fire, and the start state matches
            // case 1.
            _screenType = 1;
            oneScreenShow = true;
        }
    }
}
