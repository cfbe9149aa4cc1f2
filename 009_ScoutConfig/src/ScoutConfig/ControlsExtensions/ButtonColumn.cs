/*
 * Makes a grid column whose edit cell is an OwnButton with its Content bound two-way to the
 * column's data member. The value is written back only on an explicit update, and exceptions are
 * reported as validation errors.
 */
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using ScoutConfig.Main.Properties;

namespace ScoutConfig.ControlsExtensions
{
     public class ButtonColumn : GridViewBoundColumnBase
    {
        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            this.BindingTarget = OwnButton.ContentProperty;

            OwnButton ce = new OwnButton
            {
                Content = Main.Properties.Resources.ButtonColumn_Fill
            };

            // SetBinding replaces the local Fill caption set above with the bound value.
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
            // Only the path string is copied, so DataMemberBinding must be set before any cell is
            // edited.
            b.Path = new PropertyPath(this.DataMemberBinding.Path.Path);
            return b;
        }
    }
}
