/*
 * A view model that adds nothing beyond what ViewModelBase provides.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.StatusFlags.ViewModel
{
	public class StatusViewModel : ViewModelBase
	{
		public StatusViewModel()
		{
		}
	}
}
