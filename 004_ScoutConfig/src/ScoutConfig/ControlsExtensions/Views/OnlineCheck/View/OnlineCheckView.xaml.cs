/*
 * Code-behind for a user control that creates its own OnlineCheckViewModel as data context, runs
 * the view model's Init on load, and switches between a right-hand and a bottom panel as the width
 * changes.
 */
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.View
{
    /// <summary>
    /// Interaction logic for OnlineCheckView.xaml
    /// </summary>
    public partial class OnlineCheckView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OnlineCheckView()
        {
            InitializeComponent();

            ViewModel = new OnlineCheckViewModel();
        }

        public OnlineCheckViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as OnlineCheckViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ViewModel reads DataContext with an "as" cast, so it is null when DataContext holds
            // some other object, and Init is then skipped.
            if (ViewModel != null)
                ViewModel.Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Below 800 wide, for example at 640, the second column shrinks to its content and the
            // bottom panel replaces the right one. At 800 or more the column takes a star share
            // again and the right panel shows.
            if (e.NewSize.Width < 800)
            {
                mainGrid.ColumnDefinitions[1].Width = GridLength.Auto;

                gridRight.Visibility = Visibility.Hidden;
                gridBottom.Visibility = Visibility.Visible;

            }
            else
            {
                mainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                gridRight.Visibility = Visibility.Visible;
                gridBottom.Visibility = Visibility.Hidden;

            }
        }

    }
}
