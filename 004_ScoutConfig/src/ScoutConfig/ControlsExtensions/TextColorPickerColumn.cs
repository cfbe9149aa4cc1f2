/*
 * Defines a Telerik grid column that shows the bound member in a read-only cell and edits it as
 * text in a TextBox. Both bindings take their path from DataMemberBinding, so it must be set
 * before cells are built. Edits reach the source only when UpdateSource is called explicitly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Колонка таблицы с редактированием цвета в текстовом поле
    /// </summary>
    public class TextColorPickerColumn : GridViewBoundColumnBase
    {
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            var out1 = new GridViewCell();
            // OneTime means the display cell reads the value once and does not follow later source
            // changes.
            var binding = new Binding(DataMemberBinding.Path.Path) { Mode = BindingMode.OneTime };
            out1.SetBinding(GridViewCell.ValueProperty, binding);

            return out1;
        }

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var out1 = new TextBox();
            BindingTarget = TextBox.TextProperty;
            var binding = GetBindingForEditor();
            out1.SetBinding(TextBox.TextProperty, binding);

            return out1;
           
        }

        private Binding GetBindingForEditor() 
        {
            // The binding is two-way and validates on exceptions, so a value the source setter
            // rejects is reported as a validation error instead of being thrown.
            var result = new Binding
                {
                    Mode = BindingMode.TwoWay,
                    NotifyOnValidationError = true,
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                    Path = new PropertyPath(DataMemberBinding.Path.Path)
                    
                };

            return result;
        }

      
        
        public override void CopyPropertiesFrom(Telerik.Windows.Controls.GridViewColumn source)
        {
            base.CopyPropertiesFrom(source);
            var column = source as TextColorPickerColumn;

            if (column != null)
            {
                
            }
        }
    }
}
