/*
 * A dialog window bound to a CommentViewModel through its DataContext, which centres itself over
 * the application's main window once loaded.
 */
using ScoutConfig.Main.StandManagerPanel.ViewModels;
using System.Windows;

namespace ScoutConfig.Main.StandManagerPanel.Views
{
    /// <summary>
    /// Interaction logic for CommentView.xaml
    /// </summary>
    public partial class CommentView : Window
    {
        public CommentView()
        {
            InitializeComponent();
        }

        public CommentViewModel ViewModel
        {
            get { return this.DataContext as CommentViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var parentWindow = Application.Current.MainWindow;
            // ActualWidth and ActualHeight are real sizes only after layout, so centring happens
            // here; for example, parent Left 100 and Width 800 with ActualWidth 400 gives Left
            // 300.
            this.Left = parentWindow.Left + (parentWindow.Width - this.ActualWidth) / 2;
            this.Top = parentWindow.Top + (parentWindow.Height - this.ActualHeight) / 2;
        }
    }
}
