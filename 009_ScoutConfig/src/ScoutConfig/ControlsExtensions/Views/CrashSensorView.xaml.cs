/*
 * Declares a ViewModelBase-derived view model whose read-only SensorValue property returns a
 * constant string.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views
{
    public class CrashSensorViewModel : ViewModelBase
    {
        public string SensorValue
        {
            get
            {
                return "1111";
            }
        }
    }
}
