/*
 * Overrides Telerik's localization lookup to replace the text of RadGridView strings: the grouping
 * area, the filter popup's title, operator names, options and buttons, and the group footer
 * aggregate labels. Every key named in the switch returns the same literal string. Any other key
 * falls through to the base LocalizationManager, so unlisted strings keep their stock text.
 */
namespace ScoutConfig
{
    /// <summary>
    /// Deriving from LocalizationManager lets the class change only the keys it names and inherit
    /// every other lookup.
    /// </summary>
    public class CustomLocalizationManager : Telerik.Windows.Controls.LocalizationManager
    {
        /// <summary>
        /// Matching is an exact, case-sensitive comparison against Telerik's resource keys, so a
        /// misspelled case label never fires and that string quietly keeps its base text.
        /// </summary>
        public override string GetStringOverride(string key)
        {
            // For "GridView_FilterWindowTitle" the switch returns the literal at once. For a key
            // that no case names, such as "GridViewGroupFooter_Sum" (the labels use the "Function"
            // suffix), control drops to the default branch and reaches the base call.
            switch (key)
            {
                case "GridViewGroupHeader_Group":
                    return "ppLanguage";
                case "GridView_FilterWindowSubstringFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowTitle":
                    return "ppLanguage";
                case "GridView_FilterWindowEqualFilterSetting":
                    return "ppLanguage";
                // Date and time operators are separate keys from the generic equal and comparison
                // settings, so each one must be listed for the filter menu of a date or time
                // column to change.
                case "GridView_FilterWindowDateBeforeFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowDateEqualFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowDateNotBeforeFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowDateNotAfterFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowDateAfterFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowTimeBeforeFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowTimeEqualFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowTimeNotBeforeFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowTimeNotAfterFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowTimeAfterFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowDoesNotEqualFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowStartsWithFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowEndsWithFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowDoesNotContainFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowLessThanFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowLessThanOrEqualToFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowGreaterThanOrEqualToFilterSetting":
                    return "ppLanguage";
                // Only the numeric greater-than setting is listed; a greater-than key not named
                // here keeps its stock text.
                case "GridView_FilterWindowNumericGreaterThanFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowAlwaysFalseFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowAlwaysTrueFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowBetweenFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowNotBetweenFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowSelectValuesFilterSetting":
                    return "ppLanguage";
                case "GridView_FilterWindowNoFilterFilterSetting":
                    return "ppLanguage";
                case "GridViewGroupPanelText":
                    return "ppLanguage";
                case "GridView_FilterWindowSelectAllItem":
                    return "ppLanguage";
                case "GridView_FilterWindowApplyFilterButtonContent":
                    return "ppLanguage";
                case "GridView_FilterWindowClearFilterButtonContent":
                    return "ppLanguage";
                case "GridView_FilterWindowOkButton":
                    return "ppLanguage";
                case "GridView_FilterWindowCancelButton":
                    return "ppLanguage";
                case "GridView_FilterWindowClearAllFiltersButtonContent":
                    return "ppLanguage";
                // These are the show and filter-mode options of the popup. Each key is
                // independent, so dropping one case restores only that string's stock text.
                case "GridView_FilterWindowShowDistinctValues":
                    return "ppLanguage";
                case "GridView_FilterWindowShowAll":
                    return "ppLanguage";
                case "GridView_FilterWindowShowValuesDefault":
                    return "ppLanguage";
                case "GridView_FilterWindowFilterBySearchPatterns":
                    return "ppLanguage";
                case "GridView_FilterWindowFilterByValuesSearch":
                    return "ppLanguage";
                case "GridView_FilterWindowFilterByValues":
                    return "ppLanguage";
                case "GridView_FilterWindowGroupByRow":
                    return "ppLanguage";
                case "GridView_FilterWindowGroupByFilter":
                    return "ppLanguage";
                // These are the aggregate labels for group footers. The custom-aggregate key is
                // separate, so user-defined aggregates are covered only because it is listed.
                case "GridViewGroupFooter_SumFunction":
                    return "ppLanguage";
                case "GridViewGroupFooter_CountFunction":
                    return "ppLanguage";
                case "GridViewGroupFooter_MinFunction":
                    return "ppLanguage";
                case "GridViewGroupFooter_MaxFunction":
                    return "ppLanguage";
                case "GridViewGroupFooter_AverageFunction":
                    return "ppLanguage";
                case "GridViewGroupFooter_CustomAggregateFunction":
                    return "ppLanguage";
                // Unmatched keys break rather than return, which leaves the base call below as the
                // single fallback path.
                default:
                    break;
            }
            // The base lookup supplies Telerik's stock text for every key not matched above.
            return base.GetStringOverride(key);
        }
    }
}
