/*
 * Window code-behind for the manual sensor binding dialog, holding its view model as the
 * DataContext and positioning itself relative to the main window.
 */
using System.Windows;
using ScoutConfig.Main.StandManagerPanel.ViewModels;

namespace ScoutConfig.Main.StandManagerPanel.Views
{
  /// <summary>
  /// Interaction logic for ManualBindWirelessSensorView.xaml
  /// </summary>
  public partial class ManualBindWirelessSensorView : Window
  {
    public ManualBindWirelessSensorView()
    {
      InitializeComponent();

      Window mainWindow = Application.Current.MainWindow;

      if (mainWindow != null)
        mainWindow.Closed += (s, e) => Close();
    }

    public ManualBindWirelessSensorViewModel ViewModel
    {
      get { return DataContext as ManualBindWirelessSensorViewModel; }
      set { DataContext = value; }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      Window window = Application.Current.MainWindow;

      // Centres using the main window's Width and Height and this window's measured size, which is
      // known only after loading.
      Left = window.Left + (window.Width - ActualWidth) / 2;
      Top = window.Top + (window.Height - ActualHeight) / 2;
    }
  }
}
