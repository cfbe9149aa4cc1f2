/*
 * Represents one step of the online check for data binding: an Id, a display name and an
 * ExecutionStatus, plus a brush computed from that status. Setting Name or Status raises change
 * notifications through ViewModelBase so that bound views refresh.
 */
using System.Windows;
using System.Windows.Media;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    public class StepViewModel : ViewModelBase
    {
        private ExecutionStatus _status;
        /// <summary>
        /// Id raises no change notification, so a view bound to it won't see later changes.
        /// </summary>
        public int Id { get; set; }

        private string _name { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public ExecutionStatus Status
        {
            get { return _status; }
            // StepColor has no setter and is derived from Status, so it must be announced here
            // too, or bound colours would stay stale.
            set { _status = value;
                OnPropertyChanged("Status");
                OnPropertyChanged("StepColor");
            }
        }

        /// <summary>
        /// A new brush is built on every read. Pending gives yellow (255,204,0), Passed green
        /// (26,156,22) and Failed red. None and any other value give the same light grey
        /// (224,224,224).
        /// </summary>
        public Brush StepColor
        {
            get
            {
                switch (Status)
                {
                    case ExecutionStatus.Pending:
                       return new SolidColorBrush(Color.FromRgb(255,204,0));
                    case ExecutionStatus.Passed:
                        return new SolidColorBrush(Color.FromRgb(26, 156, 22));
                    case ExecutionStatus.Failed:
                        return new SolidColorBrush(Color.FromRgb(255, 0, 0));
                    case ExecutionStatus.None:
                        return new SolidColorBrush(Color.FromRgb(224, 224, 224));
                    default:
                        return new SolidColorBrush(Color.FromRgb(224, 224, 224));
                }
            }
        }
    }
}
