/*
 * Declares an empty view model with only a parameterless constructor.
 */
namespace ScoutConfig.Main.ControlsExtensions.Views.SignalPower.ViewModel
{
    public class SignalPowerViewModel
    {
        public SignalPowerViewModel()
        {

        }
    }
}
