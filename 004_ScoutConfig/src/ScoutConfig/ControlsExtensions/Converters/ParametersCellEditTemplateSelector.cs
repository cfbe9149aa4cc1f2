/*
 * Chooses the editing template for a grid cell that shows a Parameter. The templates come from the
 * eight properties, usually set in XAML. An unset property returns null. Items that are not a
 * Parameter give null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.SharedClasses;
using Scout.MT600.Configuration;
using Scout.MT600.Configuration.CustomParameterTypes;

namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Контроллер, который выбирает тип шаблона в датагриде
    /// </summary>
    public class ParametersCellEditTemplateSelector : DataTemplateSelector
    {
        #region Public Properties
        public DataTemplate BoolTemplate { get; set; }
        public DataTemplate StatusParameterTemplate { get; set; }
        public DataTemplate EditListTemplate { get; set; }
        public DataTemplate ListTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate CanBaseTemplate { get; set; }
        public DataTemplate CanFrameTemplate { get; set; }
        public DataTemplate StringCTemplate { get; set; }
        #endregion
        #region public override DataTemplate SelectTemplate(object item, DependencyObject container)
        /// <summary>
        /// The order of checks matters. The four custom types StatusParameter, CanBaseParameter,
        /// CanFrameParameter and StringC are matched first. Next, any type with a non-empty
        /// AllowableValues list gets a list template, so a bool or string parameter with allowed
        /// values shows a list. Only after that do plain bool and string match. Everything else
        /// falls to the base selector, which returns null. Any exception raised while inspecting
        /// the parameter, such as a null Type, is swallowed and gives null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is Parameter)
                {
                    Parameter pp = (Parameter)item;
                    if (pp.Type.Type == typeof(StatusParameter))
                    {
                        return StatusParameterTemplate;
                    }
                    if (pp.Type.Type == typeof(CanBaseParameter))
                    {
                        return CanBaseTemplate;
                    }
                    if (pp.Type.Type == typeof(CanFrameParameter))
                    {
                        return CanFrameTemplate;
                    }
                    if (pp.Type.Type == typeof(StringC))
                    {
                        return StringCTemplate;
                    }
                    // ListIsEditable chooses between a list the user may type into and a fixed
                    // list.
                    if (pp.Type.AllowableValues != null && pp.Type.AllowableValues.Count > 0) return pp.Type.ListIsEditable ? EditListTemplate : ListTemplate;
                    if (pp.Type.Type == typeof(bool))
                    {
                        return BoolTemplate;
                    }
                    if (pp.Type.Type == typeof(string))
                    {
                        return TextTemplate;
                    }
                    return base.SelectTemplate(item, container);
                }
            }
            catch { }
            return null;
        }
        #endregion
    }
}
