/*
 * User control that displays an ErrorViewModel. ViewModel is a typed wrapper over DataContext and
 * returns null when DataContext holds another type.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    public partial class ErrorView : UserControl
    {
        public ErrorViewModel ViewModel
        {
            get { return DataContext as ErrorViewModel; }
            set
            {
                DataContext = value;
            }
        }

        public ErrorView()
        {
            InitializeComponent();
        }
    }
}
