/*
 * Turns an EventType into a user-facing caption from the project's Resources, so event lists can
 * show localized text instead of enum names. Seventeen members have their own resource string, and
 * every other value falls through to the enum's own ToString.
 */
using Scout.MT600.Properties;

namespace Scout.MT600.EventLog
{
	public static class EventTypeCaptionExtension
    {
        /// <summary>
        /// May receive any byte value, because ReadEvent casts record bytes straight to EventType
        /// without checking that a matching member exists.
        /// </summary>
        public static string ToLocalizationString(this EventType value)
        {
            switch (value)
            {
                case EventType.EvEmpty:
                    return Resources.EV_NoData;
                case EventType.EvSysstart:
                    return Resources.EV_SYSSTART;
                case EventType.EvAccPwrMode:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvAccPwrMode;
                case EventType.EvErrorClear:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvErrorClear;
                case EventType.EvInternalError:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvInternalError;
                case EventType.EvResetRequest:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvResetRequest;
                case EventType.EvLowBackupPower:
                    return Resources.Ev_LowBackupPower;
                case EventType.EvErrorRegistration:
                    return Resources.Ev_ErrorRegistration;
                case EventType.EvOnlinedata:
                    return Resources.EV_ONLINEDATA;
                case EventType.EvSmsreceive:
                    return Resources.EvSmsReceive;
                case EventType.EvVccPwrMode:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvVccPwrMode;
                case EventType.EvSetId:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvSetId;
                case EventType.EvDefaultSettings:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvDefaultSettings;
                case EventType.EvDefaultWires:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvDefaultWires;
                case EventType.EvWriteSettings:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvWriteSettings;
                case EventType.EvWriteportConfig:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvWriteportConfig;
                case EventType.EvUpdateFw:
                    return Resources.EventTypeCaptionExtension_ToLocalizationString_EvUpdateFw;
                // Reached for members without a case and for undefined numbers read from a dump;
                // ToString then yields the member name or, for an undefined value, its decimal
                // digits, so 200 gives "200".
                default:
                    return value.ToString();
            }
        }
    }
}
