/*
 * Code-behind for a dialog whose view model is set from outside through the ViewModel property,
 * which keeps the CloseView handler attached to the current instance only. On load the view model
 * is marked Open. A CloseView signal closes the window only after a button press, a timeout or an
 * explicit close call.
 */
using System.ComponentModel;
using System.Windows;
using ScoutConfig.StandManagerPanel.ViewModels;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Interaction logic for LuaOnlineChechMessageBoxView.xaml
    /// </summary>
    public partial class LuaOnlineChechMessageBoxView
    {
        public LuaOnlineCheckMessageBoxViewModel ViewModel
        {
            get { return DataContext as LuaOnlineCheckMessageBoxViewModel; }

            set
            {
                // Detaching from the previous view model first keeps a replaced instance from
                // closing this window later.
                if (ViewModel != null)
                {
                    ViewModel.CloseView -= OnCloseView;
                }

                DataContext = value;

                if (value != null)
                {
                    value.CloseView += OnCloseView;
                }
            }
        }

        public LuaOnlineChechMessageBoxView()
        {
            InitializeComponent();
        }

        private void OnCloseView(string textMessage)
        {
            // The message text is ignored, and CloseView signals that meet none of these
            // conditions leave the window open.
            if (ViewModel.IsPressButton || ViewModel.StatusDialogWindow == StatusDialogWindow.Timeout || ViewModel.IsCallCloseMethod)
                Close();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.StatusDialogWindow = StatusDialogWindow.Open;
            }
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
           if(ViewModel.StatusDialogWindow == StatusDialogWindow.Timeout) return;

            // A close with no button press and no timeout still runs CloseWindowCommand, with this
            // window as its parameter.
            if (!ViewModel.IsPressButton)
                ViewModel.CloseWindowCommand.Execute(this);
        }
    }
}
