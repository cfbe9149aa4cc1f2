namespace ScoutConfig.Main.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScoutConfig.Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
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
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] _1 {
            get {
                object obj = ResourceManager.GetObject("_1", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на All rights reserved.
        /// </summary>
        public static string About_AllRightsReservedText {
            get {
                return ResourceManager.GetString("About_AllRightsReservedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Copyright © 2010 All rights reserved..
        /// </summary>
        public static string About_CopyrightText {
            get {
                return ResourceManager.GetString("About_CopyrightText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Все права защищены.
        /// </summary>
        public static string AboutAllRightsReserved {
            get {
                return ResourceManager.GetString("AboutAllRightsReserved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на О программе.
        /// </summary>
        public static string AboutForm_About {
            get {
                return ResourceManager.GetString("AboutForm_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия.
        /// </summary>
        public static string AboutForm_Version {
            get {
                return ResourceManager.GetString("AboutForm_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Производитель.
        /// </summary>
        public static string AboutWindow_ManufacturerContact {
            get {
                return ResourceManager.GetString("AboutWindow_ManufacturerContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Системное ПО.
        /// </summary>
        public static string AboutWindow_Product {
            get {
                return ResourceManager.GetString("AboutWindow_Product", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] AccelStep {
            get {
                object obj = ResourceManager.GetObject("AccelStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] AlarmStep {
            get {
                object obj = ResourceManager.GetObject("AlarmStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] BeeperStep {
            get {
                object obj = ResourceManager.GetObject("BeeperStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пожалуйста, подождите....
        /// </summary>
        public static string BusyIndicator_Text {
            get {
                return ResourceManager.GetString("BusyIndicator_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Fill.
        /// </summary>
        public static string ButtonColumn_Fill {
            get {
                return ResourceManager.GetString("ButtonColumn_Fill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Добавить.
        /// </summary>
        public static string CalibrationWindow_btnAddCaption {
            get {
                return ResourceManager.GetString("CalibrationWindow_btnAddCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить.
        /// </summary>
        public static string CalibrationWindow_btnRemoveCaption {
            get {
                return ResourceManager.GetString("CalibrationWindow_btnRemoveCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Начать.
        /// </summary>
        public static string CalibrationWindow_btnStartCaption {
            get {
                return ResourceManager.GetString("CalibrationWindow_btnStartCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Стоп.
        /// </summary>
        public static string CalibrationWindow_btnStopCaption {
            get {
                return ResourceManager.GetString("CalibrationWindow_btnStopCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найден ни один порт, выбранный для калибровки. Выберите, пожалуйста, настройки порта в разделе настроек порта датчиков..
        /// </summary>
        public static string CalibrationWindow_CheckPortToCalibration {
            get {
                return ResourceManager.GetString("CalibrationWindow_CheckPortToCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Литры.
        /// </summary>
        public static string CalibrationWindow_FillCalibrationGrid_LiterColumnName {
            get {
                return ResourceManager.GetString("CalibrationWindow_FillCalibrationGrid_LiterColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные порта.
        /// </summary>
        public static string CalibrationWindow_LitrQuantity {
            get {
                return ResourceManager.GetString("CalibrationWindow_LitrQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Источник.
        /// </summary>
        public static string CalibrationWindow_SourceValue {
            get {
                return ResourceManager.GetString("CalibrationWindow_SourceValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Для продолжения калибровки необходимо открыть хотя бы один последовательный порт (COM порты), указанный в конфигурации терминала
        ///Закрыть окно &quot;Калибровка&quot;?
        ///
        ///&quot;Да&quot; — закрыть окно;
        ///&quot;Нет&quot; — продолжить калибровку..
        /// </summary>
        public static string CalibrationWindow_StartCalibration {
            get {
                return ResourceManager.GetString("CalibrationWindow_StartCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Название файла.
        /// </summary>
        public static string CalibrationWindow_txtCaption {
            get {
                return ResourceManager.GetString("CalibrationWindow_txtCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Закрытие окна калибровки.
        /// </summary>
        public static string CalibrationWindow_Window_Closing {
            get {
                return ResourceManager.GetString("CalibrationWindow_Window_Closing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить результаты калибровки перед закрытием?
        ///
        ///&quot;Да&quot; — закрыть окно и сохранить результаты;
        ///&quot;Нет&quot; — закрыть окно калибровки без сохранения результатов.
        /// </summary>
        public static string CalibrationWindow_Window_Closing_SavePortConfigurationQuestion {
            get {
                return ResourceManager.GetString("CalibrationWindow_Window_Closing_SavePortConfigurationQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное значение шага.
        /// </summary>
        public static string CalibrationWindow_WrongStepValue {
            get {
                return ResourceManager.GetString("CalibrationWindow_WrongStepValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отметить как вычисляемый.
        /// </summary>
        public static string ChartsWireValues_ChechedValues {
            get {
                return ResourceManager.GetString("ChartsWireValues_ChechedValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные фильтра.
        /// </summary>
        public static string ChartsWireValues_FilterData {
            get {
                return ResourceManager.GetString("ChartsWireValues_FilterData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Фильтр.
        /// </summary>
        public static string ChartsWireValues_Fltr {
            get {
                return ResourceManager.GetString("ChartsWireValues_Fltr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние порта.
        /// </summary>
        public static string ChartsWireValues_PortState {
            get {
                return ResourceManager.GetString("ChartsWireValues_PortState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Источник.
        /// </summary>
        public static string ChartsWireValues_Source {
            get {
                return ResourceManager.GetString("ChartsWireValues_Source", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные источника.
        /// </summary>
        public static string ChartsWireValues_SourceData {
            get {
                return ResourceManager.GetString("ChartsWireValues_SourceData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ожидание данных.
        /// </summary>
        public static string ChartWireValues_Waitingfordata {
            get {
                return ResourceManager.GetString("ChartWireValues_Waitingfordata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные не отправлены.
        /// </summary>
        public static string ConfigurationClientService_DataNotSended {
            get {
                return ResourceManager.GetString("ConfigurationClientService_DataNotSended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на  подключено!
        /// </summary>
        public static string ConfigurationClientService_DeviceConnect {
            get {
                return ResourceManager.GetString("ConfigurationClientService_DeviceConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на  отключено!
        /// </summary>
        public static string ConfigurationClientService_DeviceDisconnect {
            get {
                return ResourceManager.GetString("ConfigurationClientService_DeviceDisconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройки приложения....
        /// </summary>
        public static string ConnectionTypeWindow_btnAppPreferencesCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_btnAppPreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Закрыть.
        /// </summary>
        public static string ConnectionTypeWindow_btnCloseCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_btnCloseCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ОК.
        /// </summary>
        public static string ConnectionTypeWindow_btnOKCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_btnOKCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Список отсортирован по порядку добавления. Возможно задать порт вручную, нажав 2 раза по нужной записи и внеся необходимые данные.
        /// </summary>
        public static string ConnectionTypeWindow_btnUpdateComPortListTip {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_btnUpdateComPortListTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Определить тип подключения к серверу.
        /// </summary>
        public static string ConnectionTypeWindow_CheckConnectionType {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_CheckConnectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Проверка типа подключения....
        /// </summary>
        public static string ConnectionTypeWindow_CheckingTypeOfConnection {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_CheckingTypeOfConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сервер с такими настройками не найден. Удалить профиль?
        ///
        ///&quot;Да&quot; — удалить профиль,
        ///&quot;Нет&quot; — не удалять профиль..
        /// </summary>
        public static string ConnectionTypeWindow_ConnectionTypeWindow_RemoveServerPreferences {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ConnectionTypeWindow_RemoveServerPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сервер с такими настройками не найден. Создать профиль?
        ///
        /// &quot;Да&quot; - создать профиль.
        ///&quot;Нет&quot; - не создавать профиль..
        /// </summary>
        public static string ConnectionTypeWindow_ConnectionTypeWindow_SaveServerPreferences {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ConnectionTypeWindow_SaveServerPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Системные.
        /// </summary>
        public static string ConnectionTypeWindow_ConnectionTypeWindowStandartPreferences {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ConnectionTypeWindowStandartPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Попытка подключения к серверу....
        /// </summary>
        public static string ConnectionTypeWindow_ConnectToServer {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ConnectToServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Определение типа подключения.
        /// </summary>
        public static string ConnectionTypeWindow_ConnectTypeChecking {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ConnectTypeChecking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Язык интерфейса.
        /// </summary>
        public static string ConnectionTypeWindow_grbLanguage_Title {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbLanguage_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на &quot;Локальные&quot; настройки.
        /// </summary>
        public static string ConnectionTypeWindow_grbLocalPreferencesCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbLocalPreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на &quot;Серверные&quot; настройки.
        /// </summary>
        public static string ConnectionTypeWindow_grbServerPreferencesCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbServerPreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выбор источника конфигурирования.
        /// </summary>
        public static string ConnectionTypeWindow_grbTypeOfConnectionCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbTypeOfConnectionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на COM порт.
        /// </summary>
        public static string ConnectionTypeWindow_lblComPortCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblComPortCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Язык.
        /// </summary>
        public static string ConnectionTypeWindow_lblLanguage_Caption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblLanguage_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя пользователя:.
        /// </summary>
        public static string ConnectionTypeWindow_lblLoginCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblLoginCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пароль:.
        /// </summary>
        public static string ConnectionTypeWindow_lblPasswordCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblPasswordCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на IP сервера.
        /// </summary>
        public static string ConnectionTypeWindow_lblServerIPCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblServerIPCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Порт.
        /// </summary>
        public static string ConnectionTypeWindow_lblServerPortCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblServerPortCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Профили.
        /// </summary>
        public static string ConnectionTypeWindow_lblServerProfileCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblServerProfileCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Проверка доступности COM порта.
        /// </summary>
        public static string ConnectionTypeWindow_OpenComPort {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_OpenComPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Открыть основное окно.
        /// </summary>
        public static string ConnectionTypeWindow_OpenMainWindow {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_OpenMainWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Открытие порта....
        /// </summary>
        public static string ConnectionTypeWindow_OpenPort {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_OpenPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим локального подключения/сохранения конфигурации.
        /// </summary>
        public static string ConnectionTypeWindow_rbLocalCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_rbLocalCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим подключения/сохранения конфигурации через сервер.
        /// </summary>
        public static string ConnectionTypeWindow_rbServerCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_rbServerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим подключения к серверу.
        /// </summary>
        public static string ConnectionTypeWindow_rbVirtualCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_rbVirtualCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Попытка подключения к серверу.
        /// </summary>
        public static string ConnectionTypeWindow_ServerConnect {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ServerConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на При подключении к серверу произошла ошибка.
        /// </summary>
        public static string ConnectionTypeWindow_ServerConnectError {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ServerConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Создана новая запись сервера.
        /// </summary>
        public static string ConnectionTypeWindow_ServerExist {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ServerExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Подключение к серверу....
        /// </summary>
        public static string ConnectionTypeWindow_ServerPreferencesSave {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ServerPreferencesSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите профиль....
        /// </summary>
        public static string ConnectionTypeWindow_ServerProfilies {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ServerProfilies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройка терминала.
        /// </summary>
        public static string ConnectionTypeWindow_TerminalConfigurator {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_TerminalConfigurator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] CountStep {
            get {
                object obj = ResourceManager.GetObject("CountStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] CrashSensorStep {
            get {
                object obj = ResourceManager.GetObject("CrashSensorStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на БОРТОВОЙ.
        /// </summary>
        public static string CreateWireGridImage_OnBoard {
            get {
                return ResourceManager.GetString("CreateWireGridImage_OnBoard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выбранная проволока является источником.
        /// </summary>
        public static string DataPackExtension_DataPackExtension_IsSource {
            get {
                return ResourceManager.GetString("DataPackExtension_DataPackExtension_IsSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для этого устройства данные не были получены.
        ///		.
        /// </summary>
        public static string DeviceInformation_NoData {
            get {
                return ResourceManager.GetString("DeviceInformation_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] devices {
            get {
                object obj = ResourceManager.GetObject("devices", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] DimmerBeamStep {
            get {
                object obj = ResourceManager.GetObject("DimmerBeamStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] DiscreteStep {
            get {
                object obj = ResourceManager.GetObject("DiscreteStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] DriveStyleStep {
            get {
                object obj = ResourceManager.GetObject("DriveStyleStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] EngineSpeedStep {
            get {
                object obj = ResourceManager.GetObject("EngineSpeedStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Укажите значение корректно..
        /// </summary>
        public static string EnterNumberCorrectly {
            get {
                return ResourceManager.GetString("EnterNumberCorrectly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на &quot;Тип ошибки&quot;.
        /// </summary>
        public static string ErrorLogClass_ErrorString {
            get {
                return ResourceManager.GetString("ErrorLogClass_ErrorString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дата события.
        /// </summary>
        public static string EventLogView_EventDate {
            get {
                return ResourceManager.GetString("EventLogView_EventDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить.
        /// </summary>
        public static string EventLogView_EventRefreshButton {
            get {
                return ResourceManager.GetString("EventLogView_EventRefreshButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Время события.
        /// </summary>
        public static string EventLogView_EventTime {
            get {
                return ResourceManager.GetString("EventLogView_EventTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип события.
        /// </summary>
        public static string EventLogView_EventType {
            get {
                return ResourceManager.GetString("EventLogView_EventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Индекс.
        /// </summary>
        public static string EventLogView_Index {
            get {
                return ResourceManager.GetString("EventLogView_Index", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол.
        /// </summary>
        public static string EventLogView_Protocol {
            get {
                return ResourceManager.GetString("EventLogView_Protocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отправитель.
        /// </summary>
        public static string EventLogView_Sender {
            get {
                return ResourceManager.GetString("EventLogView_Sender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщение.
        /// </summary>
        public static string EventLogView_Text {
            get {
                return ResourceManager.GetString("EventLogView_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Время события.
        /// </summary>
        public static string EventLogView_Time {
            get {
                return ResourceManager.GetString("EventLogView_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] FinallyStep {
            get {
                object obj = ResourceManager.GetObject("FinallyStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] FirmWareStep {
            get {
                object obj = ResourceManager.GetObject("FirmWareStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] FuelLevelStep {
            get {
                object obj = ResourceManager.GetObject("FuelLevelStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] FuelRateStep {
            get {
                object obj = ResourceManager.GetObject("FuelRateStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] IdDataStep {
            get {
                object obj = ResourceManager.GetObject("IdDataStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Трансмиссионные.
        /// </summary>
        public static string IdentityFileView_Attachments {
            get {
                return ResourceManager.GetString("IdentityFileView_Attachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Идентификация.
        /// </summary>
        public static string IdentityFileView_Identity {
            get {
                return ResourceManager.GetString("IdentityFileView_Identity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные идентификации на АЗС.
        /// </summary>
        public static string IdentityFileView_IdentityCaption {
            get {
                return ResourceManager.GetString("IdentityFileView_IdentityCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Идентификация на АЗС.
        /// </summary>
        public static string IdentityFileView_IdentityOnFueler {
            get {
                return ResourceManager.GetString("IdentityFileView_IdentityOnFueler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Мастер-карта.
        /// </summary>
        public static string IdentityFileView_MasterCard {
            get {
                return ResourceManager.GetString("IdentityFileView_MasterCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на 1.
        /// </summary>
        public static string IdentityFileView_Output1 {
            get {
                return ResourceManager.GetString("IdentityFileView_Output1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на 2.
        /// </summary>
        public static string IdentityFileView_Output2 {
            get {
                return ResourceManager.GetString("IdentityFileView_Output2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на 3.
        /// </summary>
        public static string IdentityFileView_Output3 {
            get {
                return ResourceManager.GetString("IdentityFileView_Output3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на 4.
        /// </summary>
        public static string IdentityFileView_Output4 {
            get {
                return ResourceManager.GetString("IdentityFileView_Output4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Белый список RFID меток.
        /// </summary>
        public static string IdentityFileViewModel_IdentityFileViewModel_WiteListCaption {
            get {
                return ResourceManager.GetString("IdentityFileViewModel_IdentityFileViewModel_WiteListCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] IgnitionStep {
            get {
                object obj = ResourceManager.GetObject("IgnitionStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файлы изображений.
        /// </summary>
        public static string ImageFileType {
            get {
                return ResourceManager.GetString("ImageFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Добавить.
        /// </summary>
        public static string LargePortView_btnAddSensorCaption {
            get {
                return ResourceManager.GetString("LargePortView_btnAddSensorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Невозможно удалить датчик.
        /// </summary>
        public static string LargePortView_BtnDeleteSensorClick_CantDeleteSensor {
            get {
                return ResourceManager.GetString("LargePortView_BtnDeleteSensorClick_CantDeleteSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить датчик.
        /// </summary>
        public static string LargePortView_BtnDeleteSensorClick_DeleteSensor {
            get {
                return ResourceManager.GetString("LargePortView_BtnDeleteSensorClick_DeleteSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить.
        /// </summary>
        public static string LargePortView_btnRemoveSensorCaption {
            get {
                return ResourceManager.GetString("LargePortView_btnRemoveSensorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Датчики.
        /// </summary>
        public static string LargePortView_SensorCaption {
            get {
                return ResourceManager.GetString("LargePortView_SensorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Локальное подключение.
        /// </summary>
        public static string LocalActivator_Name_Local {
            get {
                return ResourceManager.GetString("LocalActivator_Name_Local", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка! Нет данных для создания файла..
        /// </summary>
        public static string LogView_NoDataToCreateLogFile {
            get {
                return ResourceManager.GetString("LogView_NoDataToCreateLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Применить.
        /// </summary>
        public static string MainPreferencesTableView_UseCaption {
            get {
                return ResourceManager.GetString("MainPreferencesTableView_UseCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Устанавливается из интерфейса.
        /// </summary>
        public static string MainPreferenceTable_SetByUser {
            get {
                return ResourceManager.GetString("MainPreferenceTable_SetByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип базы данных.
        /// </summary>
        public static string MainStrings_TypeCaption {
            get {
                return ResourceManager.GetString("MainStrings_TypeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на От конца.
        /// </summary>
        public static string MainWindow_AutoScroll {
            get {
                return ResourceManager.GetString("MainWindow_AutoScroll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Определить тип подключения.
        /// </summary>
        public static string MainWindow_btnCheckConnectTypeCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnCheckConnectTypeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Справка.
        /// </summary>
        public static string MainWindow_btnHelpCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnHelpCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим &quot;Стенд&quot;.
        /// </summary>
        public static string MainWindow_btnOnlineMode {
            get {
                return ResourceManager.GetString("MainWindow_btnOnlineMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить состояние.
        /// </summary>
        public static string MainWindow_btnRefreshCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnRefreshCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить.
        /// </summary>
        public static string MainWindow_btnRefreshState {
            get {
                return ResourceManager.GetString("MainWindow_btnRefreshState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сброс.
        /// </summary>
        public static string MainWindow_btnResetCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnResetCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменить пароль.
        /// </summary>
        public static string MainWindow_btnSetPasswordCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnSetPasswordCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить ПО.
        /// </summary>
        public static string MainWindow_btnUpdateFirmWareCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnUpdateFirmWareCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать системные настр. и конфигурацию…
        /// </summary>
        public static string MainWindow_btnWriteBothPreferencesCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnWriteBothPreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать системные настройки…
        /// </summary>
        public static string MainWindow_btnWriteMainPreferencesCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnWriteMainPreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать конфигурацию…
        /// </summary>
        public static string MainWindow_btnWriteWirePreferencesCaption {
            get {
                return ResourceManager.GetString("MainWindow_btnWriteWirePreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Калибровка.
        /// </summary>
        public static string MainWindow_Calibration {
            get {
                return ResourceManager.GetString("MainWindow_Calibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Операция прервана пользователем.
        /// </summary>
        public static string MainWindow_CancelTask {
            get {
                return ResourceManager.GetString("MainWindow_CancelTask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Невозможно использовать кабель для конфигурирования. Эта функция доступна только уровню администратора..
        /// </summary>
        public static string MainWindow_CanConfig {
            get {
                return ResourceManager.GetString("MainWindow_CanConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не удается удалить файл. Данные в этом файле могут быть повреждены..
        /// </summary>
        public static string MainWindow_CantDeleteFile {
            get {
                return ResourceManager.GetString("MainWindow_CantDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Невозможно открыть порт. Повторите попытку позже или попробуйте изменить настройки порта в файле конфигурации приложения..
        /// </summary>
        public static string MainWindow_CantOpenComPort {
            get {
                return ResourceManager.GetString("MainWindow_CantOpenComPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Смена пароля терминала.
        /// </summary>
        public static string MainWindow_ChangeDevicePassword {
            get {
                return ResourceManager.GetString("MainWindow_ChangeDevicePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Очистить лог данных.
        /// </summary>
        public static string MainWindow_ClearLog {
            get {
                return ResourceManager.GetString("MainWindow_ClearLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Закрыть.
        /// </summary>
        public static string MainWindow_Close {
            get {
                return ResourceManager.GetString("MainWindow_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл профиля конфигурации (.config).
        /// </summary>
        public static string MainWindow_ConfigProfileFile {
            get {
                return ResourceManager.GetString("MainWindow_ConfigProfileFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дата создания.
        /// </summary>
        public static string MainWindow_CreateDate {
            get {
                return ResourceManager.GetString("MainWindow_CreateDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Время создания.
        /// </summary>
        public static string MainWindow_CreateTime {
            get {
                return ResourceManager.GetString("MainWindow_CreateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Необходимо выбрать терминал для загрузки прошивки..
        /// </summary>
        public static string MainWindow_CurrentDevice_CheckedTerminalID {
            get {
                return ResourceManager.GetString("MainWindow_CurrentDevice_CheckedTerminalID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись данных.
        /// </summary>
        public static string MainWindow_DataLog {
            get {
                return ResourceManager.GetString("MainWindow_DataLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись данных.
        /// </summary>
        public static string MainWindow_DataLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_DataLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отладочные сообщения.
        /// </summary>
        public static string MainWindow_DebugMessagesPanel {
            get {
                return ResourceManager.GetString("MainWindow_DebugMessagesPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл регистрации устройства (.btrlog).
        /// </summary>
        public static string MainWindow_DeviceEventLogFileType {
            get {
                return ResourceManager.GetString("MainWindow_DeviceEventLogFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл профиля устройства (.profile).
        /// </summary>
        public static string MainWindow_DeviceProfileFile {
            get {
                return ResourceManager.GetString("MainWindow_DeviceProfileFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип устройства.
        /// </summary>
        public static string MainWindow_DeviceType {
            get {
                return ResourceManager.GetString("MainWindow_DeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись эмуляции.
        /// </summary>
        public static string MainWindow_EmulationLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_EmulationLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запуск эмуляции.
        /// </summary>
        public static string MainWindow_EmulationStart {
            get {
                return ResourceManager.GetString("MainWindow_EmulationStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запуск эмуляции невозможен.
        ///Отсутствуют файлы лога или конфигурации эмуляции. Обратитесь к разработчикам ПО..
        /// </summary>
        public static string MainWindow_EmulationStartError {
            get {
                return ResourceManager.GetString("MainWindow_EmulationStartError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введите пароль устройства.
        /// </summary>
        public static string MainWindow_EnterDevicePassword {
            get {
                return ResourceManager.GetString("MainWindow_EnterDevicePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введите новый идентификатор устройства.
        /// </summary>
        public static string MainWindow_EnterNewDeviceID {
            get {
                return ResourceManager.GetString("MainWindow_EnterNewDeviceID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введите новый пароль устройства.
        /// </summary>
        public static string MainWindow_EnterNewPassword {
            get {
                return ResourceManager.GetString("MainWindow_EnterNewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введите старый пароль устройства.
        /// </summary>
        public static string MainWindow_EnterOldPassword {
            get {
                return ResourceManager.GetString("MainWindow_EnterOldPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Событие.
        /// </summary>
        public static string MainWindow_Event {
            get {
                return ResourceManager.GetString("MainWindow_Event", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Журнал событий.
        /// </summary>
        public static string MainWindow_EventLog {
            get {
                return ResourceManager.GetString("MainWindow_EventLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Приложение не может открыть указанный файл..
        /// </summary>
        public static string MainWindow_FileNotFound {
            get {
                return ResourceManager.GetString("MainWindow_FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отмененная операция чтения файла..
        /// </summary>
        public static string MainWindow_FileReadError {
            get {
                return ResourceManager.GetString("MainWindow_FileReadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия ПО.
        /// </summary>
        public static string MainWindow_FirmwareVersionCaption {
            get {
                return ResourceManager.GetString("MainWindow_FirmwareVersionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на для.
        /// </summary>
        public static string MainWindow_For {
            get {
                return ResourceManager.GetString("MainWindow_For", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на С выбранных устройств нельзя конфигурировать все…
        /// </summary>
        public static string MainWindow_FromSelectedDevicesNoAllDevicesCanConfig {
            get {
                return ResourceManager.GetString("MainWindow_FromSelectedDevicesNoAllDevicesCanConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Форма для генерации сообщений.
        /// </summary>
        public static string MainWindow_Generator {
            get {
                return ResourceManager.GetString("MainWindow_Generator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрос лога событий.
        /// </summary>
        public static string MainWindow_GetEventsLog {
            get {
                return ResourceManager.GetString("MainWindow_GetEventsLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Список терминалов успешно получен..
        /// </summary>
        public static string MainWindow_GetTerminalList {
            get {
                return ResourceManager.GetString("MainWindow_GetTerminalList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Получить список виртуальных терминалов?
        ///
        ///&quot;Да&quot; — получить список виртуальных и реальных терминалов,
        ///&quot;Нет&quot; — получить список только реальных терминалов..
        /// </summary>
        public static string MainWindow_GeVirtualTerminalsQuestion {
            get {
                return ResourceManager.GetString("MainWindow_GeVirtualTerminalsQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия аппаратной платформы.
        /// </summary>
        public static string MainWindow_HardwareVersion {
            get {
                return ResourceManager.GetString("MainWindow_HardwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия аппаратного обеспечения.
        /// </summary>
        public static string MainWindow_HardwareVersionCaption {
            get {
                return ResourceManager.GetString("MainWindow_HardwareVersionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Информация.
        /// </summary>
        public static string MainWindow_Information {
            get {
                return ResourceManager.GetString("MainWindow_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нажмите клавишу первого ввода.
        /// </summary>
        public static string MainWindow_InputPorts {
            get {
                return ResourceManager.GetString("MainWindow_InputPorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Лог файл (.log).
        /// </summary>
        public static string MainWindow_LogFileType {
            get {
                return ResourceManager.GetString("MainWindow_LogFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Скрипт.
        /// </summary>
        public static string MainWindow_LogicScript {
            get {
                return ResourceManager.GetString("MainWindow_LogicScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись лога.
        /// </summary>
        public static string MainWindow_LogRecord {
            get {
                return ResourceManager.GetString("MainWindow_LogRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Воспроизведение лога.
        /// </summary>
        public static string MainWindow_LogReportPlayer {
            get {
                return ResourceManager.GetString("MainWindow_LogReportPlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Скрипты LUA (*.lua). 
        /// </summary>
        public static string MainWindow_LuaFileFilter {
            get {
                return ResourceManager.GetString("MainWindow_LuaFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Измеренное.
        /// </summary>
        public static string MainWindow_MeashureValue {
            get {
                return ResourceManager.GetString("MainWindow_MeashureValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сеть.
        /// </summary>
        public static string MainWindow_NetCaption {
            get {
                return ResourceManager.GetString("MainWindow_NetCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сетевое логирование.
        /// </summary>
        public static string MainWindow_NetDataLog {
            get {
                return ResourceManager.GetString("MainWindow_NetDataLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сетевое логирование.
        /// </summary>
        public static string MainWindow_NetDataLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_NetDataLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внешний номер.
        /// </summary>
        public static string MainWindow_NetNumbet {
            get {
                return ResourceManager.GetString("MainWindow_NetNumbet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найден ни один тип доступного подключения..
        /// </summary>
        public static string MainWindow_NoConnection {
            get {
                return ResourceManager.GetString("MainWindow_NoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает операцию Перезаписать системные настройки и конфигурацию!.
        /// </summary>
        public static string MainWindow_NoTerminalsToWriteBothPreferences {
            get {
                return ResourceManager.GetString("MainWindow_NoTerminalsToWriteBothPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает операциию конфигурирования!.
        /// </summary>
        public static string MainWindow_NoTransportToBothPreferences {
            get {
                return ResourceManager.GetString("MainWindow_NoTransportToBothPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает операцию обновления ПО!.
        /// </summary>
        public static string MainWindow_NoTransportToFwUpdate {
            get {
                return ResourceManager.GetString("MainWindow_NoTransportToFwUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает операцию Перезаписать системные настройки!.
        /// </summary>
        public static string MainWindow_NoTransportToMainPreferences {
            get {
                return ResourceManager.GetString("MainWindow_NoTransportToMainPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает операцию сброса!.
        /// </summary>
        public static string MainWindow_NoTransportToReset {
            get {
                return ResourceManager.GetString("MainWindow_NoTransportToReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает изменение пароля!.
        /// </summary>
        public static string MainWindow_NoTransportToSetPassword {
            get {
                return ResourceManager.GetString("MainWindow_NoTransportToSetPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из указанных терминалов не поддерживает перезапись конфигурации!.
        /// </summary>
        public static string MainWindow_NoTransportToWirePreferences {
            get {
                return ResourceManager.GetString("MainWindow_NoTransportToWirePreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на У вас не выбрано устройств для калибровки..
        /// </summary>
        public static string MainWindow_OnbtnCalibrationOne_Click_NoDeviceChecked {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnCalibrationOne_Click_NoDeviceChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для начала калибровки измените настройки каждого порта для правильной калибровки и откройте COM порт..
        /// </summary>
        public static string MainWindow_OnbtnCalibrationOne_Click_NoPortPrefrerences {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnCalibrationOne_Click_NoPortPrefrerences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Установить соединения с устройством прежде чем изменять режим работы.
        /// </summary>
        public static string MainWindow_OnbtnChangeWorkModeNoConnection {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnChangeWorkModeNoConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите устройство для смены режима работы.
        /// </summary>
        public static string MainWindow_OnbtnChangeWorkModeNoDeviceQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnChangeWorkModeNoDeviceQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменить режим работы.
        /// </summary>
        public static string MainWindow_OnbtnChangeWorkModeTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnChangeWorkModeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Укажиите устройство для получения списка терминалов.
        /// </summary>
        public static string MainWindow_OnbtnGetEventsLog_Click_NoDeviceChecked {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnGetEventsLog_Click_NoDeviceChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрос списка терминалов.
        /// </summary>
        public static string MainWindow_OnbtnGetEventsLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnGetEventsLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Установите соединение для изменения режима работы.
        /// </summary>
        public static string MainWindow_OnbtnLogReport_Click_CantFindConnection {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnLogReport_Click_CantFindConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите устройство для смены режима работы.
        /// </summary>
        public static string MainWindow_OnbtnLogReport_Click_NoDeviceChecked {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnLogReport_Click_NoDeviceChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись лога.
        /// </summary>
        public static string MainWindow_OnbtnLogReport_Click_RecordStateTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnLogReport_Click_RecordStateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Остановка записи.
        /// </summary>
        public static string MainWindow_OnbtnLogReport_Click_ToStopRecordCaption {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnLogReport_Click_ToStopRecordCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на В списке имеются устройства, которые не будут перезагружены. Продолжить получение списка терминалов?
        ///
        ///&quot;Да&quot; — выполнить перезагрузку терминалов,
        ///&quot;Нет&quot; — отменить перезагрузку..
        /// </summary>
        public static string MainWindow_OnbtnReset_Click_HaveTerminalsNotBeResetQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnReset_Click_HaveTerminalsNotBeResetQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выполнить сброс у отмеченных терминалов (количество терминалов: ТХТ)
        ///
        ///&quot;Да&quot; — выполнить перезагрузку терминалов,
        ///&quot;Нет&quot; — отменить перезагрузку..
        /// </summary>
        public static string MainWindow_OnbtnReset_Click_ManyDeviceQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnReset_Click_ManyDeviceQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на На данный момент нет терминалов готовых для сброса.
        /// </summary>
        public static string MainWindow_OnbtnReset_Click_NoChecedTerminals {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnReset_Click_NoChecedTerminals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выполнить сброс для выбранного терминала (идентификационный номер: ???)
        ///
        ///&quot;Да&quot; — выполнить перезагрузку,
        ///&quot;Нет&quot; — отменить перезагрузку..
        /// </summary>
        public static string MainWindow_OnbtnReset_Click_OneDeviceQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnReset_Click_OneDeviceQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрещено восстановление профиля устройства..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_Forbidden {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_Forbidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Невозможно неизвестен список возможностей устройства, для которых был создан файл профиля..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownCapabilities {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownCapabilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неизвестное устройство, для которого создан файл профиля..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownProfileDevice {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownProfileDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл профиля создан для устройства другого типа.
        ///Загруженная конфигурация может быть некорректной..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_WrongDeviceType {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_WrongDeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл профиля создан для устройства с версией ПО, отличной от версии ПО на подключенном устройстве.
        ///Загруженная конфигурация может быть некорректной..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_WrongFirmareVersion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_WrongFirmareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл профиля создан для устройства с версией аппаратного обеспечения, отличной от версии аппаратного обеспечения подключенного устройства.
        ///Загруженная конфигурация может быть некорректной..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_WrongHardwareVersion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_WrongHardwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверная длина конфигурационного профиля. Загруженная конфигурация может быть некорректной..
        /// </summary>
        public static string MainWindow_OnbtnRestoreDeviceProfile_Click_WrongLenght {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnRestoreDeviceProfile_Click_WrongLenght", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите устройство для сохранения лога.
        /// </summary>
        public static string MainWindow_OnbtnSaveEventsLog_Click_NoDeviceChecked {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSaveEventsLog_Click_NoDeviceChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет данных о событии для выбранного устройства. Запросите события с устройства..
        /// </summary>
        public static string MainWindow_OnbtnSaveEventsLog_Click_NoEventData {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSaveEventsLog_Click_NoEventData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменить текущий идентификатор на новый (   =&gt;   )?.
        /// </summary>
        public static string MainWindow_OnbtnSetID_Click_Device {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSetID_Click_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пожалуйста, отметьте в списке терминал для смены его ID.
        /// </summary>
        public static string MainWindow_OnbtnSetID_Click_NoDeviceChecked {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSetID_Click_NoDeviceChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Недопустимый серийный номер..
        /// </summary>
        public static string MainWindow_OnbtnSetID_Click_WrongID {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSetID_Click_WrongID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменить пароль у выбранного устройства?.
        /// </summary>
        public static string MainWindow_OnbtnSetPassword_Click_ChangeQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSetPassword_Click_ChangeQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Укажите устройство для смены пароля..
        ///Нажмите &quot;Да&quot; чтобы выбрать каждый терминал по очереди..
        /// </summary>
        public static string MainWindow_OnbtnSetPassword_Click_NoDeviceCheckedQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnSetPassword_Click_NoDeviceCheckedQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить прошивку у выбранных терминалов (кол-во выбранных терминалов: X)?.
        /// </summary>
        public static string MainWindow_OnbtnUpdateFirmWare_Click_QuestionForManyDevices {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnUpdateFirmWare_Click_QuestionForManyDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Текущий список терминалов пуст. Нажмите кнопку Обновить для предварительного получения списка перед началом обновления прошивки.
        /// </summary>
        public static string MainWindow_OnbtnUpdateFirmWare_NoTerminalsChecked {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnUpdateFirmWare_NoTerminalsChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить прошивку у требуемого устройства??.
        /// </summary>
        public static string MainWindow_OnbtnUpdateFirmWare_QuestionCanUpdate {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnUpdateFirmWare_QuestionCanUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить прошивку у выбранного устройства? (идентификационный номер: ???)
        ///
        ///&quot;Да&quot; — выполнить обновление ПО,
        ///&quot;Нет&quot; — отменить обновление ПО. .
        /// </summary>
        public static string MainWindow_OnbtnUpdateFirmWare_QuestionForOneDevice {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnUpdateFirmWare_QuestionForOneDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновление прошивки.
        /// </summary>
        public static string MainWindow_OnbtnUpdateFirmWareTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnUpdateFirmWareTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для начала конфигурирования установите соединение и укажите устройство.
        /// </summary>
        public static string MainWindow_OnbtnWriteBothPreferences_ConfigDeviceAtFirst {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteBothPreferences_ConfigDeviceAtFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите устройство для перезаписи конфигурации и системных настроек..
        /// </summary>
        public static string MainWindow_OnbtnWriteBothPreferences_NoSelectDeviceInformation {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteBothPreferences_NoSelectDeviceInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать системные настройки для порта &quot;PortX&quot; устройства ?.
        /// </summary>
        public static string MainWindow_OnbtnWriteBothPreferences_YouWantWritePortPreferencesQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteBothPreferences_YouWantWritePortPreferencesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать системные настройки и конфигурацию для выбранных терминалов ?.
        /// </summary>
        public static string MainWindow_OnbtnWriteBothPreferences_YoWantWritePortsPreferences {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteBothPreferences_YoWantWritePortsPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезапись системных настроек и конфигурации.
        /// </summary>
        public static string MainWindow_OnbtnWriteBothPreferencesTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteBothPreferencesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ни один из терминалов не может быть сконфигурирован.
        ///Возможно, вами не выбраны устройства..
        /// </summary>
        public static string MainWindow_OnbtnWriteMainPreferences_NoTerminalsToWriteMainPreferences {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteMainPreferences_NoTerminalsToWriteMainPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезапись системных настроек.
        /// </summary>
        public static string MainWindow_OnbtnWriteMainPreferencesTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteMainPreferencesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для начала конфигурирования, установите соединение и укажите устройство.
        /// </summary>
        public static string MainWindow_OnbtnWriteWirePreferences_ConfigDeviceAtFirst {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteWirePreferences_ConfigDeviceAtFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите устройство для перезаписи конфигурации.
        /// </summary>
        public static string MainWindow_OnbtnWriteWirePreferences_NoSelectDeviceInformation {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteWirePreferences_NoSelectDeviceInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать системные настройки порта &quot;PortX&quot; выбранного терминала?.
        /// </summary>
        public static string MainWindow_OnbtnWriteWirePreferences_YouWantWritePortPreferencesQuestion {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteWirePreferences_YouWantWritePortPreferencesQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезаписать конфигурацию выбранных терминалов?.
        /// </summary>
        public static string MainWindow_OnbtnWriteWirePreferences_YoWantWritePortsPreferences {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteWirePreferences_YoWantWritePortsPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перезапись конфигурации.
        /// </summary>
        public static string MainWindow_OnbtnWriteWirePreferencesTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnbtnWriteWirePreferencesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на On landed.
        /// </summary>
        public static string MainWindow_OnlineEventLog {
            get {
                return ResourceManager.GetString("MainWindow_OnlineEventLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на On landed.
        /// </summary>
        public static string MainWindow_OnlineEventLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_OnlineEventLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Онлайн проверки.
        /// </summary>
        public static string MainWindow_OnlineTest {
            get {
                return ResourceManager.GetString("MainWindow_OnlineTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Укажите файл скрипта с логикой стенда....
        /// </summary>
        public static string MainWindow_OpenScriptFile {
            get {
                return ResourceManager.GetString("MainWindow_OpenScriptFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ПОРТ.
        /// </summary>
        public static string MainWindow_Port {
            get {
                return ResourceManager.GetString("MainWindow_Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Порт.
        /// </summary>
        public static string MainWindow_Ports {
            get {
                return ResourceManager.GetString("MainWindow_Ports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Системный.
        /// </summary>
        public static string MainWindow_Preference {
            get {
                return ResourceManager.GetString("MainWindow_Preference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Системные устройства.
        /// </summary>
        public static string MainWindow_Preferences {
            get {
                return ResourceManager.GetString("MainWindow_Preferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Предупреждение.
        /// </summary>
        public static string MainWindow_Preferences_Warning {
            get {
                return ResourceManager.GetString("MainWindow_Preferences_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить в файл текущую конфигурацию.
        /// </summary>
        public static string MainWindow_ProfileSave {
            get {
                return ResourceManager.GetString("MainWindow_ProfileSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол.
        /// </summary>
        public static string MainWindow_Protocol {
            get {
                return ResourceManager.GetString("MainWindow_Protocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить.
        /// </summary>
        public static string MainWindow_Refresh {
            get {
                return ResourceManager.GetString("MainWindow_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Восстановить конфигурацию устройства из файла.
        /// </summary>
        public static string MainWindow_RestoreDeviceProfile {
            get {
                return ResourceManager.GetString("MainWindow_RestoreDeviceProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Открыть.
        /// </summary>
        public static string MainWindow_RestoreEventsLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_RestoreEventsLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Открыть.
        /// </summary>
        public static string MainWindow_RestoreLog {
            get {
                return ResourceManager.GetString("MainWindow_RestoreLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Конфигурация.
        /// </summary>
        public static string MainWindow_rgvTerminals_ConfigurationBtn {
            get {
                return ResourceManager.GetString("MainWindow_rgvTerminals_ConfigurationBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файлы журналов Scout (.btxlog).
        /// </summary>
        public static string MainWindow_SaveDataLogFile {
            get {
                return ResourceManager.GetString("MainWindow_SaveDataLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить настройки панелей.
        /// </summary>
        public static string MainWindow_SaveDocking {
            get {
                return ResourceManager.GetString("MainWindow_SaveDocking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить.
        /// </summary>
        public static string MainWindow_SaveEventsLogTitle {
            get {
                return ResourceManager.GetString("MainWindow_SaveEventsLogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить.
        /// </summary>
        public static string MainWindow_SaveLog {
            get {
                return ResourceManager.GetString("MainWindow_SaveLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Скрипт.
        /// </summary>
        public static string MainWindow_ScriptCaption {
            get {
                return ResourceManager.GetString("MainWindow_ScriptCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Результат выполнения Lua-скрипта.
        /// </summary>
        public static string MainWindow_ScriptViewHeader {
            get {
                return ResourceManager.GetString("MainWindow_ScriptViewHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Стенд.
        /// </summary>
        public static string MainWindow_ScriptViewTitle {
            get {
                return ResourceManager.GetString("MainWindow_ScriptViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Получить Виртуальные терминалы.
        /// </summary>
        public static string MainWindow_SendGetTerminalListToServer_Virtuals {
            get {
                return ResourceManager.GetString("MainWindow_SendGetTerminalListToServer_Virtuals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ID.
        /// </summary>
        public static string MainWindow_SerialId {
            get {
                return ResourceManager.GetString("MainWindow_SerialId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Загрузить предустановленный список событий.
        /// </summary>
        public static string MainWindow_SetDefaultEventsText {
            get {
                return ResourceManager.GetString("MainWindow_SetDefaultEventsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Смена идентификации.
        /// </summary>
        public static string MainWindow_SetIDTitle {
            get {
                return ResourceManager.GetString("MainWindow_SetIDTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Смена пароля.
        /// </summary>
        public static string MainWindow_SetPassword {
            get {
                return ResourceManager.GetString("MainWindow_SetPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Установите хотя бы один COM порт в конфигурации терминала и откройте указанный СОМ порт..
        /// </summary>
        public static string MainWindow_ShowCalibrationWindow_NoCalibrationPorts {
            get {
                return ResourceManager.GetString("MainWindow_ShowCalibrationWindow_NoCalibrationPorts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Калибровка.
        /// </summary>
        public static string MainWindow_ShowCalibrationWindowCaption {
            get {
                return ResourceManager.GetString("MainWindow_ShowCalibrationWindowCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Показывать данные.
        /// </summary>
        public static string MainWindow_ShowOnlyData {
            get {
                return ResourceManager.GetString("MainWindow_ShowOnlyData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Показывать ошибки.
        /// </summary>
        public static string MainWindow_ShowOnlyError {
            get {
                return ResourceManager.GetString("MainWindow_ShowOnlyError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отладочный скрипт.
        /// </summary>
        public static string MainWindow_StandManagerScriptSmallFile {
            get {
                return ResourceManager.GetString("MainWindow_StandManagerScriptSmallFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние.
        /// </summary>
        public static string MainWindow_StateCaption {
            get {
                return ResourceManager.GetString("MainWindow_StateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение.
        /// </summary>
        public static string MainWindow_Task_Comments {
            get {
                return ResourceManager.GetString("MainWindow_Task_Comments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Локальный.
        /// </summary>
        public static string MainWindow_Task_Local_Terminal {
            get {
                return ResourceManager.GetString("MainWindow_Task_Local_Terminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Серверный.
        /// </summary>
        public static string MainWindow_Task_Server_Terminal {
            get {
                return ResourceManager.GetString("MainWindow_Task_Server_Terminal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип.
        /// </summary>
        public static string MainWindow_Task_Type {
            get {
                return ResourceManager.GetString("MainWindow_Task_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Задачи.
        /// </summary>
        public static string MainWindow_Tasks {
            get {
                return ResourceManager.GetString("MainWindow_Tasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Терминалы.
        /// </summary>
        public static string MainWindow_TerminalList {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Подключение.
        /// </summary>
        public static string MainWindow_TerminalList_Connected {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ..
        /// </summary>
        public static string MainWindow_TerminalList_Firm {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList_Firm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Гос. знак.
        /// </summary>
        public static string MainWindow_TerminalList_GosNumber {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList_GosNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Группа.
        /// </summary>
        public static string MainWindow_TerminalList_Group {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим.
        /// </summary>
        public static string MainWindow_TerminalList_Mode {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на № SIM-карты.
        /// </summary>
        public static string MainWindow_TerminalList_SimNumber {
            get {
                return ResourceManager.GetString("MainWindow_TerminalList_SimNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сброс терминалов.
        /// </summary>
        public static string MainWindow_TerminalReset {
            get {
                return ResourceManager.GetString("MainWindow_TerminalReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Текстовые файлы (.txt).
        /// </summary>
        public static string MainWindow_TextFileType {
            get {
                return ResourceManager.GetString("MainWindow_TextFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Конфигуратор.
        /// </summary>
        public static string MainWindow_Title {
            get {
                return ResourceManager.GetString("MainWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Handling.
        /// </summary>
        public static string MainWindow_Trying {
            get {
                return ResourceManager.GetString("MainWindow_Trying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип.
        /// </summary>
        public static string MainWindow_TypeCaption {
            get {
                return ResourceManager.GetString("MainWindow_TypeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить прошивку.
        /// </summary>
        public static string MainWindow_UpdateFirmWare {
            get {
                return ResourceManager.GetString("MainWindow_UpdateFirmWare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файл прошивки (.apz).
        /// </summary>
        public static string MainWindow_UpdateFirmWareFileType {
            get {
                return ResourceManager.GetString("MainWindow_UpdateFirmWareFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение.
        /// </summary>
        public static string MainWindow_Value {
            get {
                return ResourceManager.GetString("MainWindow_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Длина порта должна быть меньше, чем значение проволоки.
        /// </summary>
        public static string MainWindow_ValueShouldBeSmaller {
            get {
                return ResourceManager.GetString("MainWindow_ValueShouldBeSmaller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия.
        /// </summary>
        public static string MainWindow_VersionCaption {
            get {
                return ResourceManager.GetString("MainWindow_VersionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим работы.
        /// </summary>
        public static string MainWindow_WorkMode {
            get {
                return ResourceManager.GetString("MainWindow_WorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Файлы Scout XML (.xml).
        /// </summary>
        public static string MainWindow_XMLFileType {
            get {
                return ResourceManager.GetString("MainWindow_XMLFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки с контактами производителя.
        /// </summary>
        public static string Manufacturer_Tel {
            get {
                return ResourceManager.GetString("Manufacturer_Tel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Центрировать.
        /// </summary>
        public static string MapView_Center {
            get {
                return ResourceManager.GetString("MapView_Center", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Источник.
        /// </summary>
        public static string MapView_SourceTitle {
            get {
                return ResourceManager.GetString("MapView_SourceTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] MechanismPositionStateStep {
            get {
                object obj = ResourceManager.GetObject("MechanismPositionStateStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите проволоку в таблице конфигурации для настроек порта, указанного под схемой; нажмите на схему изображения для выбора порта конфигурирования..
        /// </summary>
        public static string MyPortImageToolTipView_WirePortImageText {
            get {
                return ResourceManager.GetString("MyPortImageToolTipView_WirePortImageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Начать калибровку.
        /// </summary>
        public static string MyTerminalPanel_btnCalibrationCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnCalibrationCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменить режим работы.
        /// </summary>
        public static string MyTerminalPanel_btnChangeWorkModeCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnChangeWorkModeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запись лога.
        /// </summary>
        public static string MyTerminalPanel_btnLogReportCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnLogReportCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Лог.
        /// </summary>
        public static string MyTerminalPanel_btnOpenLogReportCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnOpenLogReportCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Восстановить профиль с устройства.
        /// </summary>
        public static string MyTerminalPanel_btnRestoreDeviceProfileCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnRestoreDeviceProfileCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Восстановить настройки окна.
        /// </summary>
        public static string MyTerminalPanel_btnRestoreDockingCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnRestoreDockingCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить профиль.
        /// </summary>
        public static string MyTerminalPanel_btnSaveDeviceProfileCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnSaveDeviceProfileCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить размеры окна.
        /// </summary>
        public static string MyTerminalPanel_btnSaveDockingCaption {
            get {
                return ResourceManager.GetString("MyTerminalPanel_btnSaveDockingCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перевести в режим &quot;Калибровка&quot;.
        /// </summary>
        public static string MyTerminalPanel_SetWorkModeCalibration {
            get {
                return ResourceManager.GetString("MyTerminalPanel_SetWorkModeCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перевести в режим &quot;Работа&quot;.
        /// </summary>
        public static string MyTerminalPanel_SetWorkModeWork {
            get {
                return ResourceManager.GetString("MyTerminalPanel_SetWorkModeWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] NavigationMileageStep {
            get {
                object obj = ResourceManager.GetObject("NavigationMileageStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NoImage {
            get {
                object obj = ResourceManager.GetObject("NoImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NotConnected {
            get {
                object obj = ResourceManager.GetObject("NotConnected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] onlineCheck {
            get {
                object obj = ResourceManager.GetObject("onlineCheck", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] OnlineCheckReportTemplate {
            get {
                object obj = ResourceManager.GetObject("OnlineCheckReportTemplate", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запретить датчики.
        /// </summary>
        public static string OutputProtocolView_Disable {
            get {
                return ResourceManager.GetString("OutputProtocolView_Disable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Разрешить датчики.
        /// </summary>
        public static string OutputProtocolView_Enable {
            get {
                return ResourceManager.GetString("OutputProtocolView_Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Припарковался.
        /// </summary>
        public static string OutputProtocolView_Parked {
            get {
                return ResourceManager.GetString("OutputProtocolView_Parked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отправить в стенд.
        /// </summary>
        public static string OutputProtocolView_Send {
            get {
                return ResourceManager.GetString("OutputProtocolView_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отправка сообщения выбранным терминалам..
        /// </summary>
        public static string OutputProtocolView_SendMessage {
            get {
                return ResourceManager.GetString("OutputProtocolView_SendMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Перевести в режим &quot;Припарковался&quot;.
        /// </summary>
        public static string OutputProtocolView_SetHorizon {
            get {
                return ResourceManager.GetString("OutputProtocolView_SetHorizon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] SatellitesStep {
            get {
                object obj = ResourceManager.GetObject("SatellitesStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на База данных приложения (*.s3db).
        /// </summary>
        public static string ScoutDataBase {
            get {
                return ResourceManager.GetString("ScoutDataBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите датчик в проволоке.
        /// </summary>
        public static string ScoutDevice_GetWireConfigTable_NoSensorsError {
            get {
                return ResourceManager.GetString("ScoutDevice_GetWireConfigTable_NoSensorsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Текст фильтра не указан..
        /// </summary>
        public static string SearchTextBox_EmptyContent {
            get {
                return ResourceManager.GetString("SearchTextBox_EmptyContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] SeatBeltStateStep {
            get {
                object obj = ResourceManager.GetObject("SeatBeltStateStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выберите подходящ325 файл..
        /// </summary>
        public static string SensorView_OnSensorButtonClick_Caption {
            get {
                return ResourceManager.GetString("SensorView_OnSensorButtonClick_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка открытия окна.
        /// </summary>
        public static string SensorView_OnSensorButtonClick_WindowException {
            get {
                return ResourceManager.GetString("SensorView_OnSensorButtonClick_WindowException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить.
        /// </summary>
        public static string SensorView_Save {
            get {
                return ResourceManager.GetString("SensorView_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Подключение к серверу.
        /// </summary>
        public static string ServerActivator_Name_Server {
            get {
                return ResourceManager.GetString("ServerActivator_Name_Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] ServerConnectionStep {
            get {
                object obj = ResourceManager.GetObject("ServerConnectionStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] ServerPortStep {
            get {
                object obj = ResourceManager.GetObject("ServerPortStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Добавить профиль....
        /// </summary>
        public static string SettingsWindow_AddServerProfile {
            get {
                return ResourceManager.GetString("SettingsWindow_AddServerProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Автоматически получать версии локального ПО и прошивки с сервера.
        /// </summary>
        public static string SettingsWindow_AutoRefreshLocalVersion {
            get {
                return ResourceManager.GetString("SettingsWindow_AutoRefreshLocalVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Закрыть.
        /// </summary>
        public static string SettingsWindow_Close {
            get {
                return ResourceManager.GetString("SettingsWindow_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Новый профиль.
        /// </summary>
        public static string SettingsWindow_CreateProfile {
            get {
                return ResourceManager.GetString("SettingsWindow_CreateProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Окно &quot;Запись данных&quot; открывается при старте приложения.
        /// </summary>
        public static string SettingsWindow_DataLogPanelVisible {
            get {
                return ResourceManager.GetString("SettingsWindow_DataLogPanelVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить текущий профиль?.
        /// </summary>
        public static string SettingsWindow_DeleteProfileQuestion {
            get {
                return ResourceManager.GetString("SettingsWindow_DeleteProfileQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введите название профиля.
        /// </summary>
        public static string SettingsWindow_EnterprofileName {
            get {
                return ResourceManager.GetString("SettingsWindow_EnterprofileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Окно &quot;Журнал событий&quot; открывается при старте приложения.
        /// </summary>
        public static string SettingsWindow_EventLogPanelVisible {
            get {
                return ResourceManager.GetString("SettingsWindow_EventLogPanelVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Полноэкранный интерфейс при запуске.
        /// </summary>
        public static string SettingsWindow_IsOpenedToFullScreenOnStart {
            get {
                return ResourceManager.GetString("SettingsWindow_IsOpenedToFullScreenOnStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Использовать профи стенд.
        /// </summary>
        public static string SettingsWindow_IsProfyStandPanel {
            get {
                return ResourceManager.GetString("SettingsWindow_IsProfyStandPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Устаревшая версия сервера.
        /// </summary>
        public static string SettingsWindow_IsServerVersion4 {
            get {
                return ResourceManager.GetString("SettingsWindow_IsServerVersion4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройки интерфейса.
        /// </summary>
        public static string SettingsWindow_IterfaceSettings {
            get {
                return ResourceManager.GetString("SettingsWindow_IterfaceSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Окно &quot;Сетевое логирование&quot; открывается при запуске приложения.
        /// </summary>
        public static string SettingsWindow_NetDataLogPanelVisible {
            get {
                return ResourceManager.GetString("SettingsWindow_NetDataLogPanelVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет выбранного профиля.
        /// </summary>
        public static string SettingsWindow_NoProfileNotification {
            get {
                return ResourceManager.GetString("SettingsWindow_NoProfileNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не загружать историю позиций.
        /// </summary>
        public static string SettingsWindow_NotLoadHistoryLater {
            get {
                return ResourceManager.GetString("SettingsWindow_NotLoadHistoryLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Панели зафиксированы.
        /// </summary>
        public static string SettingsWindow_PanelsFixed {
            get {
                return ResourceManager.GetString("SettingsWindow_PanelsFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Профиль с таким именем уже существует..
        /// </summary>
        public static string SettingsWindow_ProfileIsExist {
            get {
                return ResourceManager.GetString("SettingsWindow_ProfileIsExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить профиль.
        /// </summary>
        public static string SettingsWindow_ProfileRemove {
            get {
                return ResourceManager.GetString("SettingsWindow_ProfileRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на IP-адрес прокси:.
        /// </summary>
        public static string SettingsWindow_ProxyAddress {
            get {
                return ResourceManager.GetString("SettingsWindow_ProxyAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имя пользователя прокси:.
        /// </summary>
        public static string SettingsWindow_ProxyLogin {
            get {
                return ResourceManager.GetString("SettingsWindow_ProxyLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пароль прокси:.
        /// </summary>
        public static string SettingsWindow_ProxyPassword {
            get {
                return ResourceManager.GetString("SettingsWindow_ProxyPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Порт прокси:.
        /// </summary>
        public static string SettingsWindow_ProxyPort {
            get {
                return ResourceManager.GetString("SettingsWindow_ProxyPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройки прокси.
        /// </summary>
        public static string SettingsWindow_ProxySettings {
            get {
                return ResourceManager.GetString("SettingsWindow_ProxySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить профиль.
        /// </summary>
        public static string SettingsWindow_RemoveServerProfile {
            get {
                return ResourceManager.GetString("SettingsWindow_RemoveServerProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Профили.
        /// </summary>
        public static string SettingsWindow_ServerProfilies {
            get {
                return ResourceManager.GetString("SettingsWindow_ServerProfilies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Окно &quot;Панель управления стендом&quot; открывается при старте приложения.
        /// </summary>
        public static string SettingsWindow_StandPanelViewVisible {
            get {
                return ResourceManager.GetString("SettingsWindow_StandPanelViewVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройки приложения.
        /// </summary>
        public static string SettingsWindow_Title {
            get {
                return ResourceManager.GetString("SettingsWindow_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Использовать настройки прокси для соединения с сервером.
        /// </summary>
        public static string SettingsWindow_Use_proxy_Settings {
            get {
                return ResourceManager.GetString("SettingsWindow_Use_proxy_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Параметр:.
        /// </summary>
        public static string SharedStaticClass_Parameter {
            get {
                return ResourceManager.GetString("SharedStaticClass_Parameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить профиль.
        /// </summary>
        public static string SharedStaticClass_SaveDeviceProfile {
            get {
                return ResourceManager.GetString("SharedStaticClass_SaveDeviceProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найден файл для удаления..
        /// </summary>
        public static string SharedStaticClass_SaveDeviceProfile_CantDeleteFile {
            get {
                return ResourceManager.GetString("SharedStaticClass_SaveDeviceProfile_CantDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найден терминал для сохранения его профиля..
        /// </summary>
        public static string SharedStaticClass_SaveDeviceProfile_CantFindDevice {
            get {
                return ResourceManager.GetString("SharedStaticClass_SaveDeviceProfile_CantFindDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Профиль (*.PROFILE) .
        /// </summary>
        public static string SharedStaticClass_SaveDeviceProfile_FileType {
            get {
                return ResourceManager.GetString("SharedStaticClass_SaveDeviceProfile_FileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Профиль терминала успешно сохранен..
        /// </summary>
        public static string SharedStaticClass_SaveDeviceProfile_ProfileSaved {
            get {
                return ResourceManager.GetString("SharedStaticClass_SaveDeviceProfile_ProfileSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение.
        /// </summary>
        public static string SharedStaticClass_Value {
            get {
                return ResourceManager.GetString("SharedStaticClass_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Очистить вывод logic-скрипта и логи выполнения стенда.
        /// </summary>
        public static string StandManagerView_btnClearLog_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnClearLog.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Удалить отладочный файл (txt).
        /// </summary>
        public static string StandManagerView_btnDeleteScripFile_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnDeleteScripFile.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Остановить выполнение отладочного скрипта.
        /// </summary>
        public static string StandManagerView_btnEndScript_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnEndScript.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Открыть отладочный скрипт (txt, script).
        /// </summary>
        public static string StandManagerView_btnOpenScripFile_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnOpenScripFile.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пауза выполнения.
        /// </summary>
        public static string StandManagerView_btnPauseScript_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnPauseScript.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновить список скриптов стендов на сервере.
        /// </summary>
        public static string StandManagerView_btnRefreshScripts_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnRefreshScripts.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сохранить отладочный файл (txt).
        /// </summary>
        public static string StandManagerView_btnSaveScripts_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnSaveScripts.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Начать выполнение отладочного скрипта.
        /// </summary>
        public static string StandManagerView_btnStartScript_ToolTip {
            get {
                return ResourceManager.GetString("StandManagerView_btnStartScript.ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] TahoStep {
            get {
                object obj = ResourceManager.GetObject("TahoStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] TemperatureStep {
            get {
                object obj = ResourceManager.GetObject("TemperatureStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний датчик 1.
        /// </summary>
        public static string TerminalSenders_U_AW1 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_AW1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний датчик 2.
        /// </summary>
        public static string TerminalSenders_U_AW2 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_AW2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний датчик 3.
        /// </summary>
        public static string TerminalSenders_U_AW3 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_AW3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний датчик 4.
        /// </summary>
        public static string TerminalSenders_U_AW4 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_AW4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Канал CAN-шина.
        /// </summary>
        public static string TerminalSenders_U_CAN {
            get {
                return ResourceManager.GetString("TerminalSenders_U_CAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отладочный вывод процедуры конфигурирования.
        /// </summary>
        public static string TerminalSenders_U_CONFIG {
            get {
                return ResourceManager.GetString("TerminalSenders_U_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний считыватель 1.
        /// </summary>
        public static string TerminalSenders_U_CW1 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_CW1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний считыватель 2.
        /// </summary>
        public static string TerminalSenders_U_CW2 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_CW2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний считыватель 3.
        /// </summary>
        public static string TerminalSenders_U_CW3 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_CW3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренний считыватель 4.
        /// </summary>
        public static string TerminalSenders_U_CW4 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_CW4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отладочные сообщения конфигурационного драйвера (для отлова ошибок драйвера).
        /// </summary>
        public static string TerminalSenders_U_DEBUG {
            get {
                return ResourceManager.GetString("TerminalSenders_U_DEBUG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщения основного приложения уровня 2.2.
        /// </summary>
        public static string TerminalSenders_U_MAINAPP {
            get {
                return ResourceManager.GetString("TerminalSenders_U_MAINAPP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отладочный вывод процедуры обработки протокола АСМСТАНДАРТ.
        /// </summary>
        public static string TerminalSenders_U_MEASURELOG {
            get {
                return ResourceManager.GetString("TerminalSenders_U_MEASURELOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внешний номера данных.
        /// </summary>
        public static string TerminalSenders_U_MODEM {
            get {
                return ResourceManager.GetString("TerminalSenders_U_MODEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Источник сообщений не указан.
        /// </summary>
        public static string TerminalSenders_U_NODATA {
            get {
                return ResourceManager.GetString("TerminalSenders_U_NODATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщения данных не запрошены.
        /// </summary>
        public static string TerminalSenders_U_NOTASKED {
            get {
                return ResourceManager.GetString("TerminalSenders_U_NOTASKED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Проволока RS485_1 (устройство ДУТ).
        /// </summary>
        public static string TerminalSenders_U_RS485_1 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_RS485_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Проволока RS485_2 (устройство ДУТ).
        /// </summary>
        public static string TerminalSenders_U_RS485_2 {
            get {
                return ResourceManager.GetString("TerminalSenders_U_RS485_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщения накопления данных.
        /// </summary>
        public static string TerminalSenders_U_SCOUTDATA {
            get {
                return ResourceManager.GetString("TerminalSenders_U_SCOUTDATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренняя работа процедуры взаимодействия с модемом.
        /// </summary>
        public static string TerminalSenders_U_SMSENGINE {
            get {
                return ResourceManager.GetString("TerminalSenders_U_SMSENGINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол UART RS232.
        /// </summary>
        public static string TerminalSenders_U_UART {
            get {
                return ResourceManager.GetString("TerminalSenders_U_UART", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщения о перезапуске терминала.
        /// </summary>
        public static string TerminalSenders_U_WATCHDOG {
            get {
                return ResourceManager.GetString("TerminalSenders_U_WATCHDOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим работы терминала не установлен.
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_CLB {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_CLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Терминал получил команду на смену режима работы, но вошел на прежний режим работы.
        ///	Терминал стоит на калибровке?.
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_CMD {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_CMD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отсоединен.
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_Connection {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Терминал выключен.
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_OFF {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Получен ответ на смену режима с детекцией индикатора SLV–WRK или переполнения таймаута. Терминал готов к калибровке.
        ///	Если таймаут режима не достигнут, необходимо отправить команду смены режима.
        ///	Для терминала T17, находящегося в WRK+SLV не установлен режим работы.
        ///	Для изменения режема работы отправьте команду перехода в WRK или CLB..
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_SLV {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_SLV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ожидается ответ о подключении терминала к серверу.
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_WaitingConnection {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_WaitingConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим работы.
        /// </summary>
        public static string TerminalVirtualWorkModeStatuses_WRK {
            get {
                return ResourceManager.GetString("TerminalVirtualWorkModeStatuses_WRK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Время.
        /// </summary>
        public static string TimeCaption {
            get {
                return ResourceManager.GetString("TimeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Количество видимых спутников.
        /// </summary>
        public static string ToolTipConverter_Convert_SattelitesCount {
            get {
                return ResourceManager.GetString("ToolTipConverter_Convert_SattelitesCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] TotalFuelRateStep {
            get {
                object obj = ResourceManager.GetObject("TotalFuelRateStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованного ресурса типа System.Byte[].
        /// </summary>
        public static byte[] TotalRunStep {
            get {
                object obj = ResourceManager.GetObject("TotalRunStep", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Необходимо ввести значение между &quot;{0}&quot; и &quot;{1}&quot;.
        /// </summary>
        public static string ValueNeddBeetween {
            get {
                return ResourceManager.GetString("ValueNeddBeetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Смена имени COM порта.
        /// </summary>
        public static string VirtualActivator_Name_Virtual {
            get {
                return ResourceManager.GetString("VirtualActivator_Name_Virtual", resourceCulture);
            }
        }
    }
}
