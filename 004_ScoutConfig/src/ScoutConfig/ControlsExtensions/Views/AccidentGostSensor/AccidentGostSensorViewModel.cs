/*
 * An empty view model deriving from ViewModelBase; it adds no members, so a bound view gets only
 * DisplayName and change notification.
 */
using Scout.MT600.Accidents;
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.Internal;
using ScoutConfig.MVVM;
using ScoutConfig.Properties;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views.AccidentGostSensor
{
    public class AccidentGostSensorViewModel : ViewModelBase
    {
        public AccidentGostSensorViewModel()
        {
        }
    }
}
