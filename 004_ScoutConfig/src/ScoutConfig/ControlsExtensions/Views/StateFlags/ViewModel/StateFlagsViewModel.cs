/*
 * Declares an empty view model on ViewModelBase that adds no members, so only base behaviour is
 * available.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Common.MVVM;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views.StateFlags.ViewModel
{
    public class StateFlagsViewModel : ViewModelBase
    {

    }
}
