/*
 * Chooses the cell editor template for a configuration Parameter or a MainPreference, including
 * one reached through a Telerik grid cell. The choice rests on the item's Type descriptor: first a
 * custom parameter type, then a non-empty allowable-values list, then the underlying .NET type,
 * and for preferences a non-empty column list. The templates are properties assigned by whoever
 * creates the selector. A template left unset makes its branch return null, as does the base
 * selector when nothing matches.
 */
namespace ScoutConfig.ControlsExtensions.Converters {
	using Scout.MT600.Configuration;
	using System;
	using System.Data;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using Telerik.Windows.Controls.GridView;

	public class PreferencesCellTemplateSelector : DataTemplateSelector {
		#region templates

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

		#endregion

		public override DataTemplate SelectTemplate(object item, DependencyObject container) {
			// For a Parameter the checks run in order, so the four custom types win over a list
			// and a list wins over bool or string. A bool parameter with allowable values
			// therefore gets a list template, and the time-picker and table templates are never
			// chosen here.
			if (item is Parameter) {
				var parameter = (Parameter)item;
				if (parameter.Type.Type == typeof(Scout.MT600.Configuration.CustomParameterTypes.StatusParameter)) {
					return StatusParameterTemplate;
				} else if (parameter.Type.Type == typeof(Scout.MT600.Configuration.CustomParameterTypes.CanBaseParameter)) {
					return CanBaseTemplate;
				} else if (parameter.Type.Type == typeof(Scout.MT600.Configuration.CustomParameterTypes.CanFrameParameter)) {
					return CanFrameTemplate;
				}else if (parameter.Type.Type == typeof(Scout.MT600.Configuration.CustomParameterTypes.StringC)) {
					return StringCTemplate;
				} else if (parameter.Type.AllowableValues != null && parameter.Type.AllowableValues.Count > 0) return parameter.Type.ListIsEditable ? EditListTemplate : ListTemplate;
				else if (parameter.Type.Type == typeof(bool)) {
					return BoolTemplate;
				} else if (parameter.Type.Type == typeof(string)) {
					return TextTemplate;
				} else return base.SelectTemplate(item, container);
			} else {
				var element = container as FrameworkElement;
				if (element != null && item != null) {
					MainPreference mainPreference = null;
					if (item is MainPreference) {
						mainPreference = item as MainPreference;
					} else {
						if (item is DataRow && container is GridViewCell) {
							var data = (DataRow)item;
							var cell = (GridViewCell)container;
							if (cell.Column.DataContext is MainPreference) {
								mainPreference = (MainPreference)cell.Column.DataContext;
							}
							// Each MainPreference in the row whose Type equals the column's
							// replaces the current pick, so the last match in ItemArray is used.
							// If the column carries no MainPreference, nothing is picked and the
							// base result follows.
							foreach (var item2 in data.ItemArray) {
								if (item2 is MainPreference) {
									var preference = (MainPreference)item2;
									if (mainPreference != null && mainPreference.Type == preference.Type) {
										mainPreference = preference;
									}
								}
							}
						} else {
							if (item is GridViewCell) {
								var cell = (GridViewCell)item;
								mainPreference = cell.DataContext as MainPreference;
							}
						}
					}
					// Preferences skip the custom-type and string checks; a DateTime type gets the
					// time picker.
					if (mainPreference != null) {
						if (mainPreference.Type.AllowableValues != null && mainPreference.Type.AllowableValues.Count > 0) return mainPreference.Type.ListIsEditable ? EditListTemplate : ListTemplate;
						else if (mainPreference.Type.Type == typeof(bool)) {
							return BoolTemplate;
						} else if (mainPreference.Type.Type == typeof(DateTime)) {
							return TimePickerTemplate;
						} else if (mainPreference.Type.ColumnParameters != null && mainPreference.Type.ColumnParameters.Count > 0) {
							return TableTemplate;
						}
					}
				}
			}
			return base.SelectTemplate(item, container);
		}
	}
}
