/*
 * Plain data holder for one scanned wireless sensor. ProtocolName is derived from ProtocolId, and
 * WirelessSensorCache keys each sensor by IdExt.
 */
using Scout.MT600.Configuration;
using System;

namespace ScoutConfig.Main.StandManagerPanel.Models
{
    public class WirelessSensor
    {
        /// <summary>
        /// Casts the byte to Protocols. A value with no named member comes out as its digits.
        /// </summary>
        public string ProtocolName => ((Protocols)ProtocolId).ToString();
        public byte ProtocolId { get; set; }
        public UInt32 Id { get; set; }
        public UInt16 IdExt { get; set; }
        public String IdExtHex { get; set; }
        public String UserId { get; set; }
        public Int16 Rssi { get; set; }
    }
}
