/*
 * Provides a Telerik grid column whose edit-mode cell is a button, with the button's Content bound
 * two-way to the column's data member path. OwnButton exposes that same Content under the name
 * SelectedContent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ScoutConfig.Properties;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.ControlsExtensions
{
    public class ButtonColumn : Telerik.Windows.Controls.GridViewBoundColumnBase
    {
        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            // Set before SetBinding, since the binding is attached to whatever BindingTarget
            // holds.
            BindingTarget = ContentControl.ContentProperty;
            OwnButton elem = new OwnButton { Content = Resources.ButtonColumn_Fill };
            elem.SetBinding(BindingTarget, GenerateBinding());
            return elem;
        }

        private Binding GenerateBinding()
        {
            // With an Explicit trigger the data item changes only when UpdateSource is called on
            // this binding, and exceptions raised then become validation errors.
            Binding b = new Binding
            {
                Mode = BindingMode.TwoWay,
                NotifyOnValidationError = true,
                ValidatesOnExceptions = true,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                Path = new PropertyPath(DataMemberBinding.Path.Path)
            };
            return b;
        }
    }

    public class OwnButton : Button
    {
        public object SelectedContent
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
    }
}
