/*
 * Turns a pack type code into a new, empty pack object of the class that handles that code, and
 * builds the acknowledgement sent back for a received pack. A single shared factory is reached
 * through Instance. CreatePack switches over PackType and creates a fresh object on each call;
 * several codes often share one class. It then stamps the requested code onto the result, so a
 * shared class still knows which code it carries. Codes without a case give null. CreateAnswer
 * reads the received pack's transport checksum into the answer.
 */
using System;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600
{
    /// <summary>
    /// Keeps no state apart from the shared instance, so one object can serve every caller. No
    /// constructor is declared, so the implicit public one also lets separate instances be made.
    /// </summary>
    public class PacksFactory
    {
        private static PacksFactory _instance;
        public static PacksFactory Instance
        {
            // Created on the first read of Instance; the same object is returned on each later
            // read.
            get { return _instance ?? (_instance = new PacksFactory()); }
        }

        /// <summary>
        /// Returns a new object on every call, so callers may fill and keep it without affecting
        /// other packs. The switch only picks the class, and the shared tail sets Type on every
        /// non-null result. For example, CreatePack(PackType.Ack) returns an AnswerPack whose Type
        /// is Ack, while NAck gives the same class with Type NAck.
        /// </summary>
        public Packs.BasePack CreatePack(PackType type)
        {
            // Left unassigned until a case picks the class. Every case either assigns it and
            // breaks or, for the default, returns, so it is always set before the Type assignment
            // below.
            Packs.BasePack res;

            // Each code is mapped by its own case label with no range-based fallback, so a new
            // PackType value needs a case here to get a pack.
            switch (type)
            {
                case PackType.Auth:
                    res = new Packs.AuthPack();
                    break;

                // Positive and negative acknowledgements share AnswerPack; only the Type set at
                // the end tells them apart.
                case PackType.NAck:
                case PackType.Ack:
                    res = new Packs.AnswerPack();
                    break;

                // Node and NodeEx map to separate classes; NodePack reads the fixed 12-byte
                // identity block.
                case PackType.Node:
                    res = new Packs.NodePack();
                    break;

            case PackType.NodeEx:
                res = new Packs.NodeExPack();
                break;

                    case PackType.MLT:
                    res = new Packs.MultiPack();
                    break;

                case PackType.NVD:
                    res = new Packs.DataPacks.NaviPack();
                    break;

                case PackType.MST:
                    res = new Packs.DataPacks.ModemStatePack();
                    break;

                case PackType.TRS:
                    res = new Packs.DataPacks.TrsPack();
                    break;

                case PackType.TST:
                    res = new Packs.DataPacks.TstPack();
                    break;

                // All codes in this run share StateBytePack, the class OcsPack extends. They
                // differ only by the Type stamped below, so anything that interprets the value
                // must switch on Type rather than on the class.
                case PackType.DST:
                case PackType.CNT:
                case PackType.FRT:
                case PackType.PRS:
                case PackType.VibrationLevel:
                case PackType.CrashSensorState:
                case PackType.EmergencyCallButton:
                case PackType.ExternalAudioSwitch:
                case PackType.VehicleSpeed:
                case PackType.FCW:
                case PackType.PCW:
                case PackType.UFCW:
                case PackType.Brakes:
                case PackType.LeftSignal:
                case PackType.RightSignal:
                case PackType.Wipers:
                case PackType.CheckEngine:
                case PackType.HeadwayMeasurement:
                case PackType.OpeningAngle:
                case PackType.BattaryPercentage:
                case PackType.CamTamper:
                case PackType.PTO:
                case PackType.DoorState:
                case PackType.IqFreezeSysState:
                case PackType.IqFreezeCompressor:
                    res = new Packs.DataPacks.StateBytePack();
                    break;

                // This run shares StateUShortPack. Adding a code here only selects that class and
                // gives it no code-specific handling.
                case PackType.FRQ:
                case PackType.VLT:
                case PackType.PDF:
                case PackType.FLV:
                case PackType.ESP:
                case PackType.Axw:
                case PackType.Trw:
                case PackType.Crw:
                case PackType.FRTEx:
                case PackType.Cur:
                case PackType.Density:
                case PackType.VLT_ACC:
                case PackType.VLT_SUP:
                case PackType.VibrationLevelEx:
                case PackType.CraneLoadRadius:
                case PackType.CraneBoomAngle:
                case PackType.Hit:
                    res = new Packs.DataPacks.StateUShortPack();
                    break;

                // The side and vertical acceleration codes share StateShortPack, a class separate
                // from the StateUShortPack group above.
                case PackType.AccelToSide:
                case PackType.AccelZ:
                    res = new Packs.DataPacks.StateShortPack();
                    break;

                // These seven codes share StateUIntPack, while Rtl below gets its own
                // TotalRunPack.
                case PackType.EMT:
                case PackType.EST:
                case PackType.PRT:
                case PackType.Flr:
                case PackType.Etm:
                case PackType.LevelGage:
                case PackType.NavigationMileage:
                    res = new Packs.DataPacks.StateUIntPack();
                    break;

                case PackType.Rtl:
                    res = new Packs.DataPacks.TotalRunPack();
                    break;

                // The extended voltage, frequency, counter and current codes share StateIntPack
                // rather than the classes of their basic forms. VLT and FRQ use StateUShortPack,
                // and CNT uses StateBytePack.
                case PackType.VltEx:
                case PackType.FrqEx:
                case PackType.CntEx:
                case PackType.CurrentExt:
                    res = new Packs.DataPacks.StateIntPack();
                    break;

                // TMP is the only code in this switch mapped to StateSBytePack.
                case PackType.TMP:
                    res = new Packs.DataPacks.StateSBytePack();
                    break;

                case PackType.MVS:
                    res = new Packs.DataPacks.MvsState();
                    break;

                case PackType.ALR:
                    res = new Packs.DataPacks.AlarmPack();
                    break;

                // OcsPack is named without the DataPacks prefix and is resolved through the using
                // directive. It reads a StateBytePack state as open or closed.
                case PackType.OCS:
                    res = new OcsPack();
                    break;

                case PackType.IGN:
                    res = new Packs.DataPacks.IgnitionPack();
                    break;

                case PackType.ACL:
                    res = new Packs.DataPacks.AccelPack();
                    break;

                case PackType.MPS:
                    res = new Packs.DataPacks.MechanizmParkState();
                    break;

                case PackType.MMV:
                    res = new Packs.DataPacks.MechanizmMoveStatePack();
                    break;

                case PackType.Pwr:
                    res = new Packs.DataPacks.PowerStatePack();
                    break;

                case PackType.DsTfb:
                    res = new Packs.DataPacks.DiscreteWithFillBackPack();
                    break;

                case PackType.VlTfb:
                    res = new Packs.DataPacks.VoltageWithFillBackPack();
                    break;

                case PackType.Dat:
                    res = new Packs.DataPacks.DateTimePack();
                    break;

                case PackType.SFlags:
                    res = new Packs.DataPacks.StateFlagsPack();
                    break;

                case PackType.RData:
                    res = new Packs.DataPacks.RetransmitPack();
                    break;

                case PackType.Vcd:
                    res = new Packs.DataPacks.VoiceCallDataPack();
                    break;

                // Even the no-data code yields an object, so a null from this method means only
                // that the code has no case.
                case PackType.Ndt:
                    res = new Packs.DataPacks.NoDataPack();
                    break;

                case PackType.Err:
                    res = new Packs.DataPacks.ErrorFlagsPack();
                    break;
                // Both identification codes share IdDataPack and are told apart by Type.
                case PackType.IdData:
                case PackType.IdFueler:
                    res = new Packs.DataPacks.IdDataPack();
                    break;

                case PackType.Status:
                    res = new Packs.DataPacks.StatusPack();
                    break;

                case PackType.TextMessage:
                    res = new Packs.DataPacks.TextMessagePack();
                    break;

                case PackType.AccelBrake:
                    res = new Packs.DataPacks.AccelBrakePack();
                    break;

                case PackType.PowerStatus:
                    res = new Packs.DataPacks.PowerStatusPack();
                    break;

                case PackType.GapWeight:
                    res = new Packs.DataPacks.GapWeightPack();
                    break;

                case PackType.TahoStatus:
                    res = new Packs.DataPacks.TahoStatePack();
                    break;

                case PackType.DimmerState:
                    res = new Packs.DataPacks.DimmerStatePack();
                    break;

                case PackType.BeamHeadlightsState:
                    res = new Packs.DataPacks.BeamHeadlightsStatePack();
                    break;

                case PackType.SeatBeltState:
                    res = new Packs.DataPacks.SeatBeltStatePack();
                    break;

                case PackType.CrashSensor:
                    res = new Packs.DataPacks.CrashInfoDataPack();
                    break;

                case PackType.CrashSensorData:
                    res = new Packs.DataPacks.CrashAccelDataPack();
                    break;

                // The additional-case code uses OcsExPack, not the OcsPack used for OCS.
                case PackType.OpenAdditionalCase:
                    res = new Packs.DataPacks.OcsExPack();
                    break;

                case PackType.LDW:
                    res = new Packs.DataPacks.LDWPack();
                    break;

                case PackType.HMW:
                    res = new Packs.DataPacks.HMWPack();
                    break;

                case PackType.CellState:
                    res = new Packs.DataPacks.CellStatePack();
                    break;

                case PackType.BeaconState:
                    res = new Packs.DataPacks.BeaconStatePack();
                    break;

                case PackType.Strike3D:
                    res = new Packs.DataPacks.Strike3DPack();
                    break;

                case PackType.ElectronicSealState:
                    res = new Packs.DataPacks.ElectronicSealStatePack();
                    break;

                // Induction value and extended temperature share StateFloatPack and are
                // distinguished only by Type.
                case PackType.InductionValue:
                case PackType.TemperatureExt:
                    res = new Packs.DataPacks.StateFloatPack();
                    break;

                case PackType.DvrModuleState:
                    res = new Packs.DataPacks.DvrModuleStatePack();
                    break;

                case PackType.CamState:
                    res = new Packs.DataPacks.CamsStatusPack();
                    break;

                case PackType.IqFreezeError:
                    res = new Packs.DataPacks.IqFreezePack();
                    break;

                case PackType.IqFreezeState:
                    res = new Packs.DataPacks.IqFreezeState();
                    break;
                case PackType.DssDebugData:
                    res = new Packs.DataPacks.DebugAccelDataPack();
                    break;

                case PackType.OBD2Errors:
                    res = new Packs.DataPacks.Obd2ErrorsPack();
                    break;

                case PackType.VIN:
                    res = new Packs.DataPacks.VinPack();
                    break;

                case PackType.IdAttachments:
                    res = new Packs.DataPacks.IdAttachmentsPack();
                    break;

                case PackType.GeofenceLocation:
                    res = new Packs.DataPacks.GeofenceLocationPack();
                    break;

                case PackType.XDop:
                    res = new Packs.DataPacks.XDopPack();
                    break;

                case PackType.SpeedViolation:
                    res = new Packs.DataPacks.SpeedViolationPack();
                    break;

                case PackType.SpeedViolationDebug:
                    res = new Packs.DataPacks.SpeedViolationDebugPack();
                    break;


                // The cases below mostly create classes from the Packs namespace rather than
                // Packs.DataPacks, so the namespace alone does not tell which group a code belongs
                // to.
                case PackType.SetWorkMode:
                    res = new Packs.SetWorkModePack();
                    break;

                case PackType.FWBlock:
                    res = new Packs.FwBlockPack();
                    break;

                // These four command codes share CommandModePack; only the stamped Type tells
                // which command it is.
                case PackType.ReconfigPrivaDor:
                case PackType.ClearPassword:
                case PackType.FwUpdate:
                case PackType.Reset:
                    res = new Packs.CommandModePack();
                    break;

                case PackType.CalibrateParameter:
                    res = new Packs.CalibrateParameterPack();
                    break;

                case PackType.StartTest:
                    res = new Packs.StartTestPack();
                    break;

                case PackType.Settings:
                    res = new Packs.MainSettingsDataPack();
                    break;

                case PackType.WiresSettings:
                    res = new Packs.WireSettingsDataPack();
                    break;

                case PackType.SetPassword:
                    res = new Packs.SetPasswordPack();
                    break;

                case PackType.SetID:
                    res = new Packs.SetIdPack();
                    break;

                case PackType.DebugData:
                    res = new Packs.DebugDataPack();
                    break;

                case PackType.EventsLog:
                    res = new Packs.EventsLogPack();
                    break;

                // The second event log code carries a date range and has its own class.
                case PackType.EventsLog1:
                    res = new Packs.EventsLog1Pack();
                    break;

                case PackType.BlockXML:
                    res = new Packs.XmlBlockPath();
                    break;

                case PackType.MemoryClear:
                    res = new Packs.MemoryClearPack();
                    break;

                // SmsPack is the one DataPacks class among the Packs classes around it.
                case PackType.Sms:
                    res = new Packs.DataPacks.SmsPack();
                    break;

                case PackType.CalibrationTable:
                    res = new Packs.CalibrationTablePack();
                    break;

                case PackType.NetProtocol:
                    res = new Packs.NetProtocolCodePack();
                    break;

                case PackType.MemoryDump:
                    res = new Packs.MemoryDumpPack();
                    break;

                case PackType.DebugData1:
                    res = new Packs.DebugData1Pack();
                    break;

                case PackType.DebugInfo:
                    res = new Packs.DebugInfoPack();
                    break;

                // A file transfer and its error code share FileTransferPack.
                case PackType.FileTransfer:
                case PackType.FileTransferError:
                    res = new Packs.FileTransferPack();
                    break;

                case PackType.AccidentGost:
                    res = new Packs.DataPacks.AccidentGostStatePack();
                    break;

                case PackType.SmartCardState:
                    res = new Packs.DataPacks.SmartCardStatePack();
                    break;
                case PackType.StartTestV2:
                    res = new Packs.StartTestPackV2();
                    break;
                case PackType.TestResult:
                    res = new Packs.ResultTestPack();
                    break;
                // GetStendId and SetImei share SetStendIdPack, so one class serves both codes and
                // the class name follows only one of them.
                case PackType.GetStendId:
                case PackType.SetImei:
                    res = new Packs.SetStendIdPack();
                    break;

                case PackType.CurrentTime:
                    res = new Packs.CurrentTimePack();
                    break;
                case PackType.Beep:
                    res = new Packs.BeepPack();
                    break;
                case PackType.CreateSnapshot:
                    res = new Packs.SnapshotPack();
                    break;
                case PackType.WiFi:
                    res = new Packs.WiFiPack();
                    break;
                case PackType.SetPowerMode:
                    res = new Packs.SetPowerModePack();
                    break;

                // Answers the stand manager waits for: the wireless sensors and Bluetooth devices
                // found by a scan, the parts of a camera file asked for by name and the list of
                // camera files; and its commands, which the transport rebuilds from their bytes
                // before sending them (a scan is a clear pack like a list request).
                case PackType.ScanWireless:
                case PackType.GetWireless:
                    res = new Packs.GetWirelessPack();
                    break;
                // Binding a wireless sensor and binding a Bluetooth device use separate classes.
                // The Bluetooth scan result uses ScanDataPack rather than GetWirelessPack.
                case PackType.BindWirelessSensor:
                    res = new Packs.BindWirelessPack();
                    break;
                case PackType.BindBluetoothDevice:
                    res = new Packs.BindBluetoothDevicePack();
                    break;
                case PackType.GetBluetoothScan:
                    res = new Packs.ScanDataPack();
                    break;
                case PackType.FileByNameRequestPack:
                    res = new Packs.FileByNamePack();
                    break;
                case PackType.FileListRequestPack:
                    res = new Packs.FileListRequestPack();
                    break;
                case PackType.FileInfo:
                    res = new Packs.FileInfoPack();
                    break;
                case PackType.CreateScreenshot:
                    res = new Packs.SсreenshotPack();
                    break;

                // An unmapped code returns null here and skips the Type assignment. Callers must
                // check for null before using the result, and a PackType added without a case
                // lands in this branch.
                default:
                    return null;
            }

            // Stamping the code after the switch is what lets one class serve many codes. Without
            // it, a shared class could not tell which code it was created for.
            res.Type = type;
            return res;
        }

        /// <summary>
        /// Builds a positive acknowledgement for a received pack: Type Ack, error code Ask, and
        /// FrameId set to the checksum from the pack's transport information. The answer thus names
        /// the acknowledged frame by that checksum. The pack must not be null, since it is
        /// dereferenced.
        /// </summary>
        public Packs.AnswerPack CreateAnswer(Packs.BasePack pack)
        {
            Packs.AnswerPack res = new Packs.AnswerPack
                                       {
                                           Type = PackType.Ack,
                                           ErrCode = AnswerErrorCodes.Ask,
                                           FrameId = pack.TransportInfo.Crc
                                       };
            // A new AnswerPack is returned each time; nothing is cached, and this method never
            // produces a NAck.
            return res;
        }
    }
}
