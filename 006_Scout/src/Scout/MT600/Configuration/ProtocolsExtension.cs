/*
 * Turns a Protocols value into the caption shown for a port protocol by reading a string from the
 * project's resource class. ProtocolCapabilities calls it only in its constructor to fill
 * ProtocolTypeCaption, so that caption is set once and does not change if ProtocolType is
 * reassigned later through its plain setter. Values with no case of their own get the same caption
 * as UNKNOWN.
 */
namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Static extension class, so the method can be called as protocol.ToCaption() on any Protocols
    /// value, as the ProtocolCapabilities constructor does.
    /// </summary>
    public static class ProtocolsExtension
	{
        /// <summary>
        /// Возвращает строковое значение для типа протокола (унифицированного)
        /// </summary>
        /// <param name="protocol">тип протокола</param>
        /// <returns>наименование протокола</returns>
        public static string ToCaption(this Protocols protocol)
        {
            // Each case returns a property of the generated Properties.Resources class, so the
            // text comes from that class's resource lookup and its culture setting. A new
            // Protocols member needs both a case here and a matching resource entry, or it drops
            // to the default branch.
            switch (protocol)
            {
                // OFF is the protocol of the static OffProtocolCapabilities instance, so this
                // string becomes its ProtocolTypeCaption.
                case Protocols.OFF:
                    return Properties.Resources.Protocols_OFF;
                case Protocols.DI:
                    return Properties.Resources.Protocols_DI;
                case Protocols.DO:
                    return Properties.Resources.Protocols_DO;
                case Protocols.FI:
                    return Properties.Resources.Protocols_FI;
                case Protocols.AI:
                    return Properties.Resources.Protocols_AI;
                case Protocols.CI:
                    return Properties.Resources.Protocols_CI;
                case Protocols.PI:
                    return Properties.Resources.Protocols_PI;
                case Protocols.NMEA:
                    return Properties.Resources.Protocols_NMEA;
                case Protocols.J1708:
                    return Properties.Resources.Protocols_J1708;
                case Protocols.J1939:
                    return Properties.Resources.Protocols_J1939;
                case Protocols.GreenRoad:
                    return Properties.Resources.Protocols_GreenRoad;
                case Protocols.PrivaDor:
                    return Properties.Resources.Protocols_PrivaDor;
                case Protocols.ScoutData:
                    return Properties.Resources.Protocols_ScoutData;
                case Protocols.ScoutText:
                    return Properties.Resources.Protocols_ScoutText;
                case Protocols.OneWire:
                    return Properties.Resources.Protocols_OneWire;
                case Protocols.LIN:
                    return Properties.Resources.Protocols_LIN;
                case Protocols.ExtPwr:
                    return Properties.Resources.Protocols_ExtPwr;
                case Protocols.Modem:
                    return Properties.Resources.Protocols_Modem;
                case Protocols.AccelGage:
                    return Properties.Resources.Protocols_AccelGage;
                case Protocols.Agreggate:
                    return Properties.Resources.Protocols_Agreggate;
                case Protocols.FO:
                    return Properties.Resources.Protocols_FO;
                // The Omnicomm member reads the resource entry spelled Protocols_Omnicom; the two
                // names differ, so rename them together or the pairing breaks.
                case Protocols.Omnicomm:
                    return Properties.Resources.Protocols_Omnicom;
                // The explicit UNKNOWN case returns the same resource as the default branch, so
                // both give one caption.
                case Protocols.UNKNOWN:
                    return Properties.Resources.Protocols_UNKNOWN;
                case Protocols.AO:
                    return Properties.Resources.Protocols_AO;
                case Protocols.PeakDetector:
                    return Properties.Resources.Protocols_PeakDetector;
                case Protocols.StateIndication:
                    return Properties.Resources.Protocols_StateIndication;
                case Protocols.Retranslator:
                    return Properties.Resources.Protocols_Retranslator;
                case Protocols.DiffFlowMeter:
                    return Properties.Resources.Protocols_DiffFlowMeter;
                case Protocols.ModemGsm:
                    return Properties.Resources.Protocols_ModemGsm;
                case Protocols.ModemTetra:
                    return Properties.Resources.Protocols_ModemTetra;
                case Protocols.SensModBus:
                    return Properties.Resources.Protocols_SensModBus;
                case Protocols.DriveStyle:
                    return Properties.Resources.Protocols_DriveStyle;
                case Protocols.PowerControl:
                    return Properties.Resources.Protocols_PowerControl;
                case Protocols.Interlock:
                    return Properties.Resources.Protocols_Interlock;
                case Protocols.LM75:
                    return Properties.Resources.Protocols_LM75;
                case Protocols.ModemWiFi:
                    return Properties.Resources.Protocols_ModemWifi;
                case Protocols.CanLog:
                    return Properties.Resources.Protocols_CanLog;
                // From here on the resource keys use the ProtocolsExtension_ToCaption_ prefix
                // instead of Protocols_. Only the key links a case to its text, so renaming a
                // resource entry means changing the matching line here.
                case Protocols.EngineLock:
                    return Properties.Resources.ProtocolsExtension_ToCaption_EngineLock;
                case Protocols.EraGlonass:
                    return Properties.Resources.ProtocolsExtension_ToCaption_EraGlonass;
                case Protocols.KasbiDT20:
                    return Properties.Resources.ProtocolsExtension_ToCaption_KasbiDT20;
                case Protocols.RFID:
                    return Properties.Resources.ProtocolsExtension_ToCaption_RFID;
                // ScoutReport takes its caption from the resource entry named ISO7816, not one
                // named after the enum member. Keep this pairing if either name is changed.
                case Protocols.ScoutReport:
                    return Properties.Resources.ProtocolsExtension_ToCaption_ISO7816;
                case Protocols.KWP2000:
                    return Properties.Resources.ProtocolsExtension_ToCaption_KWP2000;
                case Protocols.Mobileye:
                    return Properties.Resources.ProtocolsExtension_ToCaption_Mobileye;
                case Protocols.OBD:
                    return Properties.Resources.ProtocolsExtension_ToCaption_Obd;
                case Protocols.T1:
                    return Properties.Resources.ProtocolsExtension_ToCaption_T1;
                case Protocols.ScoutOpen2:
                    return Properties.Resources.ProtocolsExtension_ToCaption_ScoutOpen2;
                case Protocols.ScoutDVR:
                    return Properties.Resources.ProtocolsExtension_ToCaption_ScoutDVR;
                case Protocols.IQFreeze:
                    return Properties.Resources.ProtocolsExtension_ToCaption_IQFreeze;
                case Protocols.OBD2:
                    return Properties.Resources.ProtocolsExtension_ToCaption_OBD2;
                case Protocols.DriveStyleGF:
                    return Properties.Resources.ProtocolsExtension_ToCaption_DriveStyleGF;
                // Catches every value without its own case, including integers cast to Protocols
                // that match no member. It returns the unknown caption instead of throwing, so a
                // caption is produced for any input value.
                default:
                    return Properties.Resources.Protocols_UNKNOWN;
            }        
        }
	}
}
