/*
 * Declares a view model deriving from ViewModelBase that adds no members beyond an empty
 * parameterless constructor.
 */
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Terminal;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.ControlsExtensions.Views.AccidentGostSensor
{
    public class AccidentGostSensorViewModel : ViewModelBase
    {
        public AccidentGostSensorViewModel() { }
    }
}
