/*
 * Code-behind for a help button that has a HelpPage dependency property and copies its value into
 * its HelpButtonViewModel, so a press asks for that page. The copy happens from two sides: when
 * the property changes while a view model exists, and when a view model is assigned after the
 * property already has a value. The constructor creates a view model tied to the shared
 * HelpServiceRepository, so a press reaches every registered help service.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    ///     Логика взаимодействия для HelpButtonView.xaml
    /// </summary>
    public partial class HelpButtonView : UserControl
    {
        #region Properties

        public bool AutoScroll
        {
            get; set;
        }

        /// <summary>
        /// Runs as the property-changed callback and from the CLR setter. A null new value, or the
        /// lack of a view model, leaves the page unchanged.
        /// </summary>
        private static void OnHelpIdChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var view = (HelpButtonView) obj;
            var helpPage = (HelpPageType?) args.NewValue;
            if (helpPage.HasValue)
            {
                if (view.ViewModel != null)
                    view.ViewModel.PageType = helpPage.Value;
            }
        }

        public static readonly DependencyProperty HelpPageProperty = DependencyProperty.Register("HelpPage",
            typeof (HelpPageType?), typeof (HelpButtonView), new PropertyMetadata(null, OnHelpIdChanged));

        public HelpPageType? HelpPageType
        {
            get { return (HelpPageType?) GetValue(HelpPageProperty); }
            set
            {
                SetValue(HelpPageProperty, value);
                // SetValue calls the callback only when the value actually changes. This direct
                // call copies the value even when it does not, and after a real change the copy
                // simply happens twice.
                OnHelpIdChanged(this, new DependencyPropertyChangedEventArgs(HelpPageProperty, value, value));
            }
        }

        public HelpButtonViewModel ViewModel
        {
            get { return (DataContext) as HelpButtonViewModel; }
            set
            {
                DataContext = value;
                if (value != null)
                {
                    // A page set before a view model existed still reaches a view model assigned
                    // later.
                    if (HelpPageType.HasValue)
                        value.PageType = HelpPageType.Value;
                }
            }
        }

        #endregion Properties

        #region Constructors

        public HelpButtonView()
        {
            InitializeComponent();
            ViewModel = new HelpButtonViewModel(HelpServiceRepository.Instance);
        }

        #endregion Constructors
    }
}
