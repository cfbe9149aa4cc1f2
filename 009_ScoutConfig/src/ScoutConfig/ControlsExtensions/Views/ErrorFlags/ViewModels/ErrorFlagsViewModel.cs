/*
 * Empty view model for the error flags view; inherits only ViewModelBase behavior.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.ErrorFlags.ViewModels
{
    #region Using Directives

    #endregion

    public class ErrorFlagsViewModel : ViewModelBase
    {
    }
}
