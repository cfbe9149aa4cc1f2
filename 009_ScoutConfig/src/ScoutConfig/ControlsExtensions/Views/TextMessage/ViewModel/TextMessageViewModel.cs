/*
 * An empty view model adding no members to its ViewModelBase.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.TextMessage.ViewModel
{
	public class TextMessageViewModel : ViewModelBase
	{
	    public TextMessageViewModel()
	    {
	    }
	}
}
