using System.Windows.Controls;
using ScoutConfig.ControlsExtensions.Views.Log.ViewModel;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.ControlsExtensions.Views.Log.View
{
    /// <summary>
    /// Логика вкладки лога в главном окне
    /// </summary>
    public partial class LogView : Grid
    {
        /// <summary>
        /// Вью-модель главного окна
        /// </summary>
        public LogViewModel ViewModel { get; private set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        public LogView()
        {
            InitializeComponent();

            ViewModel = new LogViewModel();

            //подписываемся на свойства вью-модели для правильной работы главного окна
            ViewModel.PropertyChanged += (b, c) =>
            {
                // LogListBox.AutoScroll is a plain property, not bound, so every change is copied
                // here by hand.
                if (c.PropertyName == "AutoScroll")
                    lstLog.AutoScroll = ViewModel.AutoScroll;
                else if (c.PropertyName == "FilterPredicate")
                    lstLog.Items.Refresh();
            };

            //диплоим контекст данных
            DataContext = ViewModel;

            //инитим
            lstLog.AutoScroll = ViewModel.AutoScroll;

            //Используем предикат для просмотра только определенных данных
            lstLog.Items.Filter += b =>
            {
                // Items that are not DataLogItem, or seen before the view model exists, are always
                // shown.
                var d = b as DataLogItem;
                if (d != null && ViewModel != null)
                    return ViewModel.FilterPredicate(d);
                return true;
            };
        }
    }
}
