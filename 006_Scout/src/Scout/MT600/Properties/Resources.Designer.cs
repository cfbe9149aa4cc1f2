namespace Scout.MT600.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ,ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.MT600.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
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
        ///   Поиск локализованной строки, похожей на AccelX (м/с/с).
        /// </summary>
        public static string AccelPack_Acceleration_X {
            get {
                return ResourceManager.GetString("AccelPack_Acceleration_X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на AccelY (м/с/с).
        /// </summary>
        public static string AccelPack_Acceleration_Y {
            get {
                return ResourceManager.GetString("AccelPack_Acceleration_Y", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на AccelZ (м/с/с).
        /// </summary>
        public static string AccelPack_Acceleration_Z {
            get {
                return ResourceManager.GetString("AccelPack_Acceleration_Z", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Боковое (<).
        /// </summary>
        public static string AccelToSidePack_ToShortString_AccelToSideLeft {
            get {
                return ResourceManager.GetString("AccelToSidePack_ToShortString_AccelToSideLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Боковое (>).
        /// </summary>
        public static string AccelToSidePack_ToShortString_AccelToSideRight {
            get {
                return ResourceManager.GetString("AccelToSidePack_ToShortString_AccelToSideRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Боковое (=).
        /// </summary>
        public static string AccelToSidePack_ToShortString_NoAccelToSide {
            get {
                return ResourceManager.GetString("AccelToSidePack_ToShortString_NoAccelToSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Вертикальное вниз(<).
        /// </summary>
        public static string AccelZPack_ToShortString_AccelDown {
            get {
                return ResourceManager.GetString("AccelZPack_ToShortString_AccelDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Вертильное вверх (>).
        /// </summary>
        public static string AccelZPack_ToShortString_AccelUp {
            get {
                return ResourceManager.GetString("AccelZPack_ToShortString_AccelUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Вертикальное (=).
        /// </summary>
        public static string AccelZPack_ToShortString_NoAccelZ {
            get {
                return ResourceManager.GetString("AccelZPack_ToShortString_NoAccelZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Опасное вождение (ASI15).
        /// </summary>
        public static string AccidentGostSensorState_ASI15 {
            get {
                return ResourceManager.GetString("AccidentGostSensorState_ASI15", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Опасное вождение, превышение лимита (ASI15EXCESS).
        /// </summary>
        public static string AccidentGostSensorState_ASI15_EXCESS {
            get {
                return ResourceManager.GetString("AccidentGostSensorState_ASI15_EXCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Срабатывание датчика &quot;Удар в заднюю часть&quot;
        ///  &quot;Удар в заднюю часть&quot;.
        /// </summary>
        public static string AccidentGostSensorState_BACK_COLLISION {
            get {
                return ResourceManager.GetString("AccidentGostSensorState_BACK_COLLISION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Срабатывание датчика &quot;Опрокидывание&quot;
        /// &quot;Опрокидывание&quot;.
        /// </summary>
        public static string AccidentGostSensorState_CAPSIZE {
            get {
                return ResourceManager.GetString("AccidentGostSensorState_CAPSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Срабатывание датчика &quot;Удар в переднюю часть&quot;
        /// &quot;Удар в переднюю часть&quot;.
        /// </summary>
        public static string AccidentGostSensorState_FRONT_COLLISION {
            get {
                return ResourceManager.GetString("AccidentGostSensorState_FRONT_COLLISION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Срабатывание датчика &quot;Боковой удар&quot;
        /// &quot;Боковой удар&quot;.
        /// </summary>
        public static string AccidentGostSensorState_SIDE_COLLISION {
            get {
                return ResourceManager.GetString("AccidentGostSensorState_SIDE_COLLISION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Адрес.
        /// </summary>
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние тревоги.
        /// </summary>
        public static string Alarm_state {
            get {
                return ResourceManager.GetString("Alarm_state", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тревога!.
        /// </summary>
        public static string AlarmStates_Alarm {
            get {
                return ResourceManager.GetString("AlarmStates_Alarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Норма.
        /// </summary>
        public static string AlarmStates_NoAlarm {
            get {
                return ResourceManager.GetString("AlarmStates_NoAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Высота (м).
        /// </summary>
        public static string Altitude {
            get {
                return ResourceManager.GetString("Altitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ответ.
        /// </summary>
        public static string Answer {
            get {
                return ResourceManager.GetString("Answer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрос.
        /// </summary>
        public static string AnswerErrorCodes_Ask {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_Ask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Команда выполняется: CommandInProcessing.
        /// </summary>
        public static string AnswerErrorCodes_CommandInProcessing {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_CommandInProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка при выполнении: ErrorInProcessing.
        /// </summary>
        public static string AnswerErrorCodes_ErrorInProcessing {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_ErrorInProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверные параметры InvalidParams.
        /// </summary>
        public static string AnswerErrorCodes_InvalidParams {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_InvalidParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрос не поддерживается Nask.
        /// </summary>
        public static string AnswerErrorCodes_Nask {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_Nask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Необходимо дополнить NeedAdds.
        /// </summary>
        public static string AnswerErrorCodes_NeedAdds {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_NeedAdds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет ответа NoAnswer.
        /// </summary>
        public static string AnswerErrorCodes_NoAnswer {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_NoAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет данных NoData.
        /// </summary>
        public static string AnswerErrorCodes_NoData {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на После записи настройки контроллер должен быть сброшен
        /// ResetNeeded.
        /// </summary>
        public static string AnswerErrorCodes_ResetNeeded {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_ResetNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сокет закрыт SocketClosed.
        /// </summary>
        public static string AnswerErrorCodes_SocketClosed {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_SocketClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Произошла неизвестная ошибка Uncknown.
        /// </summary>
        public static string AnswerErrorCodes_Uncknown {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_Uncknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка в типе файла UnknownFileType.
        /// </summary>
        public static string AnswerErrorCodes_UnknownFileType {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_UnknownFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неизвестное состояние UnknownState.
        /// </summary>
        public static string AnswerErrorCodes_UnknownState {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_UnknownState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверный пароль WrongPassword.
        /// </summary>
        public static string AnswerErrorCodes_WrongPassword {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_WrongPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Невозможно прочитать пакет.
        /// </summary>
        public static string BasePack_ReadPack_CantReadPack {
            get {
                return ResourceManager.GetString("BasePack_ReadPack_CantReadPack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для получения массива байт, пакет должен иметь настроенный
        /// транспортный протокол.
        /// </summary>
        public static string BasePack_ToByteArray_Pack_must_have_Transport_to_get_byte_Arrray {
            get {
                return ResourceManager.GetString("BasePack_ToByteArray_Pack_must_have_Transport_to_get_byte_Arrray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние фар.
        /// </summary>
        public static string BeamHeadlightsStatePack_BeamHeadlightsState {
            get {
                return ResourceManager.GetString("BeamHeadlightsStatePack_BeamHeadlightsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выключены.
        /// </summary>
        public static string BeamHeadlightsStatePack_BeamHeadlightsStates_OFF {
            get {
                return ResourceManager.GetString("BeamHeadlightsStatePack_BeamHeadlightsStates_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Включены.
        /// </summary>
        public static string BeamHeadlightsStatePack_BeamHeadlightsStates_ON {
            get {
                return ResourceManager.GetString("BeamHeadlightsStatePack_BeamHeadlightsStates_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Длительность.
        /// </summary>
        public static string BeepPack_BeepLength {
            get {
                return ResourceManager.GetString("BeepPack_BeepLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние.
        /// </summary>
        public static string BeepPack_BeepsNumber {
            get {
                return ResourceManager.GetString("BeepPack_BeepsNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пауза.
        /// </summary>
        public static string BeepPack_PauseLength {
            get {
                return ResourceManager.GetString("BeepPack_PauseLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Порт.
        /// </summary>
        public static string BeepPack_Port {
            get {
                return ResourceManager.GetString("BeepPack_Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия загрузчика.
        /// </summary>
        public static string BootloaderVersion {
            get {
                return ResourceManager.GetString("BootloaderVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сборка.
        /// </summary>
        public static string BuildNumber {
            get {
                return ResourceManager.GetString("BuildNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Параметр калибровки.
        /// </summary>
        public static string CalibrationParameter {
            get {
                return ResourceManager.GetString("CalibrationParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Can.
        /// </summary>
        public static string CanBase {
            get {
                return ResourceManager.GetString("CanBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Can.
        /// </summary>
        public static string CanFrames {
            get {
                return ResourceManager.GetString("CanFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Разница между закодированным и раскодированным файлом
        /// слишком большая, возможно закодированный файл поврежден!.
        /// </summary>
        public static string ConfigurationCompressHelper_GetDecompressFile_FileSizeException {
            get {
                return ResourceManager.GetString("ConfigurationCompressHelper_GetDecompressFile_FileSizeException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка контрольной суммы для закодированного файла. Файл
        /// поврежден!.
        /// </summary>
        public static string ConfigurationCompressHelper_GetDecompressFile_WrongCRCException {
            get {
                return ResourceManager.GetString("ConfigurationCompressHelper_GetDecompressFile_WrongCRCException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Курс.
        /// </summary>
        public static string Course {
            get {
                return ResourceManager.GetString("Course", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер ДТП.
        /// </summary>
        public static string CrashAccelDataPack_AccidentNumber {
            get {
                return ResourceManager.GetString("CrashAccelDataPack_AccidentNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер.
        /// </summary>
        public static string CrashAccelDataPack_IndexNumberCaption {
            get {
                return ResourceManager.GetString("CrashAccelDataPack_IndexNumberCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дата ДТП.
        /// </summary>
        public static string CrashInfoPack_AccidentDate {
            get {
                return ResourceManager.GetString("CrashInfoPack_AccidentDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Статус даты.
        /// </summary>
        public static string DateTimePack_DateState {
            get {
                return ResourceManager.GetString("DateTimePack_DateState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дата начала.
        /// </summary>
        public static string DebugData1Pack_DateFrom {
            get {
                return ResourceManager.GetString("DebugData1Pack_DateFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дата конца.
        /// </summary>
        public static string DebugData1Pack_DateTo {
            get {
                return ResourceManager.GetString("DebugData1Pack_DateTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Индекс смещения.
        /// </summary>
        public static string DebugInfoPack_OffsetIndex {
            get {
                return ResourceManager.GetString("DebugInfoPack_OffsetIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип устройства.
        /// </summary>
        public static string DeviceType {
            get {
                return ResourceManager.GetString("DeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние диммера.
        /// </summary>
        public static string DimmerStatePack_DimmerState {
            get {
                return ResourceManager.GetString("DimmerStatePack_DimmerState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Диммер выключен.
        /// </summary>
        public static string DimmerStatePack_DimmerStates_OFF {
            get {
                return ResourceManager.GetString("DimmerStatePack_DimmerStates_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Диммер включен.
        /// </summary>
        public static string DimmerStatePack_DimmerStates_ON {
            get {
                return ResourceManager.GetString("DimmerStatePack_DimmerStates_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Статус по сработке.
        /// </summary>
        public static string DiscreteWithFillBackPack_FactState {
            get {
                return ResourceManager.GetString("DiscreteWithFillBackPack_FactState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние сработки.
        /// </summary>
        public static string DiscreteWithFillBackPack_SetState {
            get {
                return ResourceManager.GetString("DiscreteWithFillBackPack_SetState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Заправляющий.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Attachments {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Attachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имеет право управлять.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Driver {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Driver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Имеет право заправляться.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Fueler {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Fueler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Output 1.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Output1 {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Output1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Output 2.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Output2 {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Output2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Output 3.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Output3 {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Output3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Output 4.
        /// </summary>
        public static string DriverPermissionHelper_ToCaption_Output4 {
            get {
                return ResourceManager.GetString("DriverPermissionHelper_ToCaption_Output4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дамп.
        /// </summary>
        public static string Dump {
            get {
                return ResourceManager.GetString("Dump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Размер дампа.
        /// </summary>
        public static string DumpSize {
            get {
                return ResourceManager.GetString("DumpSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введите номер корректно.
        /// </summary>
        public static string EnterNumberCorrectly {
            get {
                return ResourceManager.GetString("EnterNumberCorrectly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Короткое замыкание внешнего питания.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ExtPwrShortError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ExtPwrShortError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные для сырого лога переданы не будут - ошибка при сохранении времени.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_MeashoreBacktimeError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_MeashoreBacktimeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Указанный в настройках лог не найден - используется лог по умолчанию.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_MeashurelogError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_MeashurelogError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка соединения модуля gsm.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemConnectError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка активации GPRS.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemGprsError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemGprsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка неправильного состояния модуля gsm.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemInvalidStateError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemInvalidStateError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка регистрации модуля gsm.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemRegistrationError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemRegistrationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка соединения с сервером.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemServerConnectError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemServerConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка проверки SIM ModemSimCheckError.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemSimCheckError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemSimCheckError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка SMS.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_ModemSmsError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_ModemSmsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обрыв антенны навигации.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_NavigationAntennaShort {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_NavigationAntennaShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет фиксации координат Gps/Глонасс.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_NavigationFixError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_NavigationFixError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Короткое замыкание 1Wire.
        /// </summary>
        public static string ErrorFlagsTypeExtensions_ToLocalizationString_OnewWireShortError {
            get {
                return ResourceManager.GetString("ErrorFlagsTypeExtensions_ToLocalizationString_OnewWireShortError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Попытка регистрации трекера.
        /// </summary>
        public static string Ev_ErrorRegistration {
            get {
                return ResourceManager.GetString("Ev_ErrorRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Низкий уровень напряжения на батарее.
        /// </summary>
        public static string Ev_LowBackupPower {
            get {
                return ResourceManager.GetString("Ev_LowBackupPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Попытка активации GPRS.
        /// </summary>
        public static string EV_MODEMERRENABLING {
            get {
                return ResourceManager.GetString("EV_MODEMERRENABLING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Попытка соединения с сервером.
        /// </summary>
        public static string EV_MODEMNOCONNECT {
            get {
                return ResourceManager.GetString("EV_MODEMNOCONNECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные от приемника по протоколу Нмеа не поступали.
        /// </summary>
        public static string EV_NMEANODATA {
            get {
                return ResourceManager.GetString("EV_NMEANODATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные об отсутствии данных.
        /// </summary>
        public static string EV_NoData {
            get {
                return ResourceManager.GetString("EV_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщение на переданное состояние устройства - Online data.
        /// </summary>
        public static string EV_ONLINEDATA {
            get {
                return ResourceManager.GetString("EV_ONLINEDATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Попытка сброса навиигационного приемника.
        /// </summary>
        public static string Ev_ResetNavReciver {
            get {
                return ResourceManager.GetString("Ev_ResetNavReciver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщение в ответ на включение основного питания - SysStart.
        /// </summary>
        public static string EV_SYSSTART {
            get {
                return ResourceManager.GetString("EV_SYSSTART", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка.
        /// </summary>
        public static string EventErrorStateCaptionExtension_ToLocalizationString_Error {
            get {
                return ResourceManager.GetString("EventErrorStateCaptionExtension_ToLocalizationString_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Информация.
        /// </summary>
        public static string EventErrorStateCaptionExtension_ToLocalizationString_Information {
            get {
                return ResourceManager.GetString("EventErrorStateCaptionExtension_ToLocalizationString_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Оповещение.
        /// </summary>
        public static string EventErrorStateCaptionExtension_ToLocalizationString_Notification {
            get {
                return ResourceManager.GetString("EventErrorStateCaptionExtension_ToLocalizationString_Notification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные.
        /// </summary>
        public static string EventErrorStateCaptionExtension_ToLocalizationString_SourceData {
            get {
                return ResourceManager.GetString("EventErrorStateCaptionExtension_ToLocalizationString_SourceData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обычное сообщение.
        /// </summary>
        public static string EventErrorStateCaptionExtension_ToLocalizationString_Usual {
            get {
                return ResourceManager.GetString("EventErrorStateCaptionExtension_ToLocalizationString_Usual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Событие: Online data.
        /// </summary>
        public static string EventPacks_Online_data {
            get {
                return ResourceManager.GetString("EventPacks_Online_data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменение внешнего питания.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvAccPwrMode {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvAccPwrMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Применены заводские настройки.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvDefaultSettings {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvDefaultSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Заводские настройки проводов применены.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvDefaultWires {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvDefaultWires", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Убран тип ошибки.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvErrorClear {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvErrorClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутренняя ошибка.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvInternalError {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvInternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отправлен запрос сброса.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvResetRequest {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvResetRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Был задан новый идентификатор.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvSetId {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvSetId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновление прошивки.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvUpdateFw {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvUpdateFw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Изменение напряжения на батарее.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvVccPwrMode {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvVccPwrMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Были изменены настройки входных| выходных контактов.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvWriteportConfig {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvWriteportConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Были изменены настройки трекера.
        /// </summary>
        public static string EventTypeCaptionExtension_ToLocalizationString_EvWriteSettings {
            get {
                return ResourceManager.GetString("EventTypeCaptionExtension_ToLocalizationString_EvWriteSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Было получено входящее смс сообщение.
        /// </summary>
        public static string EvSmsReceive {
            get {
                return ResourceManager.GetString("EvSmsReceive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщение в ответ на выключение основного питания - SysStop.
        /// </summary>
        public static string EvSysStop {
            get {
                return ResourceManager.GetString("EvSysStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обмен данными.
        /// </summary>
        public static string ExchangeMode {
            get {
                return ResourceManager.GetString("ExchangeMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Зашифрован.
        /// </summary>
        public static string ExchangeModes_Encrypted {
            get {
                return ResourceManager.GetString("ExchangeModes_Encrypted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не зашифрован.
        /// </summary>
        public static string ExchangeModes_NotEncrypted {
            get {
                return ResourceManager.GetString("ExchangeModes_NotEncrypted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип файла.
        /// </summary>
        public static string FileTransferPack_FileTypeCaption {
            get {
                return ResourceManager.GetString("FileTransferPack_FileTypeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Смещение.
        /// </summary>
        public static string FileTransferPack_OffsetCaption {
            get {
                return ResourceManager.GetString("FileTransferPack_OffsetCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия.
        /// </summary>
        public static string FirmwareVersion {
            get {
                return ResourceManager.GetString("FirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для.
        /// </summary>
        public static string For {
            get {
                return ResourceManager.GetString("For", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Фрейм.
        /// </summary>
        public static string FrameId {
            get {
                return ResourceManager.GetString("FrameId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние веса за полуприцепом.
        /// </summary>
        public static string GapWeightPack_GapWeightState {
            get {
                return ResourceManager.GetString("GapWeightPack_GapWeightState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Норма.
        /// </summary>
        public static string GapWeightPack_GapWeightStates_OFF {
            get {
                return ResourceManager.GetString("GapWeightPack_GapWeightStates_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не норма.
        /// </summary>
        public static string GapWeightPack_GapWeightStates_ON {
            get {
                return ResourceManager.GetString("GapWeightPack_GapWeightStates_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Внутри геозоны.
        /// </summary>
        public static string GeofenceLocationPack_StateInsideGeofence {
            get {
                return ResourceManager.GetString("GeofenceLocationPack_StateInsideGeofence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Двигается за пределы геозоны.
        /// </summary>
        public static string GeofenceLocationPack_StateMovingOutOfGeofence {
            get {
                return ResourceManager.GetString("GeofenceLocationPack_StateMovingOutOfGeofence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на За пределами геозоны.
        /// </summary>
        public static string GeofenceLocationPack_StateOutOfGeofence {
            get {
                return ResourceManager.GetString("GeofenceLocationPack_StateOutOfGeofence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия оборудования.
        /// </summary>
        public static string HardwareVersion {
            get {
                return ResourceManager.GetString("HardwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дистанция до впереди идущего меньше или равна порогу.
        /// </summary>
        public static string HMW_HMWStates_DistanceLessOrEqualHW {
            get {
                return ResourceManager.GetString("HMW_HMWStates_DistanceLessOrEqualHW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Дистанция до впереди идущего больше порога.
        /// </summary>
        public static string HMW_HMWStates_DistanceMoreHW {
            get {
                return ResourceManager.GetString("HMW_HMWStates_DistanceMoreHW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Рядом нет ТС.
        /// </summary>
        public static string HMW_HMWStates_NoNearbyVehicle {
            get {
                return ResourceManager.GetString("HMW_HMWStates_NoNearbyVehicle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Id.
        /// </summary>
        public static string ID {
            get {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние зажигания.
        /// </summary>
        public static string IgnitionPack_IgnitionState {
            get {
                return ResourceManager.GetString("IgnitionPack_IgnitionState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Зажигание выключено.
        /// </summary>
        public static string IgnitionPack_IgnitionStates_OFF {
            get {
                return ResourceManager.GetString("IgnitionPack_IgnitionStates_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Зажигание включено.
        /// </summary>
        public static string IgnitionPack_IgnitionStates_ON {
            get {
                return ResourceManager.GetString("IgnitionPack_IgnitionStates_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Снепшот.
        /// </summary>
        public static string IsSnapshot {
            get {
                return ResourceManager.GetString("IsSnapshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Длина ключа.
        /// </summary>
        public static string KeyLength {
            get {
                return ResourceManager.GetString("KeyLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Широта.
        /// </summary>
        public static string Latitude {
            get {
                return ResourceManager.GetString("Latitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Поступило предупреждение о смещении влево.
        /// </summary>
        public static string LDW_LDWStates_LeftReformation {
            get {
                return ResourceManager.GetString("LDW_LDWStates_LeftReformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Разметка полосы отсутствует.
        /// </summary>
        public static string LDW_LDWStates_NoReformation {
            get {
                return ResourceManager.GetString("LDW_LDWStates_NoReformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Поступило предупреждение о смещении вправо.
        /// </summary>
        public static string LDW_LDWStates_RightReformation {
            get {
                return ResourceManager.GetString("LDW_LDWStates_RightReformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Crc выбранного файла.
        /// </summary>
        public static string ListIdentifiersCrcPack_CrcFileCaption {
            get {
                return ResourceManager.GetString("ListIdentifiersCrcPack_CrcFileCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на  Версия выбранного файла.
        /// </summary>
        public static string ListIdentifiersCrcPack_FileVersionCaption {
            get {
                return ResourceManager.GetString("ListIdentifiersCrcPack_FileVersionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на [Отправитель]/[Получатель].
        /// </summary>
        public static string LocalTransportSenderAndReceiverSeparator {
            get {
                return ResourceManager.GetString("LocalTransportSenderAndReceiverSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Долгота.
        /// </summary>
        public static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Type библиотеки настроек трекера.
        /// </summary>
        public static string MainPreference_Value_Enter_bool_value {
            get {
                return ResourceManager.GetString("MainPreference_Value_Enter_bool_value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неизвестный Type библиотеки настроек трекера.
        /// </summary>
        public static string MainPreference_Value_Unknown_type {
            get {
                return ResourceManager.GetString("MainPreference_Value_Unknown_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Date.
        /// </summary>
        public static string MainStrings_DateTime {
            get {
                return ResourceManager.GetString("MainStrings_DateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Net number.
        /// </summary>
        public static string MainStrings_NetNumber {
            get {
                return ResourceManager.GetString("MainStrings_NetNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пакет типа.
        /// </summary>
        public static string MainStrings_PackOfType {
            get {
                return ResourceManager.GetString("MainStrings_PackOfType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Порт.
        /// </summary>
        public static string MainStrings_Port {
            get {
                return ResourceManager.GetString("MainStrings_Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для.
        /// </summary>
        public static string MainStrings_Receiver {
            get {
                return ResourceManager.GetString("MainStrings_Receiver", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на От.
        /// </summary>
        public static string MainStrings_Sender {
            get {
                return ResourceManager.GetString("MainStrings_Sender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сенсор.
        /// </summary>
        public static string MainStrings_Sensor {
            get {
                return ResourceManager.GetString("MainStrings_Sensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Датчик движения.
        /// </summary>
        public static string MechanizmMoveEnumExtensions_ToLocalizationString_Moving {
            get {
                return ResourceManager.GetString("MechanizmMoveEnumExtensions_ToLocalizationString_Moving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние движения обьекта.
        /// </summary>
        public static string MechanizmMoveState_Move_state {
            get {
                return ResourceManager.GetString("MechanizmMoveState_Move_state", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Стоит.
        /// </summary>
        public static string MechanizmMoveStatePack_MoveStates_Stay {
            get {
                return ResourceManager.GetString("MechanizmMoveStatePack_MoveStates_Stay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Park state.
        /// </summary>
        public static string MechanizmParkState_ParkState {
            get {
                return ResourceManager.GetString("MechanizmParkState_ParkState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Не припаркован.
        /// </summary>
        public static string MechanizmParkState_ParkStates_Not_Park {
            get {
                return ResourceManager.GetString("MechanizmParkState_ParkStates_Not_Park", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Припаркован.
        /// </summary>
        public static string MechanizmParkState_ParkStates_Park {
            get {
                return ResourceManager.GetString("MechanizmParkState_ParkStates_Park", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип очистки.
        /// </summary>
        public static string MemoryClear_ToString_Clear_type {
            get {
                return ResourceManager.GetString("MemoryClear_ToString_Clear_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Всего (не затрагивает пароли).
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearAll {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Калибровочную таблицу.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearCalibrationTable {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearCalibrationTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Журнал событий.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearEventLog {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearEventLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Id и пароль.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearIdAndPassword {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearIdAndPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Основные настройки трекера.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearMainPrferecences {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearMainPrferecences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Логи измерений.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearMeasureLog {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearMeasureLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройки порта.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearPortPreferences {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearPortPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Резервное прошивка.
        /// </summary>
        public static string MemoryClearTypeExtension_ToLozalizationString_ClearReservFw {
            get {
                return ResourceManager.GetString("MemoryClearTypeExtension_ToLozalizationString_ClearReservFw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Начальный адрес.
        /// </summary>
        public static string MemoryDumpPack_Address {
            get {
                return ResourceManager.GetString("MemoryDumpPack_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Кол-во байт.
        /// </summary>
        public static string MemoryDumpPack_Size {
            get {
                return ResourceManager.GetString("MemoryDumpPack_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Информация о пакете дампа памяти для печати.
        /// </summary>
        public static string MemoryDumpPackInfo {
            get {
                return ResourceManager.GetString("MemoryDumpPackInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Yes.
        /// </summary>
        public static string ModemState_GprsState_Activated {
            get {
                return ResourceManager.GetString("ModemState_GprsState_Activated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Activating.
        /// </summary>
        public static string ModemState_GprsState_Activating {
            get {
                return ResourceManager.GetString("ModemState_GprsState_Activating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на No.
        /// </summary>
        public static string ModemState_GprsState_NoActive {
            get {
                return ResourceManager.GetString("ModemState_GprsState_NoActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Home Network.
        /// </summary>
        public static string ModemState_NetworkRegistrationState_Home_Network {
            get {
                return ResourceManager.GetString("ModemState_NetworkRegistrationState_Home_Network", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на No Registration.
        /// </summary>
        public static string ModemState_NetworkRegistrationState_No_Registration {
            get {
                return ResourceManager.GetString("ModemState_NetworkRegistrationState_No_Registration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Rouming.
        /// </summary>
        public static string ModemState_NetworkRegistrationState_Rouming {
            get {
                return ResourceManager.GetString("ModemState_NetworkRegistrationState_Rouming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Main pow.
        /// </summary>
        public static string ModemState_PowerState_Main {
            get {
                return ResourceManager.GetString("ModemState_PowerState_Main", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Reserv pow.
        /// </summary>
        public static string ModemState_PowerState_Reserv {
            get {
                return ResourceManager.GetString("ModemState_PowerState_Reserv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на USB pow.
        /// </summary>
        public static string ModemState_PowerState_Usb {
            get {
                return ResourceManager.GetString("ModemState_PowerState_Usb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Connected.
        /// </summary>
        public static string ModemState_ServerConectState_Connected {
            get {
                return ResourceManager.GetString("ModemState_ServerConectState_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Connecting.
        /// </summary>
        public static string ModemState_ServerConectState_Connecting {
            get {
                return ResourceManager.GetString("ModemState_ServerConectState_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на No.
        /// </summary>
        public static string ModemState_ServerConectState_NoConnect {
            get {
                return ResourceManager.GetString("ModemState_ServerConectState_NoConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на GPRS state.
        /// </summary>
        public static string ModemStatePack_GPRS_state {
            get {
                return ResourceManager.GetString("ModemStatePack_GPRS_state", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Sms is not avalible.
        /// </summary>
        public static string ModemStatePack_IsSmsNotAvalible {
            get {
                return ResourceManager.GetString("ModemStatePack_IsSmsNotAvalible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Network registr.
        /// </summary>
        public static string ModemStatePack_NetwortkRegistration {
            get {
                return ResourceManager.GetString("ModemStatePack_NetwortkRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на server connect state.
        /// </summary>
        public static string ModemStatePack_server_connect_state {
            get {
                return ResourceManager.GetString("ModemStatePack_server_connect_state", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на signal power.
        /// </summary>
        public static string ModemStatePack_signal_power {
            get {
                return ResourceManager.GetString("ModemStatePack_signal_power", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Multipack end.
        /// </summary>
        public static string MultipackEnd {
            get {
                return ResourceManager.GetString("MultipackEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние движения.
        /// </summary>
        public static string MvsState_MoveState {
            get {
                return ResourceManager.GetString("MvsState_MoveState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим движения.
        /// </summary>
        public static string MvsState_MoveStates_Moving {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Moving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на MvsOff.
        /// </summary>
        public static string MvsState_MoveStates_Stopped {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Stopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Начинаю движение.
        /// </summary>
        public static string MvsState_MoveStates_Stopping {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Stopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на MvsOn.
        /// </summary>
        public static string MvsState_MoveStates_Transportation {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Transportation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на MvsVibration.
        /// </summary>
        public static string MvsState_MoveStates_Vibration {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Vibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Not connected.
        /// </summary>
        public static string NaviPack_NotConnected {
            get {
                return ResourceManager.GetString("NaviPack_NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Navitype.
        /// </summary>
        public static string NaviType {
            get {
                return ResourceManager.GetString("NaviType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Glonass.
        /// </summary>
        public static string NaviType_Glonass {
            get {
                return ResourceManager.GetString("NaviType_Glonass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Gps.
        /// </summary>
        public static string NaviType_Gps {
            get {
                return ResourceManager.GetString("NaviType_Gps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Gps.
        /// </summary>
        public static string NaviType_Gps1 {
            get {
                return ResourceManager.GetString("NaviType_Gps1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Inercial.
        /// </summary>
        public static string NaviType_Inercial {
            get {
                return ResourceManager.GetString("NaviType_Inercial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на No data.
        /// </summary>
        public static string NaviType_NoData {
            get {
                return ResourceManager.GetString("NaviType_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сетевой номер.
        /// </summary>
        public static string NetNumber {
            get {
                return ResourceManager.GetString("NetNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер устройства.
        /// </summary>
        public static string NetNumber1 {
            get {
                return ResourceManager.GetString("NetNumber1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Код протокола.
        /// </summary>
        public static string NetProtocolPack_ProtocolCode {
            get {
                return ResourceManager.GetString("NetProtocolPack_ProtocolCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Новый Id.
        /// </summary>
        public static string NewID {
            get {
                return ResourceManager.GetString("NewID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Новый пароль.
        /// </summary>
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет данных.
        /// </summary>
        public static string NoDataPack_NoData {
            get {
                return ResourceManager.GetString("NoDataPack_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Id.
        /// </summary>
        public static string NodeExPack_Device_id {
            get {
                return ResourceManager.GetString("NodeExPack_Device_id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Число спутников, видимых навиприемником GPS (ГЛОНАСС).
        /// </summary>
        public static string NumOfSat {
            get {
                return ResourceManager.GetString("NumOfSat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Входной контакт 3 - Состояние ОСК.
        /// </summary>
        public static string OcsPack_OpenCaseState {
            get {
                return ResourceManager.GetString("OcsPack_OpenCaseState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Закрыт.
        /// </summary>
        public static string OcsPack_OpenCaseStates_Closed {
            get {
                return ResourceManager.GetString("OcsPack_OpenCaseStates_Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Открыт.
        /// </summary>
        public static string OcsPack_OpenCaseStates_Opened {
            get {
                return ResourceManager.GetString("OcsPack_OpenCaseStates_Opened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Для создания контрольной суммы, пакет должен иметь настроенный
        /// транспортный протокол.
        /// </summary>
        public static string Pack_must_have_Transport_to_CalculateCrc {
            get {
                return ResourceManager.GetString("Pack_must_have_Transport_to_CalculateCrc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Контрольная сумма пакета.
        /// </summary>
        public static string PackCrc {
            get {
                return ResourceManager.GetString("PackCrc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Разделитель полей.
        /// </summary>
        public static string PacksFieldsSeparator {
            get {
                return ResourceManager.GetString("PacksFieldsSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на : .
        /// </summary>
        public static string PacksFieldValueSeparator {
            get {
                return ResourceManager.GetString("PacksFieldValueSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Хеш-сумма пароля.
        /// </summary>
        public static string PasswordHash {
            get {
                return ResourceManager.GetString("PasswordHash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Размер Хеш-суммы пароля.
        /// </summary>
        public static string PasswordHashSize {
            get {
                return ResourceManager.GetString("PasswordHashSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим экономии энергопотребления.
        /// </summary>
        public static string PowerControlStatePack_EnergyEconomy {
            get {
                return ResourceManager.GetString("PowerControlStatePack_EnergyEconomy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Gps состояние.
        /// </summary>
        public static string PowerControlStatePack_GpsState {
            get {
                return ResourceManager.GetString("PowerControlStatePack_GpsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние Gsm.
        /// </summary>
        public static string PowerControlStatePack_GsmModemState {
            get {
                return ResourceManager.GetString("PowerControlStatePack_GsmModemState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние шины выхода.
        /// </summary>
        public static string PowerControlStatePack_OutputPowerState {
            get {
                return ResourceManager.GetString("PowerControlStatePack_OutputPowerState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на сост. шины выхода.
        /// </summary>
        public static string PowerControlStatePack_OutputSensorState {
            get {
                return ResourceManager.GetString("PowerControlStatePack_OutputSensorState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выкл.
        /// </summary>
        public static string PowerControlStatePack_ToShortString_Off {
            get {
                return ResourceManager.GetString("PowerControlStatePack_ToShortString_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Вкл.
        /// </summary>
        public static string PowerControlStatePack_ToShortString_On {
            get {
                return ResourceManager.GetString("PowerControlStatePack_ToShortString_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на AccelGage.
        /// </summary>
        public static string Protocols_AccelGage {
            get {
                return ResourceManager.GetString("Protocols_AccelGage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сводный.
        /// </summary>
        public static string Protocols_Agreggate {
            get {
                return ResourceManager.GetString("Protocols_Agreggate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на AI.
        /// </summary>
        public static string Protocols_AI {
            get {
                return ResourceManager.GetString("Protocols_AI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на AO.
        /// </summary>
        public static string Protocols_AO {
            get {
                return ResourceManager.GetString("Protocols_AO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CanLog.
        /// </summary>
        public static string Protocols_CanLog {
            get {
                return ResourceManager.GetString("Protocols_CanLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CI.
        /// </summary>
        public static string Protocols_CI {
            get {
                return ResourceManager.GetString("Protocols_CI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на DI.
        /// </summary>
        public static string Protocols_DI {
            get {
                return ResourceManager.GetString("Protocols_DI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на DiffFlowMeter.
        /// </summary>
        public static string Protocols_DiffFlowMeter {
            get {
                return ResourceManager.GetString("Protocols_DiffFlowMeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на DO.
        /// </summary>
        public static string Protocols_DO {
            get {
                return ResourceManager.GetString("Protocols_DO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Стиль вождения.
        /// </summary>
        public static string Protocols_DriveStyle {
            get {
                return ResourceManager.GetString("Protocols_DriveStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ExtPwr.
        /// </summary>
        public static string Protocols_ExtPwr {
            get {
                return ResourceManager.GetString("Protocols_ExtPwr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FI.
        /// </summary>
        public static string Protocols_FI {
            get {
                return ResourceManager.GetString("Protocols_FI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FO.
        /// </summary>
        public static string Protocols_FO {
            get {
                return ResourceManager.GetString("Protocols_FO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на GreenRoad.
        /// </summary>
        public static string Protocols_GreenRoad {
            get {
                return ResourceManager.GetString("Protocols_GreenRoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Interlock.
        /// </summary>
        public static string Protocols_Interlock {
            get {
                return ResourceManager.GetString("Protocols_Interlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на J1708.
        /// </summary>
        public static string Protocols_J1708 {
            get {
                return ResourceManager.GetString("Protocols_J1708", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на J1939.
        /// </summary>
        public static string Protocols_J1939 {
            get {
                return ResourceManager.GetString("Protocols_J1939", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Lin.
        /// </summary>
        public static string Protocols_LIN {
            get {
                return ResourceManager.GetString("Protocols_LIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Lm75.
        /// </summary>
        public static string Protocols_LM75 {
            get {
                return ResourceManager.GetString("Protocols_LM75", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Modem.
        /// </summary>
        public static string Protocols_Modem {
            get {
                return ResourceManager.GetString("Protocols_Modem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Gsm.
        /// </summary>
        public static string Protocols_ModemGsm {
            get {
                return ResourceManager.GetString("Protocols_ModemGsm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Tetra - Gps.
        /// </summary>
        public static string Protocols_ModemTetra {
            get {
                return ResourceManager.GetString("Protocols_ModemTetra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Wifi.
        /// </summary>
        public static string Protocols_ModemWifi {
            get {
                return ResourceManager.GetString("Protocols_ModemWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Nmea.
        /// </summary>
        public static string Protocols_NMEA {
            get {
                return ResourceManager.GetString("Protocols_NMEA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Off.
        /// </summary>
        public static string Protocols_OFF {
            get {
                return ResourceManager.GetString("Protocols_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Omnicomm.
        /// </summary>
        public static string Protocols_Omnicom {
            get {
                return ResourceManager.GetString("Protocols_Omnicom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на OneWire.
        /// </summary>
        public static string Protocols_OneWire {
            get {
                return ResourceManager.GetString("Protocols_OneWire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на PeakDetector.
        /// </summary>
        public static string Protocols_PeakDetector {
            get {
                return ResourceManager.GetString("Protocols_PeakDetector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на PI.
        /// </summary>
        public static string Protocols_PI {
            get {
                return ResourceManager.GetString("Protocols_PI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на PowerControl.
        /// </summary>
        public static string Protocols_PowerControl {
            get {
                return ResourceManager.GetString("Protocols_PowerControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Retranslator.
        /// </summary>
        public static string Protocols_Retranslator {
            get {
                return ResourceManager.GetString("Protocols_Retranslator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол обмена с устройством.
        /// </summary>
        public static string Protocols_ScoutData {
            get {
                return ResourceManager.GetString("Protocols_ScoutData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол обмена с сервером.
        /// </summary>
        public static string Protocols_PrivaDor {
            get {
                return ResourceManager.GetString("Protocols_PrivaDor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ScoutText.
        /// </summary>
        public static string Protocols_ScoutText {
            get {
                return ResourceManager.GetString("Protocols_ScoutText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на SensModBus.
        /// </summary>
        public static string Protocols_SensModBus {
            get {
                return ResourceManager.GetString("Protocols_SensModBus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на StateIndication.
        /// </summary>
        public static string Protocols_StateIndication {
            get {
                return ResourceManager.GetString("Protocols_StateIndication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неизвестный.
        /// </summary>
        public static string Protocols_UNKNOWN {
            get {
                return ResourceManager.GetString("Protocols_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на DriveStyleGF.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_DriveStyleGF {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_DriveStyleGF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на EngineLock.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_EngineLock {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_EngineLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на EraGlonass.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_EraGlonass {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_EraGlonass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на IQFreeze.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_IQFreeze {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_IQFreeze", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ISO7816.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_ISO7816 {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_ISO7816", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на KasbiDT20.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_KasbiDT20 {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_KasbiDT20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на KWP2000.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_KWP2000 {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_KWP2000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Mobileye.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_Mobileye {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_Mobileye", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Obd.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_Obd {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_Obd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на OBD2.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_OBD2 {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_OBD2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на RFID.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_RFID {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_RFID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ScoutDVR.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_ScoutDVR {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_ScoutDVR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ScoutOpen2.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_ScoutOpen2 {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_ScoutOpen2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на T1.
        /// </summary>
        public static string ProtocolsExtension_ToCaption_T1 {
            get {
                return ResourceManager.GetString("ProtocolsExtension_ToCaption_T1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Данные.
        /// </summary>
        public static string RetransmitPack_ToShortString_Data {
            get {
                return ResourceManager.GetString("RetransmitPack_ToShortString_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Протокол.
        /// </summary>
        public static string RetransmitPack_ToShortString_Protocol {
            get {
                return ResourceManager.GetString("RetransmitPack_ToShortString_Protocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ScoutData.
        /// </summary>
        public static string ScoutDataBase {
            get {
                return ResourceManager.GetString("ScoutDataBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет ни одного датчика.
        /// </summary>
        public static string ScoutDevice_GetWireConfigTable_NoSensorsError {
            get {
                return ResourceManager.GetString("ScoutDevice_GetWireConfigTable_NoSensorsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние ремней безопасности.
        /// </summary>
        public static string SeatBeltStatesStatePack_SeatBeltStatesState {
            get {
                return ResourceManager.GetString("SeatBeltStatesStatePack_SeatBeltStatesState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ремни безопасности расстегнуты.
        /// </summary>
        public static string SeatBeltStatesStatePack_SeatBeltStatesStates_OFF {
            get {
                return ResourceManager.GetString("SeatBeltStatesStatePack_SeatBeltStatesStates_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ремни безопасности пристегнуты.
        /// </summary>
        public static string SeatBeltStatesStatePack_SeatBeltStatesStates_ON {
            get {
                return ResourceManager.GetString("SeatBeltStatesStatePack_SeatBeltStatesStates_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Режим питания.
        /// </summary>
        public static string SetPowerModePack_PowerMode {
            get {
                return ResourceManager.GetString("SetPowerModePack_PowerMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Контрольная сумма настроек.
        /// </summary>
        public static string SettingsCRC {
            get {
                return ResourceManager.GetString("SettingsCRC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CRC настроек.
        /// </summary>
        public static string SettingsCRC1 {
            get {
                return ResourceManager.GetString("SettingsCRC1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип очищаемых данных.
        /// </summary>
        public static string SetWorkModePack_IsClearPack {
            get {
                return ResourceManager.GetString("SetWorkModePack_IsClearPack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Карта приведена в действие.
        /// </summary>
        public static string SmartCardState_SmartCardStates_CardActivated {
            get {
                return ResourceManager.GetString("SmartCardState_SmartCardStates_CardActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Карта приведена в состояние покоя.
        /// </summary>
        public static string SmartCardState_SmartCardStates_CardDeactivated {
            get {
                return ResourceManager.GetString("SmartCardState_SmartCardStates_CardDeactivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет карты.
        /// </summary>
        public static string SmartCardState_SmartCardStates_NoCard {
            get {
                return ResourceManager.GetString("SmartCardState_SmartCardStates_NoCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нет данных.
        /// </summary>
        public static string SmartCardState_SmartCardStates_NoData {
            get {
                return ResourceManager.GetString("SmartCardState_SmartCardStates_NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Phone.
        /// </summary>
        public static string SmsPack_Phone {
            get {
                return ResourceManager.GetString("SmsPack_Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Send.
        /// </summary>
        public static string SmsPack_SendDate {
            get {
                return ResourceManager.GetString("SmsPack_SendDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Processed.
        /// </summary>
        public static string SmsPack_State_Processed {
            get {
                return ResourceManager.GetString("SmsPack_State_Processed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ready to send.
        /// </summary>
        public static string SmsPack_State_ReadyToSend {
            get {
                return ResourceManager.GetString("SmsPack_State_ReadyToSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Refused.
        /// </summary>
        public static string SmsPack_State_Refused {
            get {
                return ResourceManager.GetString("SmsPack_State_Refused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Send error.
        /// </summary>
        public static string SmsPack_State_SendError {
            get {
                return ResourceManager.GetString("SmsPack_State_SendError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Success.
        /// </summary>
        public static string SmsPack_State_Success {
            get {
                return ResourceManager.GetString("SmsPack_State_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Unknown sender.
        /// </summary>
        public static string SmsPack_State_UnknownSender {
            get {
                return ResourceManager.GetString("SmsPack_State_UnknownSender", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Text.
        /// </summary>
        public static string SmsPack_Text {
            get {
                return ResourceManager.GetString("SmsPack_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Скорость (км / ч).
        /// </summary>
        public static string Speed {
            get {
                return ResourceManager.GetString("Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние.
        /// </summary>
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка системы определения ускорения AccelGage.
        /// </summary>
        public static string StateFlagsPack_AccelgageError {
            get {
                return ResourceManager.GetString("StateFlagsPack_AccelgageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка определения напряжения батарей BattaryVoltageError.
        /// </summary>
        public static string StateFlagsPack_BattaryVoltageError {
            get {
                return ResourceManager.GetString("StateFlagsPack_BattaryVoltageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CanError Ошибка захвата памяти модуля CAN.
        /// </summary>
        public static string StateFlagsPack_CanError {
            get {
                return ResourceManager.GetString("StateFlagsPack_CanError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка основной энергонезависимой памяти IsMainMermoryError.
        /// </summary>
        public static string StateFlagsPack_IsMainMermoryError {
            get {
                return ResourceManager.GetString("StateFlagsPack_IsMainMermoryError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка получения данных о времени RealClockError.
        /// </summary>
        public static string StateFlagsPack_IsRealClockError {
            get {
                return ResourceManager.GetString("StateFlagsPack_IsRealClockError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка резервной энергонезависимой памяти IsReservMermoryError.
        /// </summary>
        public static string StateFlagsPack_IsReservMermoryError {
            get {
                return ResourceManager.GetString("StateFlagsPack_IsReservMermoryError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка модуля связи IsSystemModemError.
        /// </summary>
        public static string StateFlagsPack_IsSystemModemError {
            get {
                return ResourceManager.GetString("StateFlagsPack_IsSystemModemError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка модуля навигации IsSystemNavigationError.
        /// </summary>
        public static string StateFlagsPack_IsSystemNavigationError {
            get {
                return ResourceManager.GetString("StateFlagsPack_IsSystemNavigationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Срабатывание датчика ОСК.
        /// </summary>
        public static string StateFlagsPack_OpenCaseSensor {
            get {
                return ResourceManager.GetString("StateFlagsPack_OpenCaseSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное значение напряжения выходного контакта OutputVoltageError.
        /// </summary>
        public static string StateFlagsPack_OutputVoltageError {
            get {
                return ResourceManager.GetString("StateFlagsPack_OutputVoltageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка входного/выходного контакта PortInputOutputError.
        /// </summary>
        public static string StateFlagsPack_PortInputOutputError {
            get {
                return ResourceManager.GetString("StateFlagsPack_PortInputOutputError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ошибка модуля rs485/232 Rs485Error.
        /// </summary>
        public static string StateFlagsPack_Rs485Error {
            get {
                return ResourceManager.GetString("StateFlagsPack_Rs485Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тревога.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_Alarm {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_Alarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Двигатель работает.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_EngineWork {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_EngineWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Время получено от приемника.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_HasGpsTime {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_HasGpsTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Введено зажигание.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_Ignition {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_Ignition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Двигается.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_Moving {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_Moving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Идет разряд батареи.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_PowerDown {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_PowerDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Питание от батареи.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_ReservPower {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_ReservPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на В роуминге.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_Rouming {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_Rouming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Нормальное внешнее питание.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_SafePower {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_SafePower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Порог сработки датчика вибрации.
        /// </summary>
        public static string StatusFlagsTypeExtensions_ToLocalizationString_vibration {
            get {
                return ResourceManager.GetString("StatusFlagsTypeExtensions_ToLocalizationString_vibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Код иконки.
        /// </summary>
        public static string StatusPack_ImageCode {
            get {
                return ResourceManager.GetString("StatusPack_ImageCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сообщение.
        /// </summary>
        public static string StatusPack_Message {
            get {
                return ResourceManager.GetString("StatusPack_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Наименование.
        /// </summary>
        public static string StatusPack_Name {
            get {
                return ResourceManager.GetString("StatusPack_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на String1.
        /// </summary>
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Длина информации о водит. удостоверении о заправке, должна быть менее 46.
        /// </summary>
        public static string TahoStatePack_GetDataBytes_DriverFilLenghtError {
            get {
                return ResourceManager.GetString("TahoStatePack_GetDataBytes_DriverFilLenghtError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Длина информации о вин номере, должна быть равна 17.
        /// </summary>
        public static string TahoStatePack_GetDataBytes_VinNumberLenghtError {
            get {
                return ResourceManager.GetString("TahoStatePack_GetDataBytes_VinNumberLenghtError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Длина информации о госномере, должна быть менее сорока.
        /// </summary>
        public static string TahoStatePack_GetDataBytes_VrnNumberLenghtError {
            get {
                return ResourceManager.GetString("TahoStatePack_GetDataBytes_VrnNumberLenghtError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер карты.
        /// </summary>
        public static string TahoStatePack_ToShortString_CardNumber {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_CardNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние карты.
        /// </summary>
        public static string TahoStatePack_ToShortString_CardState {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_CardState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип карты.
        /// </summary>
        public static string TahoStatePack_ToShortString_CardType {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_CardType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Код страны.
        /// </summary>
        public static string TahoStatePack_ToShortString_CountryCode {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_CountryCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ФИО.
        /// </summary>
        public static string TahoStatePack_ToShortString_DriverFio {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_DriverFio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние водителя.
        /// </summary>
        public static string TahoStatePack_ToShortString_DriverState {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_DriverState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Водительское удостоверение.
        /// </summary>
        public static string TahoStatePack_ToShortString_IdentityString1 {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_IdentityString1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Путевой лист.
        /// </summary>
        public static string TahoStatePack_ToShortString_IdentityString2 {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_IdentityString2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Код вождения.
        /// </summary>
        public static string TahoStatePack_ToShortString_IdentityString3 {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_IdentityString3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Код водителя.
        /// </summary>
        public static string TahoStatePack_ToShortString_IdentityString4 {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_IdentityString4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Флаги информации.
        /// </summary>
        public static string TahoStatePack_ToShortString_InfoFlags {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_InfoFlags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пробег по данным тахографа.
        /// </summary>
        public static string TahoStatePack_ToShortString_Mileage {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Mileage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Выкл..
        /// </summary>
        public static string TahoStatePack_ToShortString_Off {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Вкл..
        /// </summary>
        public static string TahoStatePack_ToShortString_On {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Резерв.
        /// </summary>
        public static string TahoStatePack_ToShortString_Reserv {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Reserv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Слот 1.
        /// </summary>
        public static string TahoStatePack_ToShortString_Slot1 {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Slot1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Слот 2.
        /// </summary>
        public static string TahoStatePack_ToShortString_Slot2 {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Slot2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние тахографа.
        /// </summary>
        public static string TahoStatePack_ToShortString_TahoState {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_TahoState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип совершаемого действия.
        /// </summary>
        public static string TahoStatePack_ToShortString_TypeOfDriverAction {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_TypeOfDriverAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на VIN.
        /// </summary>
        public static string TahoStatePack_ToShortString_Vin {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Vin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на vrn.
        /// </summary>
        public static string TahoStatePack_ToShortString_Vrn {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_Vrn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на vrnEncoding.
        /// </summary>
        public static string TahoStatePack_ToShortString_VrnEncoding {
            get {
                return ResourceManager.GetString("TahoStatePack_ToShortString_VrnEncoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер теста.
        /// </summary>
        public static string TestId {
            get {
                return ResourceManager.GetString("TestId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Test parameters.
        /// </summary>
        public static string TestParameters {
            get {
                return ResourceManager.GetString("TestParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Результаты теста.
        /// </summary>
        public static string TestResult {
            get {
                return ResourceManager.GetString("TestResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Всего пакетов.
        /// </summary>
        public static string TotalPacks {
            get {
                return ResourceManager.GetString("TotalPacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пробег &lt;{0}&gt; км.
        /// </summary>
        public static string TotalRunPack_ToShortString_Format {
            get {
                return ResourceManager.GetString("TotalRunPack_ToShortString_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Пробег (км).
        /// </summary>
        public static string TotalRunPack_TotalRun {
            get {
                return ResourceManager.GetString("TotalRunPack_TotalRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Состояние рейса.
        /// </summary>
        public static string TripState {
            get {
                return ResourceManager.GetString("TripState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ack.
        /// </summary>
        public static string Type_Ack {
            get {
                return ResourceManager.GetString("Type_Ack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Auth.
        /// </summary>
        public static string Type_Auth {
            get {
                return ResourceManager.GetString("Type_Auth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Brakes.
        /// </summary>
        public static string Type_Brakes {
            get {
                return ResourceManager.GetString("Type_Brakes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Параметр калибровки.
        /// </summary>
        public static string Type_CalibrationParameter {
            get {
                return ResourceManager.GetString("Type_CalibrationParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Сброс кода доступа.
        /// </summary>
        public static string Type_ClearPassword {
            get {
                return ResourceManager.GetString("Type_ClearPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CNT.
        /// </summary>
        public static string Type_CNT {
            get {
                return ResourceManager.GetString("Type_CNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на DebugData.
        /// </summary>
        public static string Type_DebugData {
            get {
                return ResourceManager.GetString("Type_DebugData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на DST.
        /// </summary>
        public static string Type_DST {
            get {
                return ResourceManager.GetString("Type_DST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Отказ контроля состояния навигешн.
        /// </summary>
        public static string Type_ESP {
            get {
                return ResourceManager.GetString("Type_ESP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Журнал событий.
        /// </summary>
        public static string Type_EventsLog {
            get {
                return ResourceManager.GetString("Type_EventsLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FCW - Forward Collision Warning.
        /// </summary>
        public static string Type_FCW {
            get {
                return ResourceManager.GetString("Type_FCW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FLV.
        /// </summary>
        public static string Type_FLV {
            get {
                return ResourceManager.GetString("Type_FLV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FRQ.
        /// </summary>
        public static string Type_FRQ {
            get {
                return ResourceManager.GetString("Type_FRQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FRT.
        /// </summary>
        public static string Type_FRT {
            get {
                return ResourceManager.GetString("Type_FRT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на FWBlock.
        /// </summary>
        public static string Type_FWBlock {
            get {
                return ResourceManager.GetString("Type_FWBlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Обновление прошивки.
        /// </summary>
        public static string Type_FwUpdate {
            get {
                return ResourceManager.GetString("Type_FwUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на HMW.
        /// </summary>
        public static string Type_HMW {
            get {
                return ResourceManager.GetString("Type_HMW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на IsSourceData.
        /// </summary>
        public static string Type_IsSourceData {
            get {
                return ResourceManager.GetString("Type_IsSourceData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на LDW - Lane Departure Warning.
        /// </summary>
        public static string Type_LDW {
            get {
                return ResourceManager.GetString("Type_LDW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Поворот налево.
        /// </summary>
        public static string Type_LeftSignal {
            get {
                return ResourceManager.GetString("Type_LeftSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на MLT.
        /// </summary>
        public static string Type_MLT {
            get {
                return ResourceManager.GetString("Type_MLT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Nack.
        /// </summary>
        public static string Type_NAck {
            get {
                return ResourceManager.GetString("Type_NAck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Node.
        /// </summary>
        public static string Type_Node {
            get {
                return ResourceManager.GetString("Type_Node", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на NodeEx.
        /// </summary>
        public static string Type_NodeEx {
            get {
                return ResourceManager.GetString("Type_NodeEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на NVD - Night Vision Device.
        /// </summary>
        public static string Type_NVD {
            get {
                return ResourceManager.GetString("Type_NVD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на PCW - Pedestrian Collision Warning.
        /// </summary>
        public static string Type_PCW {
            get {
                return ResourceManager.GetString("Type_PCW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на PWI - Pedestrian Warning System.
        /// </summary>
        public static string Type_PWI {
            get {
                return ResourceManager.GetString("Type_PWI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Reconfig.
        /// </summary>
        public static string Type_ReconfigPrivaDor {
            get {
                return ResourceManager.GetString("Type_ReconfigPrivaDor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Reset.
        /// </summary>
        public static string Type_Reset {
            get {
                return ResourceManager.GetString("Type_Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Поворот направо.
        /// </summary>
        public static string Type_RightSignal {
            get {
                return ResourceManager.GetString("Type_RightSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Задать пустой бак.
        /// </summary>
        public static string Type_SetFuelLevelEmpty {
            get {
                return ResourceManager.GetString("Type_SetFuelLevelEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Задать полный бак.
        /// </summary>
        public static string Type_SetFuelLevelFull {
            get {
                return ResourceManager.GetString("Type_SetFuelLevelFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Задать номер телефона.
        /// </summary>
        public static string Type_SetID {
            get {
                return ResourceManager.GetString("Type_SetID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Задать пароль.
        /// </summary>
        public static string Type_SetPassword {
            get {
                return ResourceManager.GetString("Type_SetPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Настройки трекера.
        /// </summary>
        public static string Type_Settings {
            get {
                return ResourceManager.GetString("Type_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Установка рабочего режима.
        /// </summary>
        public static string Type_SetWorkMode {
            get {
                return ResourceManager.GetString("Type_SetWorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Start test.
        /// </summary>
        public static string Type_StartTest {
            get {
                return ResourceManager.GetString("Type_StartTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на TMP.
        /// </summary>
        public static string Type_TMP {
            get {
                return ResourceManager.GetString("Type_TMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на TRS.
        /// </summary>
        public static string Type_TRS {
            get {
                return ResourceManager.GetString("Type_TRS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Test status.
        /// </summary>
        public static string Type_TST {
            get {
                return ResourceManager.GetString("Type_TST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на UFCW - Urban Forward Collision Warning.
        /// </summary>
        public static string Type_UFCW {
            get {
                return ResourceManager.GetString("Type_UFCW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на VehicleSpeed.
        /// </summary>
        public static string Type_VehicleSpeed {
            get {
                return ResourceManager.GetString("Type_VehicleSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на VLT.
        /// </summary>
        public static string Type_VLT {
            get {
                return ResourceManager.GetString("Type_VLT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Wipers.
        /// </summary>
        public static string Type_Wipers {
            get {
                return ResourceManager.GetString("Type_Wipers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiresSettings.
        /// </summary>
        public static string Type_WiresSettings {
            get {
                return ResourceManager.GetString("Type_WiresSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Номер шины.
        /// </summary>
        public static string TyreNum {
            get {
                return ResourceManager.GetString("TyreNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Давление в шине (Атм).
        /// </summary>
        public static string TyrePressure {
            get {
                return ResourceManager.GetString("TyrePressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Расчетная температура шины (оС).
        /// </summary>
        public static string TyreTemperature {
            get {
                return ResourceManager.GetString("TyreTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение должно быть между.
        /// </summary>
        public static string ValueNeddBeetween {
            get {
                return ResourceManager.GetString("ValueNeddBeetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение должно быть больше.
        /// </summary>
        public static string ValueShouldBeMore {
            get {
                return ResourceManager.GetString("ValueShouldBeMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение должно быть меньше.
        /// </summary>
        public static string ValueShouldBeSmaller {
            get {
                return ResourceManager.GetString("ValueShouldBeSmaller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Версия.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Телефон.
        /// </summary>
        public static string VoiceCallPack_Phone {
            get {
                return ResourceManager.GetString("VoiceCallPack_Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Conversation starts.
        /// </summary>
        public static string VoiceCallStatus_ConversationStarts {
            get {
                return ResourceManager.GetString("VoiceCallStatus_ConversationStarts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Conversation ends.
        /// </summary>
        public static string VoiceCallStatus_ConverstationEnds {
            get {
                return ResourceManager.GetString("VoiceCallStatus_ConverstationEnds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на InputCall.
        /// </summary>
        public static string VoiceCallStatus_InputCall {
            get {
                return ResourceManager.GetString("VoiceCallStatus_InputCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на OutputCall.
        /// </summary>
        public static string VoiceCallStatus_OutputCall {
            get {
                return ResourceManager.GetString("VoiceCallStatus_OutputCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiFi command.
        /// </summary>
        public static string WiFiPack_Command {
            get {
                return ResourceManager.GetString("WiFiPack_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiFi data.
        /// </summary>
        public static string WiFiPack_Data {
            get {
                return ResourceManager.GetString("WiFiPack_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiFi data length.
        /// </summary>
        public static string WiFiPack_DataLength {
            get {
                return ResourceManager.GetString("WiFiPack_DataLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiFi server address.
        /// </summary>
        public static string WiFiPack_ServerAddress {
            get {
                return ResourceManager.GetString("WiFiPack_ServerAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiFi server port.
        /// </summary>
        public static string WiFiPack_ServerPort {
            get {
                return ResourceManager.GetString("WiFiPack_ServerPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на WiFi сокет.
        /// </summary>
        public static string WiFiPack_Socket {
            get {
                return ResourceManager.GetString("WiFiPack_Socket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Crc настроек проводов.
        /// </summary>
        public static string WireSettingsCRC {
            get {
                return ResourceManager.GetString("WireSettingsCRC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CRC настроек проводов.
        /// </summary>
        public static string WireSettingsCRC1 {
            get {
                return ResourceManager.GetString("WireSettingsCRC1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Work mode.
        /// </summary>
        public static string WorkMode {
            get {
                return ResourceManager.GetString("WorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Записная книжка.
        /// </summary>
        public static string WorkModes_CLB {
            get {
                return ResourceManager.GetString("WorkModes_CLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Off.
        /// </summary>
        public static string WorkModes_CMD {
            get {
                return ResourceManager.GetString("WorkModes_CMD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Off.
        /// </summary>
        public static string WorkModes_OFF {
            get {
                return ResourceManager.GetString("WorkModes_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Powered.
        /// </summary>
        public static string WorkModes_PCLB {
            get {
                return ResourceManager.GetString("WorkModes_PCLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Sleep.
        /// </summary>
        public static string WorkModes_SLV {
            get {
                return ResourceManager.GetString("WorkModes_SLV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Work.
        /// </summary>
        public static string WorkModes_WRK {
            get {
                return ResourceManager.GetString("WorkModes_WRK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CRC настроек.
        /// </summary>
        public static string XmlCRC {
            get {
                return ResourceManager.GetString("XmlCRC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на CRC настроек.
        /// </summary>
        public static string XmlCRC1 {
            get {
                return ResourceManager.GetString("XmlCRC1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ready to work.
        /// </summary>
        public static string DriverActivityStates_ReadyToWork {
            get {
                return ResourceManager.GetString("DriverActivityStates_ReadyToWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Relax.
        /// </summary>
        public static string DriverActivityStates_Relax {
            get {
                return ResourceManager.GetString("DriverActivityStates_Relax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Work control vehicle.
        /// </summary>
        public static string DriverActivityStates_WorkControlVehicle {
            get {
                return ResourceManager.GetString("DriverActivityStates_WorkControlVehicle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Work no control vehicle.
        /// </summary>
        public static string DriverActivityStates_WorkNoControlVehicle {
            get {
                return ResourceManager.GetString("DriverActivityStates_WorkNoControlVehicle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Analog measuring part error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_AnalogMeasuringPartError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_AnalogMeasuringPartError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Difference between full and empty more than max error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_DifferenceBetweenFullAndEmptyMoreThanMaxError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_DifferenceBetweenFullAndEmptyMoreThanMaxError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Frequency output error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_FrequencyOutputError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_FrequencyOutputError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Incorrect upper bound.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_IncorrectUpperBound {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_IncorrectUpperBound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Indication lower than lowest error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_IndicationLowerThanLowestError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_IndicationLowerThanLowestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Internal temperature sensor error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_InternalTemperatureSensorError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_InternalTemperatureSensorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Out of bounds error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_OutOfBoundsError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_OutOfBoundsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Ports configuration changed error.
        /// </summary>
        public static string ErrorFlagsDutTypeExtensions_PortsConfigurationChangedError {
            get {
                return ResourceManager.GetString("ErrorFlagsDutTypeExtensions_PortsConfigurationChangedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Name.
        /// </summary>
        public static string IdData_Name {
            get {
                return ResourceManager.GetString("IdData_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Compressor configuration.
        /// </summary>
        public static string IqFreezeState_CompressorConfiguration {
            get {
                return ResourceManager.GetString("IqFreezeState_CompressorConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Compressor speed.
        /// </summary>
        public static string IqFreezeState_CompressorSpeed {
            get {
                return ResourceManager.GetString("IqFreezeState_CompressorSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Dicrete state.
        /// </summary>
        public static string IqFreezeState_DicreteState {
            get {
                return ResourceManager.GetString("IqFreezeState_DicreteState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Door state.
        /// </summary>
        public static string IqFreezeState_DoorState {
            get {
                return ResourceManager.GetString("IqFreezeState_DoorState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Reserv.
        /// </summary>
        public static string IqFreezeState_Reserv {
            get {
                return ResourceManager.GetString("IqFreezeState_Reserv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на System state.
        /// </summary>
        public static string IqFreezeState_SystemState {
            get {
                return ResourceManager.GetString("IqFreezeState_SystemState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Type code.
        /// </summary>
        public static string IqFreezeState_TypeCode {
            get {
                return ResourceManager.GetString("IqFreezeState_TypeCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Charge level voltage.
        /// </summary>
        public static string MainStrings_ChargeLevelVoltage {
            get {
                return ResourceManager.GetString("MainStrings_ChargeLevelVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Connect counter.
        /// </summary>
        public static string MainStrings_ConnectCounter {
            get {
                return ResourceManager.GetString("MainStrings_ConnectCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Date time raw.
        /// </summary>
        public static string MainStrings_DateTimeRaw {
            get {
                return ResourceManager.GetString("MainStrings_DateTimeRaw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Error counter gsm.
        /// </summary>
        public static string MainStrings_ErrorCounterGSM {
            get {
                return ResourceManager.GetString("MainStrings_ErrorCounterGSM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Error counter transmit.
        /// </summary>
        public static string MainStrings_ErrorCounterTransmit {
            get {
                return ResourceManager.GetString("MainStrings_ErrorCounterTransmit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на {0}: {1}; .
        /// </summary>
        public static string MainStrings_FormatAppendFieldToShortString {
            get {
                return ResourceManager.GetString("MainStrings_FormatAppendFieldToShortString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Next connect.
        /// </summary>
        public static string MainStrings_NextConnect {
            get {
                return ResourceManager.GetString("MainStrings_NextConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Yes.
        /// </summary>
        public static string MainStrings_YES {
            get {
                return ResourceManager.GetString("MainStrings_YES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Errors.
        /// </summary>
        public static string OBD2_Errors {
            get {
                return ResourceManager.GetString("OBD2_Errors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Point lat.
        /// </summary>
        public static string PointLat {
            get {
                return ResourceManager.GetString("PointLat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Point lon.
        /// </summary>
        public static string PointLon {
            get {
                return ResourceManager.GetString("PointLon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на State power.
        /// </summary>
        public static string PowerStatePack_StatePower {
            get {
                return ResourceManager.GetString("PowerStatePack_StatePower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Geofence uid.
        /// </summary>
        public static string SpeedViolationDebugPack_GeofenceUid {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_GeofenceUid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Point time.
        /// </summary>
        public static string SpeedViolationDebugPack_PointTime {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_PointTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Speed.
        /// </summary>
        public static string SpeedViolationDebugPack_Speed {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Speed threshold1.
        /// </summary>
        public static string SpeedViolationDebugPack_SpeedThreshold1 {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_SpeedThreshold1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Speed threshold2.
        /// </summary>
        public static string SpeedViolationDebugPack_SpeedThreshold2 {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_SpeedThreshold2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Sv.
        /// </summary>
        public static string SpeedViolationDebugPack_Sv {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_Sv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Sv1.
        /// </summary>
        public static string SpeedViolationDebugPack_Sv1 {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_Sv1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Sv2.
        /// </summary>
        public static string SpeedViolationDebugPack_Sv2 {
            get {
                return ResourceManager.GetString("SpeedViolationDebugPack_Sv2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Processing time.
        /// </summary>
        public static string SpeedViolationPack_ProcessingTime {
            get {
                return ResourceManager.GetString("SpeedViolationPack_ProcessingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на ; .
        /// </summary>
        public static string StatusFlags_TypesDivider {
            get {
                return ResourceManager.GetString("StatusFlags_TypesDivider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Calibration table.
        /// </summary>
        public static string TransferFileType_CalibrationTableCaption {
            get {
                return ResourceManager.GetString("TransferFileType_CalibrationTableCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Firmware.
        /// </summary>
        public static string TransferFileType_FirmwareCaption {
            get {
                return ResourceManager.GetString("TransferFileType_FirmwareCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Id list.
        /// </summary>
        public static string TransferFileType_IdListCaption {
            get {
                return ResourceManager.GetString("TransferFileType_IdListCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Main settings.
        /// </summary>
        public static string TransferFileType_MainSettingsCaption {
            get {
                return ResourceManager.GetString("TransferFileType_MainSettingsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на One port settings.
        /// </summary>
        public static string TransferFileType_OnePortSettingsCaption {
            get {
                return ResourceManager.GetString("TransferFileType_OnePortSettingsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на One port settings obsolete.
        /// </summary>
        public static string TransferFileType_OnePortSettingsObsoleteCaption {
            get {
                return ResourceManager.GetString("TransferFileType_OnePortSettingsObsoleteCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Wire settings.
        /// </summary>
        public static string TransferFileType_WireSettingsCaption {
            get {
                return ResourceManager.GetString("TransferFileType_WireSettingsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Поиск локализованной строки, похожей на Call status.
        /// </summary>
        public static string VoiceCallPack_CallStatus {
            get {
                return ResourceManager.GetString("VoiceCallPack_CallStatus", resourceCulture);
            }
        }
    }
}
