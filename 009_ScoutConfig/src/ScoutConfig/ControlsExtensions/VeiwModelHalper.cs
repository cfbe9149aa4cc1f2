/*
 * Holds two grid helpers: a converter that turns Color values into SolidColorBrush, and a
 * RadGridView column whose display cell shows the bound value once and whose edit cell is a
 * TextBox bound two-way to the same member path.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.ControlsExtensions
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a Color, null included, becomes a default Color with all
            // channels zero, which gives a fully transparent brush.
            Color color = value is Color ? (Color)value : new Color();

            SolidColorBrush brush = new SolidColorBrush(color);
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value comes back unchanged, so a brush is never turned back into a Color.
            return value;
        }
    }

    public class TextColorPickerColumn : GridViewBoundColumnBase
    {
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            GridViewCell cellElement = new GridViewCell();

            // The path comes from DataMemberBinding, so that must be set. OneTime means the
            // display cell does not update if the source changes later.
            Binding dataContextBinding = new Binding(DataMemberBinding.Path.Path)
            {
                Mode = BindingMode.OneTime
            };

            cellElement.SetBinding(GridViewCell.ValueProperty, dataContextBinding);
            return cellElement;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            System.Windows.Controls.TextBox textBox = new System.Windows.Controls.TextBox();

            // The target property is set before the binding is built and applied to the TextBox.
            this.BindingTarget = System.Windows.Controls.TextBox.TextProperty;

            Binding textBinding = this.CreateValueBinding();
            textBox.SetBinding(System.Windows.Controls.TextBox.TextProperty, textBinding);

            return textBox;
        }

        private Binding CreateValueBinding()
        {
            Binding binding = new Binding();
            binding.Mode = BindingMode.TwoWay;
            binding.NotifyOnValidationError = true;
            binding.ValidatesOnExceptions = true;
            // With Explicit, edits reach the source only when UpdateSource is called on the
            // binding, not on each keystroke or on focus loss. ValidatesOnExceptions turns
            // exceptions thrown while writing the value into validation errors.
            binding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            binding.Path = new PropertyPath(DataMemberBinding.Path.Path);

            return binding;
        }

        public override void CopyPropertiesFrom(GridViewColumn source)
        {
            base.CopyPropertiesFrom(source);
        }
    }
}
