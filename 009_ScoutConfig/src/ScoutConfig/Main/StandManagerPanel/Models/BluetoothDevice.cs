/*
 * Plain data holder for one Bluetooth device. BluetoothDeviceCache keys it by MACHex, so MACHex
 * must be set before caching.
 */
using System;

namespace ScoutConfig.Main.StandManagerPanel.Models
{
    public class BluetoothDevice
    {
        public String DeviceName { get; set; }
        public String MAC { get; set; }
        public String MACHex { get; set; }
        public String DeviceId { get; set; }
        public short Rssi { get; set; }
    }
}
