/*
 * Provides a grid column that edits a nullable DateTime through a composite DateTimePicker, which
 * places a date picker and a time picker side by side. The column binds the picker's SelectedDate
 * two-way to its data member and writes back only on an explicit update. Inside the picker, values
 * flow both ways. A change in either sub-picker recombines date and time into SelectedDate, and a
 * non-null SelectedDate set from outside is split back into the two sub-pickers.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

using System;
using System.Windows.Controls;
using System.Windows.Data;


namespace ScoutConfig.ControlsExtensions
{
    public class DateTimePickerColumn : GridViewBoundColumnBase
    {
        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            // BindingTarget must be assigned before SetBinding, which binds to it.
            this.BindingTarget = DateTimePicker.SelectedDateProperty;

            DateTimePicker ce = new DateTimePicker();

            ce.SetBinding(this.BindingTarget, this.CreateValueBinding());

            return ce;
        }

        private Binding CreateValueBinding()
        {
            Binding b = new Binding();
            b.Mode = BindingMode.TwoWay;
            b.NotifyOnValidationError = true;
            b.ValidatesOnExceptions = true;
            b.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            // The path comes from DataMemberBinding, which must already be set when a cell enters
            // edit mode.
            b.Path = new PropertyPath(this.DataMemberBinding.Path.Path);
            return b;
        }
    }

    public class DateTimePicker : UserControl
    {
        /// <summary>
        /// The default is null, and the change callback pushes each new non-null value into the
        /// sub-pickers.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(DateTimePicker),
                new PropertyMetadata(null, OnSelectedDateChanged));

        /// <summary>
        /// Each DateTimePicker instance creates its own pair of sub-pickers, which the constructor
        /// places in a horizontal panel.
        /// </summary>
        public RadDatePicker Calender = new RadDatePicker();
        public RadTimePicker TimePicker = new RadTimePicker();

        #region Constructors

        public DateTimePicker()
        {
            Calender.SelectionChanged += this.OnCalenderSelectionChanged;

            TimePicker.SelectionChanged += this.OnTimeChanged;

            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(Calender);
            panel.Children.Add(TimePicker);
            this.Content = panel;
        }

        #endregion

        #region SelectedDate

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimePicker picker = (DateTimePicker)d;

            // A null value is not pushed down, so clearing SelectedDate leaves whatever the
            // sub-pickers currently show.
            if (e.NewValue != null)
            {
                picker.OnSelectedDateChanged((DateTime)e.NewValue);
            }
        }

        private void HandlePickersSelectionChanged()
        {
            DateTime? selectedDate = Calender.SelectedDate;
            TimeSpan? selectedTime = TimePicker.SelectedTime;
            // Both parts are required, and if either is empty the result is null. For example, a
            // date of 5 March plus a time of 14:30 gives 5 March 14:30.
            this.SelectedDate = (selectedDate == null || selectedTime == null) ? null : selectedDate + selectedTime;
        }

        private void OnCalenderSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandlePickersSelectionChanged();
        }

        private void OnSelectedDateChanged(DateTime selectedDate)
        {
            // Splits the value into its time of day and its midnight date, so 5 March 14:30 gives
            // 14:30 and 5 March.
            this.TimePicker.SelectedTime = selectedDate.TimeOfDay;
            this.Calender.SelectedDate = selectedDate.Date;
        }

        private void OnTimeChanged(object sender, EventArgs e)
        {
            HandlePickersSelectionChanged();
        }
        #endregion
    }
}
