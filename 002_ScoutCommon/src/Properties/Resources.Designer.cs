namespace Scout.Common.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Scout.Common.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string AccelPack_Acceleration_X {
            get {
                return ResourceManager.GetString("AccelPack_Acceleration_X", resourceCulture);
            }
        }
        
        public static string AccelPack_Acceleration_Y {
            get {
                return ResourceManager.GetString("AccelPack_Acceleration_Y", resourceCulture);
            }
        }
        
        public static string AccelPack_Acceleration_Z {
            get {
                return ResourceManager.GetString("AccelPack_Acceleration_Z", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string Alarm_state {
            get {
                return ResourceManager.GetString("Alarm_state", resourceCulture);
            }
        }
        
        public static string AlarmStates_Alarm {
            get {
                return ResourceManager.GetString("AlarmStates_Alarm", resourceCulture);
            }
        }
        
        public static string AlarmStates_NoAlarm {
            get {
                return ResourceManager.GetString("AlarmStates_NoAlarm", resourceCulture);
            }
        }
        
        public static string Altitude {
            get {
                return ResourceManager.GetString("Altitude", resourceCulture);
            }
        }
        
        public static string Answer {
            get {
                return ResourceManager.GetString("Answer", resourceCulture);
            }
        }
        
        public static string AnswerErrorCodes_Ask {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_Ask", resourceCulture);
            }
        }
        
        public static string AnswerErrorCodes_InvalidParams {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_InvalidParams", resourceCulture);
            }
        }
        
        public static string AnswerErrorCodes_Nask {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_Nask", resourceCulture);
            }
        }
        
        public static string AnswerErrorCodes_NoData {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_NoData", resourceCulture);
            }
        }
        
        public static string AnswerErrorCodes_Uncknown {
            get {
                return ResourceManager.GetString("AnswerErrorCodes_Uncknown", resourceCulture);
            }
        }
        
        public static string BasePack_ToByteArray_Pack_must_have_Transport_to_get_byte_Arrray {
            get {
                return ResourceManager.GetString("BasePack_ToByteArray_Pack_must_have_Transport_to_get_byte_Arrray", resourceCulture);
            }
        }
        
        public static string BootloaderVersion {
            get {
                return ResourceManager.GetString("BootloaderVersion", resourceCulture);
            }
        }
        
        public static string BuildNumber {
            get {
                return ResourceManager.GetString("BuildNumber", resourceCulture);
            }
        }
        
        public static string Course {
            get {
                return ResourceManager.GetString("Course", resourceCulture);
            }
        }
        
        public static string DataType_AccelBrake {
            get {
                return ResourceManager.GetString("DataType_AccelBrake", resourceCulture);
            }
        }
        
        public static string DataType_Acceleration {
            get {
                return ResourceManager.GetString("DataType_Acceleration", resourceCulture);
            }
        }
        
        public static string DataType_AccelToSide {
            get {
                return ResourceManager.GetString("DataType_AccelToSide", resourceCulture);
            }
        }
        
        public static string DataType_AccelZ {
            get {
                return ResourceManager.GetString("DataType_AccelZ", resourceCulture);
            }
        }
        
        public static string DataType_AccidentGost {
            get {
                return ResourceManager.GetString("DataType_AccidentGost", resourceCulture);
            }
        }
        
        public static string DataType_ALR {
            get {
                return ResourceManager.GetString("DataType_ALR", resourceCulture);
            }
        }
        
        public static string DataType_Altitude {
            get {
                return ResourceManager.GetString("DataType_Altitude", resourceCulture);
            }
        }
        
        public static string DataType_AxelWeight {
            get {
                return ResourceManager.GetString("DataType_AxelWeight", resourceCulture);
            }
        }
        
        public static string DataType_BattaryPercentage {
            get {
                return ResourceManager.GetString("DataType_BattaryPercentage", resourceCulture);
            }
        }
        
        public static string DataType_BeaconState {
            get {
                return ResourceManager.GetString("DataType_BeaconState", resourceCulture);
            }
        }
        
        public static string DataType_Bgs {
            get {
                return ResourceManager.GetString("DataType_Bgs", resourceCulture);
            }
        }
        
        public static string DataType_Bhst {
            get {
                return ResourceManager.GetString("DataType_Bhst", resourceCulture);
            }
        }
        
        public static string DataType_Brakes {
            get {
                return ResourceManager.GetString("DataType_Brakes", resourceCulture);
            }
        }
        
        public static string DataType_CamState {
            get {
                return ResourceManager.GetString("DataType_CamState", resourceCulture);
            }
        }
        
        public static string DataType_CamTamper {
            get {
                return ResourceManager.GetString("DataType_CamTamper", resourceCulture);
            }
        }
        
        public static string DataType_CargoWeight {
            get {
                return ResourceManager.GetString("DataType_CargoWeight", resourceCulture);
            }
        }
        
        public static string DataType_CellState {
            get {
                return ResourceManager.GetString("DataType_CellState", resourceCulture);
            }
        }
        
        public static string DataType_CheckEngine {
            get {
                return ResourceManager.GetString("DataType_CheckEngine", resourceCulture);
            }
        }
        
        public static string DataType_CNT {
            get {
                return ResourceManager.GetString("DataType_CNT", resourceCulture);
            }
        }
        
        public static string DataType_CraneBoomAngle {
            get {
                return ResourceManager.GetString("DataType_CraneBoomAngle", resourceCulture);
            }
        }
        
        public static string DataType_CraneLoadRadius {
            get {
                return ResourceManager.GetString("DataType_CraneLoadRadius", resourceCulture);
            }
        }
        
        public static string DataType_CrashSensorState {
            get {
                return ResourceManager.GetString("DataType_CrashSensorState", resourceCulture);
            }
        }
        
        public static string DataType_CreationReasone {
            get {
                return ResourceManager.GetString("DataType_CreationReasone", resourceCulture);
            }
        }
        
        public static string DataType_Csdata {
            get {
                return ResourceManager.GetString("DataType_Csdata", resourceCulture);
            }
        }
        
        public static string DataType_Cst {
            get {
                return ResourceManager.GetString("DataType_Cst", resourceCulture);
            }
        }
        
        public static string DataType_CUR {
            get {
                return ResourceManager.GetString("DataType_CUR", resourceCulture);
            }
        }
        
        public static string DataType_CurExt {
            get {
                return ResourceManager.GetString("DataType_CurExt", resourceCulture);
            }
        }
        
        public static string DataType_DAT {
            get {
                return ResourceManager.GetString("DataType_DAT", resourceCulture);
            }
        }
        
        public static string DataType_Density {
            get {
                return ResourceManager.GetString("DataType_Density", resourceCulture);
            }
        }
        
        public static string DataType_Dimst {
            get {
                return ResourceManager.GetString("DataType_Dimst", resourceCulture);
            }
        }
        
        public static string DataType_DiscreteSensors {
            get {
                return ResourceManager.GetString("DataType_DiscreteSensors", resourceCulture);
            }
        }
        
        public static string DataType_DoorState {
            get {
                return ResourceManager.GetString("DataType_DoorState", resourceCulture);
            }
        }
        
        public static string DataType_DssDebugData {
            get {
                return ResourceManager.GetString("DataType_DssDebugData", resourceCulture);
            }
        }
        
        public static string DataType_DST {
            get {
                return ResourceManager.GetString("DataType_DST", resourceCulture);
            }
        }
        
        public static string DataType_DSTfb {
            get {
                return ResourceManager.GetString("DataType_DSTfb", resourceCulture);
            }
        }
        
        public static string DataType_DvrModuleState {
            get {
                return ResourceManager.GetString("DataType_DvrModuleState", resourceCulture);
            }
        }
        
        public static string DataType_Egtsacc {
            get {
                return ResourceManager.GetString("DataType_Egtsacc", resourceCulture);
            }
        }
        
        public static string DataType_Egtscr {
            get {
                return ResourceManager.GetString("DataType_Egtscr", resourceCulture);
            }
        }
        
        public static string DataType_ElectronicSealState {
            get {
                return ResourceManager.GetString("DataType_ElectronicSealState", resourceCulture);
            }
        }
        
        public static string DataType_EmergencyCallButton {
            get {
                return ResourceManager.GetString("DataType_EmergencyCallButton", resourceCulture);
            }
        }
        
        public static string DataType_EMT {
            get {
                return ResourceManager.GetString("DataType_EMT", resourceCulture);
            }
        }
        
        public static string DataType_ErrorState {
            get {
                return ResourceManager.GetString("DataType_ErrorState", resourceCulture);
            }
        }
        
        public static string DataType_ESP {
            get {
                return ResourceManager.GetString("DataType_ESP", resourceCulture);
            }
        }
        
        public static string DataType_EST {
            get {
                return ResourceManager.GetString("DataType_EST", resourceCulture);
            }
        }
        
        public static string DataType_ExternalAudioSwitch {
            get {
                return ResourceManager.GetString("DataType_ExternalAudioSwitch", resourceCulture);
            }
        }
        
        public static string DataType_FCW {
            get {
                return ResourceManager.GetString("DataType_FCW", resourceCulture);
            }
        }
        
        public static string DataType_FLV {
            get {
                return ResourceManager.GetString("DataType_FLV", resourceCulture);
            }
        }
        
        public static string DataType_FRQ {
            get {
                return ResourceManager.GetString("DataType_FRQ", resourceCulture);
            }
        }
        
        public static string DataType_FRT {
            get {
                return ResourceManager.GetString("DataType_FRT", resourceCulture);
            }
        }
        
        public static string DataType_GeofenceLocation {
            get {
                return ResourceManager.GetString("DataType_GeofenceLocation", resourceCulture);
            }
        }
        
        public static string DataType_HeadwayMeasurement {
            get {
                return ResourceManager.GetString("DataType_HeadwayMeasurement", resourceCulture);
            }
        }
        
        public static string DataType_Hit {
            get {
                return ResourceManager.GetString("DataType_Hit", resourceCulture);
            }
        }
        
        public static string DataType_IdAttachments {
            get {
                return ResourceManager.GetString("DataType_IdAttachments", resourceCulture);
            }
        }
        
        public static string DataType_IdData {
            get {
                return ResourceManager.GetString("DataType_IdData", resourceCulture);
            }
        }
        
        public static string DataType_IdFueler {
            get {
                return ResourceManager.GetString("DataType_IdFueler", resourceCulture);
            }
        }
        
        public static string DataType_IdOutput1 {
            get {
                return ResourceManager.GetString("DataType_IdOutput1", resourceCulture);
            }
        }
        
        public static string DataType_IdOutput2 {
            get {
                return ResourceManager.GetString("DataType_IdOutput2", resourceCulture);
            }
        }
        
        public static string DataType_IdOutput3 {
            get {
                return ResourceManager.GetString("DataType_IdOutput3", resourceCulture);
            }
        }
        
        public static string DataType_IdOutput4 {
            get {
                return ResourceManager.GetString("DataType_IdOutput4", resourceCulture);
            }
        }
        
        public static string DataType_IGN {
            get {
                return ResourceManager.GetString("DataType_IGN", resourceCulture);
            }
        }
        
        public static string DataType_InductionValue {
            get {
                return ResourceManager.GetString("DataType_InductionValue", resourceCulture);
            }
        }
        
        public static string DataType_IqFreezeCompressor {
            get {
                return ResourceManager.GetString("DataType_IqFreezeCompressor", resourceCulture);
            }
        }
        
        public static string DataType_IQFreezeError {
            get {
                return ResourceManager.GetString("DataType_IQFreezeError", resourceCulture);
            }
        }
        
        public static string DataType_IQFreezeState {
            get {
                return ResourceManager.GetString("DataType_IQFreezeState", resourceCulture);
            }
        }
        
        public static string DataType_IqFreezeSysState {
            get {
                return ResourceManager.GetString("DataType_IqFreezeSysState", resourceCulture);
            }
        }
        
        public static string DataType_LeftSignal {
            get {
                return ResourceManager.GetString("DataType_LeftSignal", resourceCulture);
            }
        }
        
        public static string DataType_LevelGage {
            get {
                return ResourceManager.GetString("DataType_LevelGage", resourceCulture);
            }
        }
        
        public static string DataType_Mechanism_move_state {
            get {
                return ResourceManager.GetString("DataType_Mechanism_move_state", resourceCulture);
            }
        }
        
        public static string DataType_Mechanism_position_state {
            get {
                return ResourceManager.GetString("DataType_Mechanism_position_state", resourceCulture);
            }
        }
        
        public static string DataType_MLT {
            get {
                return ResourceManager.GetString("DataType_MLT", resourceCulture);
            }
        }
        
        public static string DataType_Modem_State {
            get {
                return ResourceManager.GetString("DataType_Modem_State", resourceCulture);
            }
        }
        
        public static string DataType_MVS {
            get {
                return ResourceManager.GetString("DataType_MVS", resourceCulture);
            }
        }
        
        public static string DataType_NavigationMileage {
            get {
                return ResourceManager.GetString("DataType_NavigationMileage", resourceCulture);
            }
        }
        
        public static string DataType_Ndt {
            get {
                return ResourceManager.GetString("DataType_Ndt", resourceCulture);
            }
        }
        
        public static string DataType_NVD {
            get {
                return ResourceManager.GetString("DataType_NVD", resourceCulture);
            }
        }
        
        public static string DataType_OBD2Errors {
            get {
                return ResourceManager.GetString("DataType_OBD2Errors", resourceCulture);
            }
        }
        
        public static string DataType_OCS {
            get {
                return ResourceManager.GetString("DataType_OCS", resourceCulture);
            }
        }
        
        public static string DataType_OCSEx {
            get {
                return ResourceManager.GetString("DataType_OCSEx", resourceCulture);
            }
        }
        
        public static string DataType_Off {
            get {
                return ResourceManager.GetString("DataType_Off", resourceCulture);
            }
        }
        
        public static string DataType_OpeningAngle {
            get {
                return ResourceManager.GetString("DataType_OpeningAngle", resourceCulture);
            }
        }
        
        public static string DataType_PCW {
            get {
                return ResourceManager.GetString("DataType_PCW", resourceCulture);
            }
        }
        
        public static string DataType_PDF {
            get {
                return ResourceManager.GetString("DataType_PDF", resourceCulture);
            }
        }
        
        public static string DataType_PowerState {
            get {
                return ResourceManager.GetString("DataType_PowerState", resourceCulture);
            }
        }
        
        public static string DataType_PowerStatus {
            get {
                return ResourceManager.GetString("DataType_PowerStatus", resourceCulture);
            }
        }
        
        public static string DataType_PRS {
            get {
                return ResourceManager.GetString("DataType_PRS", resourceCulture);
            }
        }
        
        public static string DataType_PRT {
            get {
                return ResourceManager.GetString("DataType_PRT", resourceCulture);
            }
        }
        
        public static string DataType_PTO {
            get {
                return ResourceManager.GetString("DataType_PTO", resourceCulture);
            }
        }
        
        public static string DataType_Radio_modem_state {
            get {
                return ResourceManager.GetString("DataType_Radio_modem_state", resourceCulture);
            }
        }
        
        public static string DataType_RData {
            get {
                return ResourceManager.GetString("DataType_RData", resourceCulture);
            }
        }
        
        public static string DataType_RightSignal {
            get {
                return ResourceManager.GetString("DataType_RightSignal", resourceCulture);
            }
        }
        
        public static string DataType_Sbst {
            get {
                return ResourceManager.GetString("DataType_Sbst", resourceCulture);
            }
        }
        
        public static string DataType_SFlags {
            get {
                return ResourceManager.GetString("DataType_SFlags", resourceCulture);
            }
        }
        
        public static string DataType_Sms {
            get {
                return ResourceManager.GetString("DataType_Sms", resourceCulture);
            }
        }
        
        public static string DataType_SpeedViolation {
            get {
                return ResourceManager.GetString("DataType_SpeedViolation", resourceCulture);
            }
        }
        
        public static string DataType_SpeedViolationDebug {
            get {
                return ResourceManager.GetString("DataType_SpeedViolationDebug", resourceCulture);
            }
        }
        
        public static string DataType_Status {
            get {
                return ResourceManager.GetString("DataType_Status", resourceCulture);
            }
        }
        
        public static string DataType_Strike3DSensor {
            get {
                return ResourceManager.GetString("DataType_Strike3DSensor", resourceCulture);
            }
        }
        
        public static string DataType_TemperatureExt {
            get {
                return ResourceManager.GetString("DataType_TemperatureExt", resourceCulture);
            }
        }
        
        public static string DataType_TextMessage {
            get {
                return ResourceManager.GetString("DataType_TextMessage", resourceCulture);
            }
        }
        
        public static string DataType_Tgst {
            get {
                return ResourceManager.GetString("DataType_Tgst", resourceCulture);
            }
        }
        
        public static string DataType_TMP {
            get {
                return ResourceManager.GetString("DataType_TMP", resourceCulture);
            }
        }
        
        public static string DataType_TotalEngineTime {
            get {
                return ResourceManager.GetString("DataType_TotalEngineTime", resourceCulture);
            }
        }
        
        public static string DataType_TotalFuelRate {
            get {
                return ResourceManager.GetString("DataType_TotalFuelRate", resourceCulture);
            }
        }
        
        public static string DataType_TotalRun {
            get {
                return ResourceManager.GetString("DataType_TotalRun", resourceCulture);
            }
        }
        
        public static string DataType_TrailerWeight {
            get {
                return ResourceManager.GetString("DataType_TrailerWeight", resourceCulture);
            }
        }
        
        public static string DataType_TRS {
            get {
                return ResourceManager.GetString("DataType_TRS", resourceCulture);
            }
        }
        
        public static string DataType_TST {
            get {
                return ResourceManager.GetString("DataType_TST", resourceCulture);
            }
        }
        
        public static string DataType_UFCW {
            get {
                return ResourceManager.GetString("DataType_UFCW", resourceCulture);
            }
        }
        
        public static string DataType_Vcd {
            get {
                return ResourceManager.GetString("DataType_Vcd", resourceCulture);
            }
        }
        
        public static string DataType_VehicleSpeed {
            get {
                return ResourceManager.GetString("DataType_VehicleSpeed", resourceCulture);
            }
        }
        
        public static string DataType_VibrationLevel {
            get {
                return ResourceManager.GetString("DataType_VibrationLevel", resourceCulture);
            }
        }
        
        public static string DataType_VibrationLevelEx {
            get {
                return ResourceManager.GetString("DataType_VibrationLevelEx", resourceCulture);
            }
        }
        
        public static string DataType_VIN {
            get {
                return ResourceManager.GetString("DataType_VIN", resourceCulture);
            }
        }
        
        public static string DataType_VLT {
            get {
                return ResourceManager.GetString("DataType_VLT", resourceCulture);
            }
        }
        
        public static string DataType_VLT_ACC {
            get {
                return ResourceManager.GetString("DataType_VLT_ACC", resourceCulture);
            }
        }
        
        public static string DataType_VLT_SUP {
            get {
                return ResourceManager.GetString("DataType_VLT_SUP", resourceCulture);
            }
        }
        
        public static string DataType_VLTfb {
            get {
                return ResourceManager.GetString("DataType_VLTfb", resourceCulture);
            }
        }
        
        public static string DataType_Wipers {
            get {
                return ResourceManager.GetString("DataType_Wipers", resourceCulture);
            }
        }
        
        public static string DataType_XDop {
            get {
                return ResourceManager.GetString("DataType_XDop", resourceCulture);
            }
        }
        
        public static string DataTypes_HMW {
            get {
                return ResourceManager.GetString("DataTypes_HMW", resourceCulture);
            }
        }
        
        public static string DataTypes_LDW {
            get {
                return ResourceManager.GetString("DataTypes_LDW", resourceCulture);
            }
        }
        
        public static string DataTypes_SmartCardState {
            get {
                return ResourceManager.GetString("DataTypes_SmartCardState", resourceCulture);
            }
        }
        
        public static string DeviceType {
            get {
                return ResourceManager.GetString("DeviceType", resourceCulture);
            }
        }
        
        public static string Dump {
            get {
                return ResourceManager.GetString("Dump", resourceCulture);
            }
        }
        
        public static string DumpSize {
            get {
                return ResourceManager.GetString("DumpSize", resourceCulture);
            }
        }
        
        public static string End_Of_Multi_pack {
            get {
                return ResourceManager.GetString("End_Of_Multi_pack", resourceCulture);
            }
        }
        
        public static string ExchangeMode {
            get {
                return ResourceManager.GetString("ExchangeMode", resourceCulture);
            }
        }
        
        public static string ExchangeModes_Encrypted {
            get {
                return ResourceManager.GetString("ExchangeModes_Encrypted", resourceCulture);
            }
        }
        
        public static string ExchangeModes_NotEncrypted {
            get {
                return ResourceManager.GetString("ExchangeModes_NotEncrypted", resourceCulture);
            }
        }
        
        public static string FBExceptionMessage {
            get {
                return ResourceManager.GetString("FBExceptionMessage", resourceCulture);
            }
        }
        
        public static string FirmwareVersion {
            get {
                return ResourceManager.GetString("FirmwareVersion", resourceCulture);
            }
        }
        
        public static string FrameId {
            get {
                return ResourceManager.GetString("FrameId", resourceCulture);
            }
        }
        
        public static string FuelTanksReportView_FuelTanksReportView_Settings {
            get {
                return ResourceManager.GetString("FuelTanksReportView_FuelTanksReportView_Settings", resourceCulture);
            }
        }
        
        public static string GroupNotFoundCaption {
            get {
                return ResourceManager.GetString("GroupNotFoundCaption", resourceCulture);
            }
        }
        
        public static string GroupNotFoundText {
            get {
                return ResourceManager.GetString("GroupNotFoundText", resourceCulture);
            }
        }
        
        public static string HardwareVersion {
            get {
                return ResourceManager.GetString("HardwareVersion", resourceCulture);
            }
        }
        
        public static string ID {
            get {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }
        
        public static string IgnitionPack_IgnitionState {
            get {
                return ResourceManager.GetString("IgnitionPack_IgnitionState", resourceCulture);
            }
        }
        
        public static string IgnitionPack_IgnitionStates_OFF {
            get {
                return ResourceManager.GetString("IgnitionPack_IgnitionStates_OFF", resourceCulture);
            }
        }
        
        public static string IgnitionPack_IgnitionStates_ON {
            get {
                return ResourceManager.GetString("IgnitionPack_IgnitionStates_ON", resourceCulture);
            }
        }
        
        public static string IsSnapshot {
            get {
                return ResourceManager.GetString("IsSnapshot", resourceCulture);
            }
        }
        
        public static string KeyLength {
            get {
                return ResourceManager.GetString("KeyLength", resourceCulture);
            }
        }
        
        public static string Latitude {
            get {
                return ResourceManager.GetString("Latitude", resourceCulture);
            }
        }
        
        public static string LocalTransportSenderAndReceiverSeparator {
            get {
                return ResourceManager.GetString("LocalTransportSenderAndReceiverSeparator", resourceCulture);
            }
        }
        
        public static string Longitude {
            get {
                return ResourceManager.GetString("Longitude", resourceCulture);
            }
        }
        
        public static string MainForm_Init_ReadLastDateError {
            get {
                return ResourceManager.GetString("MainForm_Init_ReadLastDateError", resourceCulture);
            }
        }
        
        public static string MainStrings_DataType {
            get {
                return ResourceManager.GetString("MainStrings_DataType", resourceCulture);
            }
        }
        
        public static string MainStrings_DateTime {
            get {
                return ResourceManager.GetString("MainStrings_DateTime", resourceCulture);
            }
        }
        
        public static string MainStrings_DateTime1 {
            get {
                return ResourceManager.GetString("MainStrings_DateTime1", resourceCulture);
            }
        }
        
        public static string MainStrings_NetNumber {
            get {
                return ResourceManager.GetString("MainStrings_NetNumber", resourceCulture);
            }
        }
        
        public static string MainStrings_PackOfType {
            get {
                return ResourceManager.GetString("MainStrings_PackOfType", resourceCulture);
            }
        }
        
        public static string MainStrings_Port {
            get {
                return ResourceManager.GetString("MainStrings_Port", resourceCulture);
            }
        }
        
        public static string MainStrings_Port1 {
            get {
                return ResourceManager.GetString("MainStrings_Port1", resourceCulture);
            }
        }
        
        public static string MainStrings_Receiver {
            get {
                return ResourceManager.GetString("MainStrings_Receiver", resourceCulture);
            }
        }
        
        public static string MainStrings_Sender {
            get {
                return ResourceManager.GetString("MainStrings_Sender", resourceCulture);
            }
        }
        
        public static string MeasureString_Celsius {
            get {
                return ResourceManager.GetString("MeasureString_Celsius", resourceCulture);
            }
        }
        
        public static string MeasureString_Coordinates {
            get {
                return ResourceManager.GetString("MeasureString_Coordinates", resourceCulture);
            }
        }
        
        public static string MeasureString_CU {
            get {
                return ResourceManager.GetString("MeasureString_CU", resourceCulture);
            }
        }
        
        public static string MeasureString_Hertz {
            get {
                return ResourceManager.GetString("MeasureString_Hertz", resourceCulture);
            }
        }
        
        public static string MeasureString_Litr {
            get {
                return ResourceManager.GetString("MeasureString_Litr", resourceCulture);
            }
        }
        
        public static string MeasureString_MLT {
            get {
                return ResourceManager.GetString("MeasureString_MLT", resourceCulture);
            }
        }
        
        public static string MeasureString_PC {
            get {
                return ResourceManager.GetString("MeasureString_PC", resourceCulture);
            }
        }
        
        public static string MeasureString_Proc {
            get {
                return ResourceManager.GetString("MeasureString_Proc", resourceCulture);
            }
        }
        
        public static string MeasureString_PSI {
            get {
                return ResourceManager.GetString("MeasureString_PSI", resourceCulture);
            }
        }
        
        public static string MeasureString_RPM {
            get {
                return ResourceManager.GetString("MeasureString_RPM", resourceCulture);
            }
        }
        
        public static string MeasureString_Second {
            get {
                return ResourceManager.GetString("MeasureString_Second", resourceCulture);
            }
        }
        
        public static string MeasureString_VLT {
            get {
                return ResourceManager.GetString("MeasureString_VLT", resourceCulture);
            }
        }
        
        public static string MechanizmMoveEnumExtensions_ToLocalizationString_Moving {
            get {
                return ResourceManager.GetString("MechanizmMoveEnumExtensions_ToLocalizationString_Moving", resourceCulture);
            }
        }
        
        public static string MechanizmMoveState_Move_state {
            get {
                return ResourceManager.GetString("MechanizmMoveState_Move_state", resourceCulture);
            }
        }
        
        public static string MechanizmMoveStatePack_MoveStates_Stay {
            get {
                return ResourceManager.GetString("MechanizmMoveStatePack_MoveStates_Stay", resourceCulture);
            }
        }
        
        public static string MechanizmParkState_ParkState {
            get {
                return ResourceManager.GetString("MechanizmParkState_ParkState", resourceCulture);
            }
        }
        
        public static string MechanizmParkState_ParkStates_Not_Park {
            get {
                return ResourceManager.GetString("MechanizmParkState_ParkStates_Not_Park", resourceCulture);
            }
        }
        
        public static string MechanizmParkState_ParkStates_Park {
            get {
                return ResourceManager.GetString("MechanizmParkState_ParkStates_Park", resourceCulture);
            }
        }
        
        public static string ModemState_GprsState_Activated {
            get {
                return ResourceManager.GetString("ModemState_GprsState_Activated", resourceCulture);
            }
        }
        
        public static string ModemState_GprsState_Activating {
            get {
                return ResourceManager.GetString("ModemState_GprsState_Activating", resourceCulture);
            }
        }
        
        public static string ModemState_GprsState_NoActive {
            get {
                return ResourceManager.GetString("ModemState_GprsState_NoActive", resourceCulture);
            }
        }
        
        public static string ModemState_NetworkRegistrationState_Home_Network {
            get {
                return ResourceManager.GetString("ModemState_NetworkRegistrationState_Home_Network", resourceCulture);
            }
        }
        
        public static string ModemState_NetworkRegistrationState_No_Registration {
            get {
                return ResourceManager.GetString("ModemState_NetworkRegistrationState_No_Registration", resourceCulture);
            }
        }
        
        public static string ModemState_NetworkRegistrationState_Rouming {
            get {
                return ResourceManager.GetString("ModemState_NetworkRegistrationState_Rouming", resourceCulture);
            }
        }
        
        public static string ModemState_ServerConectState_Connected {
            get {
                return ResourceManager.GetString("ModemState_ServerConectState_Connected", resourceCulture);
            }
        }
        
        public static string ModemState_ServerConectState_Connecting {
            get {
                return ResourceManager.GetString("ModemState_ServerConectState_Connecting", resourceCulture);
            }
        }
        
        public static string ModemState_ServerConectState_NoConnect {
            get {
                return ResourceManager.GetString("ModemState_ServerConectState_NoConnect", resourceCulture);
            }
        }
        
        public static string ModemStatePack_GPRS_state {
            get {
                return ResourceManager.GetString("ModemStatePack_GPRS_state", resourceCulture);
            }
        }
        
        public static string ModemStatePack_NetwortkRegistration {
            get {
                return ResourceManager.GetString("ModemStatePack_NetwortkRegistration", resourceCulture);
            }
        }
        
        public static string ModemStatePack_server_connect_state {
            get {
                return ResourceManager.GetString("ModemStatePack_server_connect_state", resourceCulture);
            }
        }
        
        public static string ModemStatePack_signal_power {
            get {
                return ResourceManager.GetString("ModemStatePack_signal_power", resourceCulture);
            }
        }
        
        public static string MvsState_MoveState {
            get {
                return ResourceManager.GetString("MvsState_MoveState", resourceCulture);
            }
        }
        
        public static string MvsState_MoveStates_Moving {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Moving", resourceCulture);
            }
        }
        
        public static string MvsState_MoveStates_Stopped {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Stopped", resourceCulture);
            }
        }
        
        public static string MvsState_MoveStates_Stopping {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Stopping", resourceCulture);
            }
        }
        
        public static string MvsState_MoveStates_Transportation {
            get {
                return ResourceManager.GetString("MvsState_MoveStates_Transportation", resourceCulture);
            }
        }
        
        public static string NaviType {
            get {
                return ResourceManager.GetString("NaviType", resourceCulture);
            }
        }
        
        public static string NaviType_Galileo {
            get {
                return ResourceManager.GetString("NaviType_Galileo", resourceCulture);
            }
        }
        
        public static string NaviType_Glonass {
            get {
                return ResourceManager.GetString("NaviType_Glonass", resourceCulture);
            }
        }
        
        public static string NaviType_Gps {
            get {
                return ResourceManager.GetString("NaviType_Gps", resourceCulture);
            }
        }
        
        public static string NaviType_NoData {
            get {
                return ResourceManager.GetString("NaviType_NoData", resourceCulture);
            }
        }
        
        public static string NetNumber {
            get {
                return ResourceManager.GetString("NetNumber", resourceCulture);
            }
        }
        
        public static string NewID {
            get {
                return ResourceManager.GetString("NewID", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string NumOfSat {
            get {
                return ResourceManager.GetString("NumOfSat", resourceCulture);
            }
        }
        
        public static string OcsPack_OpenCaseState {
            get {
                return ResourceManager.GetString("OcsPack_OpenCaseState", resourceCulture);
            }
        }
        
        public static string OcsPack_OpenCaseStates_Closed {
            get {
                return ResourceManager.GetString("OcsPack_OpenCaseStates_Closed", resourceCulture);
            }
        }
        
        public static string OcsPack_OpenCaseStates_Opened {
            get {
                return ResourceManager.GetString("OcsPack_OpenCaseStates_Opened", resourceCulture);
            }
        }
        
        public static string Pack_must_have_Transport_to_CalculateCrc {
            get {
                return ResourceManager.GetString("Pack_must_have_Transport_to_CalculateCrc", resourceCulture);
            }
        }
        
        public static string PacksFieldsSeparator {
            get {
                return ResourceManager.GetString("PacksFieldsSeparator", resourceCulture);
            }
        }
        
        public static string PacksFieldsSeparator1 {
            get {
                return ResourceManager.GetString("PacksFieldsSeparator1", resourceCulture);
            }
        }
        
        public static string PacksFieldValueSeparator {
            get {
                return ResourceManager.GetString("PacksFieldValueSeparator", resourceCulture);
            }
        }
        
        public static string PacksFieldValueSeparator1 {
            get {
                return ResourceManager.GetString("PacksFieldValueSeparator1", resourceCulture);
            }
        }
        
        public static string PasswordHash {
            get {
                return ResourceManager.GetString("PasswordHash", resourceCulture);
            }
        }
        
        public static string PasswordHashSize {
            get {
                return ResourceManager.GetString("PasswordHashSize", resourceCulture);
            }
        }
        
        public static string RouteEditorForm_EmptyZoneCatalogue {
            get {
                return ResourceManager.GetString("RouteEditorForm_EmptyZoneCatalogue", resourceCulture);
            }
        }
        
        public static string RouteEditorForm_EmptyZoneName {
            get {
                return ResourceManager.GetString("RouteEditorForm_EmptyZoneName", resourceCulture);
            }
        }
        
        public static string ScoutRetranslatorExView_ScoutRetranslatorExView_OtherServerRetranslation {
            get {
                return ResourceManager.GetString("ScoutRetranslatorExView_ScoutRetranslatorExView_OtherServerRetranslation", resourceCulture);
            }
        }
        
        public static string SelecRegNoForm_SelecRegNoForm_ {
            get {
                return ResourceManager.GetString("SelecRegNoForm_SelecRegNoForm_", resourceCulture);
            }
        }
        
        public static string SelecRegNoForm_SelecRegNoForm_Отмена {
            get {
                return ResourceManager.GetString("SelecRegNoForm_SelecRegNoForm_Отмена", resourceCulture);
            }
        }
        
        public static string SettingsCRC {
            get {
                return ResourceManager.GetString("SettingsCRC", resourceCulture);
            }
        }
        
        public static string Speed {
            get {
                return ResourceManager.GetString("Speed", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string TotalPacks {
            get {
                return ResourceManager.GetString("TotalPacks", resourceCulture);
            }
        }
        
        public static string TripState {
            get {
                return ResourceManager.GetString("TripState", resourceCulture);
            }
        }
        
        public static string Type_Ack {
            get {
                return ResourceManager.GetString("Type_Ack", resourceCulture);
            }
        }
        
        public static string Type_Auth {
            get {
                return ResourceManager.GetString("Type_Auth", resourceCulture);
            }
        }
        
        public static string Type_ClearPassword {
            get {
                return ResourceManager.GetString("Type_ClearPassword", resourceCulture);
            }
        }
        
        public static string Type_CNT {
            get {
                return ResourceManager.GetString("Type_CNT", resourceCulture);
            }
        }
        
        public static string Type_DebugData {
            get {
                return ResourceManager.GetString("Type_DebugData", resourceCulture);
            }
        }
        
        public static string Type_DST {
            get {
                return ResourceManager.GetString("Type_DST", resourceCulture);
            }
        }
        
        public static string Type_ESP {
            get {
                return ResourceManager.GetString("Type_ESP", resourceCulture);
            }
        }
        
        public static string Type_EventsLog {
            get {
                return ResourceManager.GetString("Type_EventsLog", resourceCulture);
            }
        }
        
        public static string Type_FLV {
            get {
                return ResourceManager.GetString("Type_FLV", resourceCulture);
            }
        }
        
        public static string Type_FRQ {
            get {
                return ResourceManager.GetString("Type_FRQ", resourceCulture);
            }
        }
        
        public static string Type_FRT {
            get {
                return ResourceManager.GetString("Type_FRT", resourceCulture);
            }
        }
        
        public static string Type_FWBlock {
            get {
                return ResourceManager.GetString("Type_FWBlock", resourceCulture);
            }
        }
        
        public static string Type_FwUpdate {
            get {
                return ResourceManager.GetString("Type_FwUpdate", resourceCulture);
            }
        }
        
        public static string Type_IsSourceData {
            get {
                return ResourceManager.GetString("Type_IsSourceData", resourceCulture);
            }
        }
        
        public static string Type_MLT {
            get {
                return ResourceManager.GetString("Type_MLT", resourceCulture);
            }
        }
        
        public static string Type_NAck {
            get {
                return ResourceManager.GetString("Type_NAck", resourceCulture);
            }
        }
        
        public static string Type_Node {
            get {
                return ResourceManager.GetString("Type_Node", resourceCulture);
            }
        }
        
        public static string Type_NVD {
            get {
                return ResourceManager.GetString("Type_NVD", resourceCulture);
            }
        }
        
        public static string Type_PWI {
            get {
                return ResourceManager.GetString("Type_PWI", resourceCulture);
            }
        }
        
        public static string Type_Reset {
            get {
                return ResourceManager.GetString("Type_Reset", resourceCulture);
            }
        }
        
        public static string Type_SetID {
            get {
                return ResourceManager.GetString("Type_SetID", resourceCulture);
            }
        }
        
        public static string Type_SetPassword {
            get {
                return ResourceManager.GetString("Type_SetPassword", resourceCulture);
            }
        }
        
        public static string Type_Settings {
            get {
                return ResourceManager.GetString("Type_Settings", resourceCulture);
            }
        }
        
        public static string Type_SetWorkMode {
            get {
                return ResourceManager.GetString("Type_SetWorkMode", resourceCulture);
            }
        }
        
        public static string Type_TMP {
            get {
                return ResourceManager.GetString("Type_TMP", resourceCulture);
            }
        }
        
        public static string Type_TRS {
            get {
                return ResourceManager.GetString("Type_TRS", resourceCulture);
            }
        }
        
        public static string Type_TST {
            get {
                return ResourceManager.GetString("Type_TST", resourceCulture);
            }
        }
        
        public static string Type_VLT {
            get {
                return ResourceManager.GetString("Type_VLT", resourceCulture);
            }
        }
        
        public static string Type_WiresSettings {
            get {
                return ResourceManager.GetString("Type_WiresSettings", resourceCulture);
            }
        }
        
        public static string TyreNum {
            get {
                return ResourceManager.GetString("TyreNum", resourceCulture);
            }
        }
        
        public static string TyrePressure {
            get {
                return ResourceManager.GetString("TyrePressure", resourceCulture);
            }
        }
        
        public static string TyreTemperature {
            get {
                return ResourceManager.GetString("TyreTemperature", resourceCulture);
            }
        }
        
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        public static string WireSettingsCRC {
            get {
                return ResourceManager.GetString("WireSettingsCRC", resourceCulture);
            }
        }
        
        public static string WorkMode {
            get {
                return ResourceManager.GetString("WorkMode", resourceCulture);
            }
        }
        
        public static string WorkModes_CLB {
            get {
                return ResourceManager.GetString("WorkModes_CLB", resourceCulture);
            }
        }
        
        public static string WorkModes_CMD {
            get {
                return ResourceManager.GetString("WorkModes_CMD", resourceCulture);
            }
        }
        
        public static string WorkModes_OFF {
            get {
                return ResourceManager.GetString("WorkModes_OFF", resourceCulture);
            }
        }
        
        public static string WorkModes_SLV {
            get {
                return ResourceManager.GetString("WorkModes_SLV", resourceCulture);
            }
        }
        
        public static string WorkModes_WRK {
            get {
                return ResourceManager.GetString("WorkModes_WRK", resourceCulture);
            }
        }
        
        public static string WpfRoutePlayerForm_UpdateCharts_OutOfMemoryBeckgroundExeptionString {
            get {
                return ResourceManager.GetString("WpfRoutePlayerForm_UpdateCharts_OutOfMemoryBeckgroundExeptionString", resourceCulture);
            }
        }
        
        public static string WpfRoutePlayerForm_UpdateCharts_OutOfMemoryExeptionString {
            get {
                return ResourceManager.GetString("WpfRoutePlayerForm_UpdateCharts_OutOfMemoryExeptionString", resourceCulture);
            }
        }
        
        public static string XmlCRC {
            get {
                return ResourceManager.GetString("XmlCRC", resourceCulture);
            }
        }
        
        public static string ZoneCatalogueForm_ZoneCatalogueForm_Каталог_гео_зон {
            get {
                return ResourceManager.GetString("ZoneCatalogueForm_ZoneCatalogueForm_Каталог_гео_зон", resourceCulture);
            }
        }
        
        public static string ZoneCatalogueForm_ZoneCatalogueForm_Отмена {
            get {
                return ResourceManager.GetString("ZoneCatalogueForm_ZoneCatalogueForm_Отмена", resourceCulture);
            }
        }
    }
}
