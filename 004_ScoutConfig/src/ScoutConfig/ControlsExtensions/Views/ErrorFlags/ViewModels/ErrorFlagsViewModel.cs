/*
 * A view model for the error flags view that adds nothing to ViewModelBase.
 */
namespace ScoutConfig.ControlsExtensions.Views.ErrorFlags.ViewModels
{
	using global::ScoutConfig.MVVM;
    using global::ScoutConfig.SharedClasses;

	public class ErrorFlagsViewModel : ViewModelBase
	{
		public ErrorFlagsViewModel()
			:base()
		{
		}
	}
}
