/*
 * Picks the cell editor template for a Parameter from templates assigned to its properties. The
 * exact types StatusParameter, CanBaseParameter, CanFrameParameter and StringC are checked first.
 * Next comes a non-empty allowable-values list, which gives the editable list or the fixed list,
 * and then bool and string. Other parameters go to the base selector. Items that are not a
 * Parameter, and any exception, give null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using Telerik.Windows.Controls.GridView;
using Scout.MT600.Configuration.CustomParameterTypes;

namespace ScoutConfig.ControlsExtensions.Converters
{
    public class ParametersCellEditTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate StatusParameterTemplate { get; set; }
        public DataTemplate EditListTemplate { get; set; }
        public DataTemplate ListTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate CanBaseTemplate { get; set; }
        public DataTemplate CanFrameTemplate { get; set; }
        public DataTemplate StringCTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is Parameter)
                {
                    Parameter parameter = (Parameter)item;
                    // The type comparisons are exact, so a type derived from one of these does not
                    // get its template.
                    if (parameter.Type.Type == typeof(StatusParameter))
                    {
                        return StatusParameterTemplate;
                    }
                    else if (parameter.Type.Type == typeof(CanBaseParameter))
                    {
                        return CanBaseTemplate;
                    }
                    else if (parameter.Type.Type == typeof(CanFrameParameter))
                    {
                        return CanFrameTemplate;
                    }
                    else if (parameter.Type.Type == typeof(StringC))
                    {
                        return StringCTemplate;
                    }
                    else
                        if (parameter.Type.AllowableValues != null && parameter.Type.AllowableValues.Count > 0)
                    {
                        if (parameter.Type.ListIsEditable)
                            return EditListTemplate;

                        return ListTemplate;
                    }
                    else if (parameter.Type.Type == typeof(bool))
                    {
                        return BoolTemplate;
                    }
                    else if (parameter.Type.Type == typeof(string))
                    {
                        return TextTemplate;
                    }

                    return base.SelectTemplate(item, container);
                }
            }
            catch { }

            return null;
        }
    }
}
