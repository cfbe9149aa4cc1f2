/*
 * Code-behind for a message box whose view model closes it through the CloseView event and is told
 * when the user closes it directly.
 */
using System.ComponentModel;
using System.Windows;
using ScoutConfig.StandManagerPanel.ViewModels;

namespace ScoutConfig.StandManagerPanel.Views
{
  public partial class LuaOnlineChechMessageBoxView
  {
    public LuaOnlineCheckMessageBoxViewModel ViewModel
    {
      get { return DataContext as LuaOnlineCheckMessageBoxViewModel; }
      // Moves the CloseView subscription from the old view model to the new one, so a replaced
      // model can no longer close this window.
      set
      {
        if (ViewModel != null)
          ViewModel.CloseView -= ViewModel_CloseView;

        DataContext = value;

        if (value != null)
          value.CloseView += ViewModel_CloseView;
      }
    }

    public LuaOnlineChechMessageBoxView()
    {
      InitializeComponent();
    }

    void ViewModel_CloseView(string obj)
    {
      // Closes only after a button press, a timeout or an explicit close call.
      if (ViewModel.IsPressButton || ViewModel.StatusDialogWindow == StatusDialogWindow.Timeout || ViewModel.IsCallCloseMethod)
        Close();
    }


    private void LuaOnlineChechMessageBoxView_Loaded(object sender, RoutedEventArgs e)
    {
      if (ViewModel != null)
        ViewModel.StatusDialogWindow = StatusDialogWindow.Open;
    }

    private void LuaOnlineChechMessageBoxView_OnClosing(object sender, CancelEventArgs e)
    {
      if (ViewModel.StatusDialogWindow == StatusDialogWindow.Timeout)
        return;
     
      // When the window is closed without a button press, CloseWindowCommand runs with this view
      // as its parameter; a timeout skips this.
      if(!ViewModel.IsPressButton)
        ViewModel.CloseWindowCommand.Execute(this);
    }
  }
}
