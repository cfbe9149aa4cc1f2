/*
 * Empty view model that only inherits what ViewModelBase provides.
 */
using ScoutConfig.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.Sms.ViewModel
{
    public class SmsViewModel : ViewModelBase
    {
    }
}
