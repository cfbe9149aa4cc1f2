/*
 * User control for one fuel-level gauge. It exposes a Color dependency property and pushes the
 * brush into the FuelLevelViewModel held in DataContext. The colour reaches the view model either
 * when Color changes while a view model is attached, or when a view model is assigned through
 * ViewModel. Either order of setting the two works.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Interaction logic for FuelLevelView.xaml
    /// </summary>
    public partial class FuelLevelView : UserControl
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color",
                                                                                              typeof(Brush),
                                                                                              typeof(FuelLevelView),
                                                                                              new PropertyMetadata(
                                                                                                  null,
                                                                                                  OnColorChanged));

        private static void OnColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FuelLevelView fuelLevelView = (FuelLevelView) obj;
            Brush color = (Brush) args.NewValue;

            // A null brush is ignored, so the view model keeps its previous colour.
            if (color != null && fuelLevelView.ViewModel != null)
                fuelLevelView.ViewModel.Color = color;
        }

        public Brush Color
        {
            get { return (Brush) GetValue(ColorProperty); }
            set
            {
                SetValue(ColorProperty, value);
                // This calls the callback directly with the same old and new value. The brush
                // reaches the view model even when SetValue raised no change, for example when the
                // same brush is set again.
                OnColorChanged(this, new DependencyPropertyChangedEventArgs(ColorProperty, value, value));
            }
        }

        public FuelLevelView()
        {
            InitializeComponent();
        }

        public FuelLevelViewModel ViewModel
        {
            get { return DataContext as FuelLevelViewModel; }
            set
            {
                DataContext = value;

                // Assigning DataContext directly skips this copy, so the view model gets the
                // colour only on the next Color change.
                if (value != null)
                    value.Color = Color;
            }
        }
    }
}
