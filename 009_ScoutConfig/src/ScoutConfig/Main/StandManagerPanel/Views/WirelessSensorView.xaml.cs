/*
 * Window code-behind for the wireless sensor dialog, with the same view model access,
 * close-with-main-window behaviour and centring as the other dialogs.
 */
using System.Windows;
using ScoutConfig.Main.StandManagerPanel.ViewModels;

namespace ScoutConfig.Main.StandManagerPanel.Views
{
  /// <summary>
  /// Interaction logic for WirelessSensorView.xaml
  /// </summary>
  public partial class WirelessSensorView : Window
  {
    public WirelessSensorView()
    {
      InitializeComponent();

      Window mainWindow = Application.Current.MainWindow;

      if (mainWindow != null)
        mainWindow.Closed += (s, e) => Close();
    }

    public WirelessSensorViewModel ViewModel
    {
      get { return DataContext as WirelessSensorViewModel; }
      set { DataContext = value; }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      Window window = Application.Current.MainWindow;

      // Height 600 for the main window and 200 for this dialog places it 200 below the main
      // window's top.
      Left = window.Left + (window.Width - ActualWidth) / 2;
      Top = window.Top + (window.Height - ActualHeight) / 2;
    }
  }
}
