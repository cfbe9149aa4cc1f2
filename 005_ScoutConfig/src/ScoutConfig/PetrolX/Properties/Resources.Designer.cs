namespace ScoutConfig.PetrolX.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и проч.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScoutConfig.PetrolX.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Частота, Гц.
        /// </summary>
        public static string CalibrationView_FrqCaption {
            get {
                return ResourceManager.GetString("CalibrationView_FrqCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уровень, л.
        /// </summary>
        public static string CalibrationView_LitreCaption {
            get {
                return ResourceManager.GetString("CalibrationView_LitreCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные ЛЛС, л.
        /// </summary>
        public static string CalibrationView_LLSCaption {
            get {
                return ResourceManager.GetString("CalibrationView_LLSCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PrivaDor, л.
        /// </summary>
        public static string CalibrationView_PrivaDorCaption {
            get {
                return ResourceManager.GetString("CalibrationView_PrivaDorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение при пустом баке, Гц.
        /// </summary>
        public static string FrqSettingsView_EmptyValue {
            get {
                return ResourceManager.GetString("FrqSettingsView_EmptyValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение при полном баке, Гц.
        /// </summary>
        public static string FrqSettingsView_FullValue {
            get {
                return ResourceManager.GetString("FrqSettingsView_FullValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подтяжка к питанию.
        /// </summary>
        public static string FrqSettingsView_PullUp {
            get {
                return ResourceManager.GetString("FrqSettingsView_PullUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время следующего опроса.
        /// </summary>
        public static string FuelView_DataAquisitionTime {
            get {
                return ResourceManager.GetString("FuelView_DataAquisitionTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ненадежное значение уровня.
        /// </summary>
        public static string FuelView_LevelNotStable {
            get {
                return ResourceManager.GetString("FuelView_LevelNotStable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежное значение уровня.
        /// </summary>
        public static string FuelView_LevelStable {
            get {
                return ResourceManager.GetString("FuelView_LevelStable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Измеренное значение.
        /// </summary>
        public static string FuelView_MeasuredValue {
            get {
                return ResourceManager.GetString("FuelView_MeasuredValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные датчика частоты, Гц.
        /// </summary>
        public static string FuelViewModel_FuelViewModel_Frequency {
            get {
                return ResourceManager.GetString("FuelViewModel_FuelViewModel_Frequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные ЛЛС, л.
        /// </summary>
        public static string FuelViewModel_FuelViewModel_LLS {
            get {
                return ResourceManager.GetString("FuelViewModel_FuelViewModel_LLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные с PrivaDor, л.
        /// </summary>
        public static string FuelViewModel_FuelViewModel_PrivaDor {
            get {
                return ResourceManager.GetString("FuelViewModel_FuelViewModel_PrivaDor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение не стабилизировано.
        /// </summary>
        public static string FuelViewModel_IsNotStable_Caption {
            get {
                return ResourceManager.GetString("FuelViewModel_IsNotStable_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение стабилизировано.
        /// </summary>
        public static string FuelViewModel_IsStable_Caption {
            get {
                return ResourceManager.GetString("FuelViewModel_IsStable_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помощь.
        /// </summary>
        public static string HelpButton_Tooltip {
            get {
                return ResourceManager.GetString("HelpButton_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поиск датчика DUT+.
        /// </summary>
        public static string MainView_SearchDUT {
            get {
                return ResourceManager.GetString("MainView_SearchDUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DUT+ не найден.
        /// </summary>
        public static string MainView_SearchDUTNetNumber {
            get {
                return ResourceManager.GetString("MainView_SearchDUTNetNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки..
        /// </summary>
        public static string MainViewModel_Title {
            get {
                return ResourceManager.GetString("MainViewModel_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        public static string MainWindow_Close {
            get {
                return ResourceManager.GetString("MainWindow_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Искать.
        /// </summary>
        public static string MainWindow_FindNext {
            get {
                return ResourceManager.GetString("MainWindow_FindNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Измерения уровня топлива.
        /// </summary>
        public static string MainWindow_FuelViewCaption {
            get {
                return ResourceManager.GetString("MainWindow_FuelViewCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помощь.
        /// </summary>
        public static string MainWindow_Help {
            get {
                return ResourceManager.GetString("MainWindow_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Лог.
        /// </summary>
        public static string MainWindow_Log {
            get {
                return ResourceManager.GetString("MainWindow_Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление данных.
        /// </summary>
        public static string MainWindow_Refresh {
            get {
                return ResourceManager.GetString("MainWindow_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки.
        /// </summary>
        public static string MainWindow_Settings {
            get {
                return ResourceManager.GetString("MainWindow_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение при полном баке.
        /// </summary>
        public static string OmnicommSetting_MaxValue {
            get {
                return ResourceManager.GetString("OmnicommSetting_MaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение при пустом баке.
        /// </summary>
        public static string OmnicommSetting_MinValue {
            get {
                return ResourceManager.GetString("OmnicommSetting_MinValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сетевой адрес на шине ЛЛС.
        /// </summary>
        public static string OmnicommSetting_NetNumber {
            get {
                return ResourceManager.GetString("OmnicommSetting_NetNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DUT+.
        /// </summary>
        public static string PetrolXActivator_Name_PetrolX {
            get {
                return ResourceManager.GetString("PetrolXActivator_Name_PetrolX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в работе с валидатором. Возможно значение для проверки задано не верно..
        /// </summary>
        public static string PetrolXParameterValidator_CheckIsValid_WrongWalidatorException {
            get {
                return ResourceManager.GetString("PetrolXParameterValidator_CheckIsValid_WrongWalidatorException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Коэф. фильтрации.
        /// </summary>
        public static string Settings_Filtration {
            get {
                return ResourceManager.GetString("Settings_Filtration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нижний порог, %.
        /// </summary>
        public static string SettingsView_BottomThreshold {
            get {
                return ResourceManager.GetString("SettingsView_BottomThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Калибровка.
        /// </summary>
        public static string SettingsView_Calibrate {
            get {
                return ResourceManager.GetString("SettingsView_Calibrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Информация о подключенном датчике.
        /// </summary>
        public static string SettingsView_ConnectedSensorInformation {
            get {
                return ResourceManager.GetString("SettingsView_ConnectedSensorInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установить как пустой бак.
        /// </summary>
        public static string SettingsView_Empty {
            get {
                return ResourceManager.GetString("SettingsView_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Коэфф. фильтрации.
        /// </summary>
        public static string SettingsView_FiltrationCoefficient {
            get {
                return ResourceManager.GetString("SettingsView_FiltrationCoefficient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные с датчика частоты.
        /// </summary>
        public static string SettingsView_Frequency {
            get {
                return ResourceManager.GetString("SettingsView_Frequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установить как полный бак.
        /// </summary>
        public static string SettingsView_Full {
            get {
                return ResourceManager.GetString("SettingsView_Full", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение при полном баке.
        /// </summary>
        public static string SettingsView_MaxValue {
            get {
                return ResourceManager.GetString("SettingsView_MaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порог измерений, л.
        /// </summary>
        public static string SettingsView_MeasurementThreshold {
            get {
                return ResourceManager.GetString("SettingsView_MeasurementThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение при пустом баке.
        /// </summary>
        public static string SettingsView_MinValue {
            get {
                return ResourceManager.GetString("SettingsView_MinValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сетевой адрес.
        /// </summary>
        public static string SettingsView_NetNumber {
            get {
                return ResourceManager.GetString("SettingsView_NetNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки вывода данных.
        /// </summary>
        public static string SettingsView_OutputSettings {
            get {
                return ResourceManager.GetString("SettingsView_OutputSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновить прошивку.
        /// </summary>
        public static string SettingsView_UpdateFirmware {
            get {
                return ResourceManager.GetString("SettingsView_UpdateFirmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Верхний порог, %.
        /// </summary>
        public static string SettingsView_UpperThreshold {
            get {
                return ResourceManager.GetString("SettingsView_UpperThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Записать настройки.
        /// </summary>
        public static string SettingsView_WriteSettings {
            get {
                return ResourceManager.GetString("SettingsView_WriteSettings", resourceCulture);
            }
        }
    }
}
