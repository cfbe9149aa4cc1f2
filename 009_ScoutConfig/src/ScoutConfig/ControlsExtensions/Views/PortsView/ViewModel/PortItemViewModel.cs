/*
 * View model for one port tile. It holds the port's Wire plus the two views to show, a compact one
 * and a large one. Its ContentState is what the tile-state converters bind to. Switching an item
 * to LargeContent copies that wire's net number and protocol into static properties shared by all
 * items and by LargePortView. The last port to be enlarged therefore decides which port the large
 * view works on.
 */
using Scout.MT600.Configuration;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel
{
    public class PortItemViewModel : ViewModelBase
    {
        #region private fields

        /// <summary>
        /// A new item starts as SmallContent, which the tile converter shows as Minimized.
        /// </summary>
        private ContentState _contentState = ContentState.SmallContent;

        #endregion

        #region .ctor

        public PortItemViewModel(LargePortView largePortView, ControlsExtensions.PortView portView, Wire wire)
        {
            LargeContent = largePortView;
            DefaultContent = portView;
            Wire = wire;
        }

        #endregion

        #region public properties

        public string Header
        {
            get; set;
        }

        public Wire Wire
        {
            get;
            set;
        }

        public LargePortView LargeContent
        {
            get;
            set;
        }

        public ControlsExtensions.PortView DefaultContent
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so every PortItemViewModel shares a single value. It is set only when some item
        /// enters LargeContent.
        /// </summary>
        public static byte CurrentPortNumber
        {
            get; set;
        }

        public ContentState ContentState
        {
            get
            {
                return _contentState;
            }
            set
            {
                // Setting the same state again neither raises PropertyChanged nor repeats the
                // static updates.
                if(_contentState != value)
                {
                    _contentState = value;
                    OnPropertyChanged("ContentState");

                    // Only entering LargeContent updates the shared port number and protocol;
                    // leaving it does not reset them. Wire must be non-null here.
                    if(_contentState == ContentState.LargeContent)
                    {
                        CurrentPortNumber = Wire.NetNumber;
                        LargePortView.CurrentProtocol = Wire.Protocol;
                    }
                }
            }
        }

        #endregion
    }
}
