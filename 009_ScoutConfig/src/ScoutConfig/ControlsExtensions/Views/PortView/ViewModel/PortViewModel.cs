/*
 * View model with no members of its own beyond what ViewModelBase supplies.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.PortView.ViewModel
{
    public class PortViewModel : ViewModelBase
    {
    }
}
