/*
 * Bindable model for one step of a check, with an id, a name and an execution status; the status
 * also decides the colour brush that the step shows.
 */
using ScoutConfig.MVVM;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    public class StepViewModel : ViewModelBase
    {
        private ExecutionStatus status;
        private string name;

        public int Id { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;

                OnPropertyChanged("Name");
            }
        }

        public ExecutionStatus Status
        {
            get { return status; }
            set
            {
                status = value;

                OnPropertyChanged("Status");
                // StepColor has no setter and is computed from Status, so bindings to it are only
                // refreshed by this second notification.
                OnPropertyChanged("StepColor");
            }
        }

        public Brush StepColor
        {
            get
            {
                // Each read builds a new brush: yellow for Pending, green for Passed, red for
                // Failed, and light grey for None or any other value.
                switch (Status)
                {
                    case ExecutionStatus.Pending:
                        return new SolidColorBrush(Color.FromRgb(255, 204, 0));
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
