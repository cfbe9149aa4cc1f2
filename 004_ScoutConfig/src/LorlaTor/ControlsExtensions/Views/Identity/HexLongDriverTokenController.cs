/*
 * Declares an empty controller class with a parameterless constructor and no state or behaviour.
 */
using Scout.MT600.Configuration.Identificator;
using LorlaTor.SharedClasses;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LorlaTor.ControlsExtensions.Views.Identity
{
    public class HexLongDriverTokenController
    {
        public HexLongDriverTokenController()
        {
        }
    }
}
