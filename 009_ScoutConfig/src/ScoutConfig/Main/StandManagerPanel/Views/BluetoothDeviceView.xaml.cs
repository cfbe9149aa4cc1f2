/*
 * Window code-behind for the Bluetooth device dialog: exposes its view model as the DataContext,
 * closes together with the main window and centres itself over it once loaded.
 */
using System.Windows;
using ScoutConfig.Main.StandManagerPanel.ViewModels;

namespace ScoutConfig.Main.StandManagerPanel.Views
{
  /// <summary>
  /// Interaction logic for BluetoothDeviceView.xaml
  /// </summary>
  public partial class BluetoothDeviceView : Window
  {
    public BluetoothDeviceView()
    {
      InitializeComponent();

      Window mainWindow = Application.Current.MainWindow;

      if (mainWindow != null)
        mainWindow.Closed += (s, e) => Close();
    }

    public BluetoothDeviceViewModel ViewModel
    {
      get { return DataContext as BluetoothDeviceViewModel; }
      set { DataContext = value; }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      Window window = Application.Current.MainWindow;

      // For example, a main window at Left 100 and Width 800 with a dialog 400 wide gives Left 100
      // + (800 - 400) / 2 = 300.
      Left = window.Left + (window.Width - ActualWidth) / 2;
      Top = window.Top + (window.Height - ActualHeight) / 2;
    }
  }
}
