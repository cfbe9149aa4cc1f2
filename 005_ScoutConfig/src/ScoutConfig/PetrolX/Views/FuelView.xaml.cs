/*
 * Code-behind for a fuel view whose ViewModel property is a typed wrapper over DataContext: it
 * returns null when the context holds another type.
 */
using System.Windows.Controls;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    ///     Логика взаимодействия для FuelView.xaml
    /// </summary>
    public partial class FuelView : UserControl
    {
        #region Properties

        public FuelViewModel ViewModel
        {
            get { return DataContext as FuelViewModel; }
            set { DataContext = value; }
        }

        #endregion Properties

        #region Constructors

        public FuelView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
