/*
 * Supplies a Telerik grid column whose cells are edited in a DateTimePicker bound to the same path
 * as the column's DataMemberBinding.
 */
namespace ScoutConfig.ControlsExtensions
{
	using System.Windows;
	using System.Windows.Data;
	using Telerik.Windows.Controls;
	using Telerik.Windows.Controls.GridView;

	public class DateTimePickerColumn : GridViewBoundColumnBase
	{
		public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
		{
			base.BindingTarget = DateTimePicker.SelectedDateProperty;
			DateTimePicker control = new DateTimePicker();
			// With UpdateSourceTrigger.Explicit, a picked date reaches the row item only when
			// UpdateSource runs on this binding, not on each change; exceptions during that update
			// surface as validation errors.
			control.SetBinding(base.BindingTarget, new Binding { 
				Mode = BindingMode.TwoWay,
				NotifyOnValidationError = true,
				ValidatesOnExceptions = true,
				UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
				Path = new PropertyPath(base.DataMemberBinding.Path.Path, new object[0])
			});
			return control;
		}
	}
}
