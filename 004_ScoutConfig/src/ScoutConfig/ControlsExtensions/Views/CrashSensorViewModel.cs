/*
 * A view model whose only member, SensorValue, always returns the fixed text "150 g"; it reads no
 * sensor data and raises no change notification.
 */
#region Using Directives

using Scout.MT600.Accidents;
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.Internal;
using ScoutConfig.MVVM;
using ScoutConfig.Properties;
using ScoutConfig.Terminal;

#endregion

namespace ScoutConfig.ControlsExtensions.Views
{
    public class CrashSensorViewModel : ViewModelBase
    {
        public string SensorValue
        {
            get
            {
                return "150 g";
            }
        }

    }
}
