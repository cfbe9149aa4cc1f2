/*
 * An empty view model that takes all its behaviour from ViewModelBase.
 */
namespace ScoutConfig.ControlsExtensions.Views.TextMessage.ViewModel
{
  using ScoutConfig.MVVM;

  public class TextMessageViewModel 
    : ViewModelBase
  {
  }
}
