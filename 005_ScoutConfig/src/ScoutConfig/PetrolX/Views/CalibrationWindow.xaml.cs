/*
 * Code-behind that binds the calibration window to a CalibrationViewModel. Assigning ViewModel
 * moves the Close subscription to the new model and hands it the grid. Closing the window stops
 * the timer and offers to save.
 */
using System.Windows;
using System.ComponentModel;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Interaction logic for CalibrationWindow.xaml
    /// </summary>
    public partial class CalibrationWindow : Window
    {
        public CalibrationViewModel ViewModel
        {
            get { return DataContext as CalibrationViewModel; }
            set
            {
                // The old model is unsubscribed before DataContext is replaced, so its Close event
                // no longer closes this window.
                if (ViewModel != null)
                    ViewModel.Close -= Close;

                DataContext = value;

                if (value != null)
                {
                    value.Close += Close;
                    value.SetItemsTable(rgvItems);
                }
            }
        }

        public CalibrationWindow()
        {
            InitializeComponent();
        }

        private void CalibrationWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                // The timer is stopped before the save prompt so no tick writes into the table
                // while the dialog is open.
                if (ViewModel.StopCommand.CanExecute())
                    ViewModel.StopCommand.Execute();

                ViewModel.CheckBeforeExit();
            }
        }
    }
}
