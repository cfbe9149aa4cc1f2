/*
 * Code-behind for the view that displays help text; it creates its own HelpViewModel, which
 * MainView registers as a help service.
 */
using System.Windows.Controls;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    ///     Логика взаимодействия для HelpView.xaml
    /// </summary>
    public partial class HelpView : UserControl
    {
        #region Properties

        public HelpViewModel ViewModel
        {
            get { return (DataContext) as HelpViewModel; }
            set { DataContext = value; }
        }

        #endregion Properties

        #region Constructors

        public HelpView()
        {
            InitializeComponent();
            ViewModel = new HelpViewModel();
        }

        #endregion Constructors
    }
}
