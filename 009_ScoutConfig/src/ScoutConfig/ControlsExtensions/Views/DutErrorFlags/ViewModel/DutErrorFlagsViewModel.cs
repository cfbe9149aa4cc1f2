using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.DutErrorFlags.ViewModel
{
    /// <summary>
    /// The view model of the fuel-level sensor's error flags view; like ErrorFlagsViewModel, it
    /// adds nothing to ViewModelBase.
    /// </summary>
    public class DutErrorFlagsViewModel : ViewModelBase
    {
    }
}
