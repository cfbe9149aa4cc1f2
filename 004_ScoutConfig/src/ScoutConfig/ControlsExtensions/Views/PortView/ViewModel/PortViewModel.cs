/*
 * View model for a port view that adds nothing beyond ViewModelBase and an empty constructor.
 */
using ScoutConfig.MVVM;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Views.PortView.ViewModel
{
    public class PortViewModel : ViewModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PortViewModel()
        {
            ;
        }
    }
}
