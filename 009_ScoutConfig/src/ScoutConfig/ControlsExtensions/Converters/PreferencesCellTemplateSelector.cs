using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using Telerik.Windows.Controls.GridView;
using Scout.MT600.Configuration.CustomParameterTypes;

namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Chooses the cell template for a preference or parameter from templates assigned in XAML.
    /// </summary>
    public class PreferencesCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate StatusParameterTemplate { get; set; }
        public DataTemplate EditListTemplate { get; set; }
        public DataTemplate ListTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate TimePickerTemplate { get; set; }
        public DataTemplate TableTemplate { get; set; }
        public DataTemplate CanBaseTemplate { get; set; }
        public DataTemplate CanFrameTemplate { get; set; }
        public DataTemplate StringCTemplate { get; set; }
        public DataTemplate ByteArrayTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The Parameter path follows ParametersCellEditTemplateSelector with ByteArray added.
            // It returns before the container is examined, and here an exception is not caught.
            if (item is Parameter)
            {
                Parameter parameter = (Parameter)item;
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
                // ByteArray is a parameter type of another version of the capabilities; no
                // parameter here has it.
#if OTHER_VERSION
                else if (parameter.Type.Type == typeof(ByteArray))
                {
                    return ByteArrayTemplate;
                }
#endif
                else
                    if (parameter.Type.AllowableValues != null && parameter.Type.AllowableValues.Count > 0)
                    {
                        if (parameter.Type.ListIsEditable)
                            return EditListTemplate;

                        return ListTemplate;
                    }
                    else  if (parameter.Type.Type == typeof(bool))
                    {
                        return BoolTemplate;
                    }
                    else if (parameter.Type.Type == typeof(string))
                    {
                        return TextTemplate;
                    }

                // The base selector returns null, so an unmatched parameter gets no template.
                return base.SelectTemplate(item, container);

            }

            // The container is needed only to reach the grid column in the DataRow case.
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                MainPreference pObj = null;

                if (item is MainPreference)
                {
                    pObj = item as MainPreference;
                }
                else if ((item is DataRow) && (element is GridViewCell))
                {
                    DataRow parameters = item as DataRow;
                    GridViewCell cell = element as GridViewCell;

                    if (cell.Column.DataContext is MainPreference)
                    {
                        pObj = (MainPreference)cell.Column.DataContext;
                    }

                    foreach (object parameterVariable in parameters.ItemArray)
                    {
                        if(parameterVariable is MainPreference parameter)
                        {
                            if (pObj != null && pObj.Type == parameter.Type)
                            {
                                pObj = parameter;
                            }
                        }
                    }
                }
                else if (item is GridViewCell)
                {
                    pObj = ((GridViewCell)item).DataContext as MainPreference;
                }

                // The allowable-values list takes priority over bool, DateTime and table
                // templates.
                if (pObj != null)
                {
                    if (pObj.Type.AllowableValues != null && pObj.Type.AllowableValues.Count > 0)
                    {
                        if (pObj.Type.ListIsEditable)
                            return EditListTemplate;

                        return ListTemplate;
                    }
                    else if (pObj.Type.Type == typeof(bool))
                    {
                        return BoolTemplate;
                    }
                    else if (pObj.Type.Type == typeof(DateTime))
                    {
                        return TimePickerTemplate;
                    }
                    else if ((pObj.Type.ColumnParameters != null) && (pObj.Type.ColumnParameters.Count > 0))
                    {
                        return TableTemplate;
                    }
                }
            }

            // Also reached for preferences that match none of the checks above.
            return base.SelectTemplate(item, container);
        }
    }
}
