namespace Scout.Infrastructure.Client.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Russian {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Russian() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Infrastructure.Client.Properties.Russian", typeof(Russian).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActivateRow {
            get {
                return ResourceManager.GetString("ActivateRow", resourceCulture);
            }
        }
        
        public static string Auto_hide {
            get {
                return ResourceManager.GetString("Auto_hide", resourceCulture);
            }
        }
        
        public static string BeginEdit {
            get {
                return ResourceManager.GetString("BeginEdit", resourceCulture);
            }
        }
        
        public static string BeginInsert {
            get {
                return ResourceManager.GetString("BeginInsert", resourceCulture);
            }
        }
        
        public static string CancelCellEdit {
            get {
                return ResourceManager.GetString("CancelCellEdit", resourceCulture);
            }
        }
        
        public static string CancelRowEdit {
            get {
                return ResourceManager.GetString("CancelRowEdit", resourceCulture);
            }
        }
        
        public static string Client_Configuration_ExtensionTable_ExtensionId {
            get {
                return ResourceManager.GetString("Client_Configuration_ExtensionTable_ExtensionId", resourceCulture);
            }
        }
        
        public static string Client_Configuration_IsUniversal {
            get {
                return ResourceManager.GetString("Client_Configuration_IsUniversal", resourceCulture);
            }
        }
        
        public static string Client_Configuration_TerminalsMaxCount {
            get {
                return ResourceManager.GetString("Client_Configuration_TerminalsMaxCount", resourceCulture);
            }
        }
        
        public static string Client_Configuration_UnitsMaxCount {
            get {
                return ResourceManager.GetString("Client_Configuration_UnitsMaxCount", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string CollapseHierarchyItem {
            get {
                return ResourceManager.GetString("CollapseHierarchyItem", resourceCulture);
            }
        }
        
        public static string CommitEdit {
            get {
                return ResourceManager.GetString("CommitEdit", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationText {
            get {
                return ResourceManager.GetString("DeleteConfirmationText", resourceCulture);
            }
        }
        
        public static string DeleteConfirmationTitle {
            get {
                return ResourceManager.GetString("DeleteConfirmationTitle", resourceCulture);
            }
        }
        
        public static string Dockable {
            get {
                return ResourceManager.GetString("Dockable", resourceCulture);
            }
        }
        
        public static string ExpandHierarchyItem {
            get {
                return ResourceManager.GetString("ExpandHierarchyItem", resourceCulture);
            }
        }
        
        public static string ExtendSelectionToCurrentUnit {
            get {
                return ResourceManager.GetString("ExtendSelectionToCurrentUnit", resourceCulture);
            }
        }
        
        public static string Floating {
            get {
                return ResourceManager.GetString("Floating", resourceCulture);
            }
        }
        
        public static string GeoZoneControllerNewGeoZone {
            get {
                return ResourceManager.GetString("GeoZoneControllerNewGeoZone", resourceCulture);
            }
        }
        
        public static string GridViewClearFilter {
            get {
                return ResourceManager.GetString("GridViewClearFilter", resourceCulture);
            }
        }
        
        public static string GridViewFilter {
            get {
                return ResourceManager.GetString("GridViewFilter", resourceCulture);
            }
        }
        
        public static string GridViewFilterAnd {
            get {
                return ResourceManager.GetString("GridViewFilterAnd", resourceCulture);
            }
        }
        
        public static string GridViewFilterContains {
            get {
                return ResourceManager.GetString("GridViewFilterContains", resourceCulture);
            }
        }
        
        public static string GridViewFilterDoesNotContain {
            get {
                return ResourceManager.GetString("GridViewFilterDoesNotContain", resourceCulture);
            }
        }
        
        public static string GridViewFilterEndsWith {
            get {
                return ResourceManager.GetString("GridViewFilterEndsWith", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsContainedIn {
            get {
                return ResourceManager.GetString("GridViewFilterIsContainedIn", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsGreaterThan {
            get {
                return ResourceManager.GetString("GridViewFilterIsGreaterThan", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsGreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsGreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsLessThan {
            get {
                return ResourceManager.GetString("GridViewFilterIsLessThan", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsLessThanOrEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsLessThanOrEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterIsNotEqualTo {
            get {
                return ResourceManager.GetString("GridViewFilterIsNotEqualTo", resourceCulture);
            }
        }
        
        public static string GridViewFilterMatchCase {
            get {
                return ResourceManager.GetString("GridViewFilterMatchCase", resourceCulture);
            }
        }
        
        public static string GridViewFilterOr {
            get {
                return ResourceManager.GetString("GridViewFilterOr", resourceCulture);
            }
        }
        
        public static string GridViewFilterSelectAll {
            get {
                return ResourceManager.GetString("GridViewFilterSelectAll", resourceCulture);
            }
        }
        
        public static string GridViewFilterShowRowsWithValueThat {
            get {
                return ResourceManager.GetString("GridViewFilterShowRowsWithValueThat", resourceCulture);
            }
        }
        
        public static string GridViewFilterStartsWith {
            get {
                return ResourceManager.GetString("GridViewFilterStartsWith", resourceCulture);
            }
        }
        
        public static string GridViewGroupPanelText {
            get {
                return ResourceManager.GetString("GridViewGroupPanelText", resourceCulture);
            }
        }
        
        public static string GridViewGroupPanelTopTextGrouped {
            get {
                return ResourceManager.GetString("GridViewGroupPanelTopTextGrouped", resourceCulture);
            }
        }
        
        public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        public static string LoadFileSettings_DefaultTooHugeFileMessage {
            get {
                return ResourceManager.GetString("LoadFileSettings_DefaultTooHugeFileMessage", resourceCulture);
            }
        }
        
        public static string LoadFileSettings_FileIsNotImage {
            get {
                return ResourceManager.GetString("LoadFileSettings_FileIsNotImage", resourceCulture);
            }
        }
        
        public static string LoadFileSettings_ImageIsMoreThen100KbMessage {
            get {
                return ResourceManager.GetString("LoadFileSettings_ImageIsMoreThen100KbMessage", resourceCulture);
            }
        }
        
        public static string MapPaneHeader {
            get {
                return ResourceManager.GetString("MapPaneHeader", resourceCulture);
            }
        }
        
        public static string MapPresetZoomLevelCity {
            get {
                return ResourceManager.GetString("MapPresetZoomLevelCity", resourceCulture);
            }
        }
        
        public static string MapPresetZoomLevelNeighborhood {
            get {
                return ResourceManager.GetString("MapPresetZoomLevelNeighborhood", resourceCulture);
            }
        }
        
        public static string MapPresetZoomLevelRegion {
            get {
                return ResourceManager.GetString("MapPresetZoomLevelRegion", resourceCulture);
            }
        }
        
        public static string MapPresetZoomLevelState {
            get {
                return ResourceManager.GetString("MapPresetZoomLevelState", resourceCulture);
            }
        }
        
        public static string MapPresetZoomLevelWorld {
            get {
                return ResourceManager.GetString("MapPresetZoomLevelWorld", resourceCulture);
            }
        }
        
        public static string MapRoadCommand {
            get {
                return ResourceManager.GetString("MapRoadCommand", resourceCulture);
            }
        }
        
        public static string MoveDown {
            get {
                return ResourceManager.GetString("MoveDown", resourceCulture);
            }
        }
        
        public static string MoveLeft {
            get {
                return ResourceManager.GetString("MoveLeft", resourceCulture);
            }
        }
        
        public static string MoveNext {
            get {
                return ResourceManager.GetString("MoveNext", resourceCulture);
            }
        }
        
        public static string MovePrevious {
            get {
                return ResourceManager.GetString("MovePrevious", resourceCulture);
            }
        }
        
        public static string MoveRight {
            get {
                return ResourceManager.GetString("MoveRight", resourceCulture);
            }
        }
        
        public static string MoveUp {
            get {
                return ResourceManager.GetString("MoveUp", resourceCulture);
            }
        }
        
        public static string SelectCurrentItem {
            get {
                return ResourceManager.GetString("SelectCurrentItem", resourceCulture);
            }
        }
        
        public static string SelectCurrentUnit {
            get {
                return ResourceManager.GetString("SelectCurrentUnit", resourceCulture);
            }
        }
        
        public static string Tabbed_document {
            get {
                return ResourceManager.GetString("Tabbed_document", resourceCulture);
            }
        }
    }
}
