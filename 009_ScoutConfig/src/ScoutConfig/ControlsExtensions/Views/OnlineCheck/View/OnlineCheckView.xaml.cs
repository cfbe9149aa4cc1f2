/*
 * User control that creates an OnlineCheckViewModel in its constructor and keeps it as its
 * DataContext. When the control loads, it calls Init on that model. When the main grid is resized,
 * it switches between two layouts: below 800 pixels wide the right panel is hidden and a bottom
 * panel is shown, otherwise the right panel is shown. ViewModel reads and writes DataContext
 * directly, so any other object placed in DataContext makes ViewModel return null.
 */
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.View
{
    /// <summary>
    /// Interaction logic for OnlineCheckView.xaml
    /// </summary>
    public partial class OnlineCheckView : UserControl
    {
        #region .ctor

        public OnlineCheckView()
        {
            InitializeComponent();
            ViewModel = new OnlineCheckViewModel();
        }

        #endregion

        #region public properties

        public OnlineCheckViewModel ViewModel
        {
            get
            {
                return DataContext as OnlineCheckViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion

        #region private methods

        private void OnlineCheckView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ViewModel is null when DataContext holds something other than an
            // OnlineCheckViewModel, and Init is then skipped instead of throwing.
            if (ViewModel != null)
                ViewModel.Init();
        }

        private void MainGrid_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A width of 799 takes this branch: the second column sizes to its content, the right
            // panel collapses and the bottom panel appears. At exactly 800 the else branch gives
            // the column a star share instead.
            if (e.NewSize.Width < 800)
            {
                mainGrid.ColumnDefinitions[1].Width = GridLength.Auto;
                gridRight.Visibility = Visibility.Collapsed;
                gridBottom.Visibility = Visibility.Visible;
            }
            else
            {
                mainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                gridRight.Visibility = Visibility.Visible;
                gridBottom.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
