/*
 * Keeps one process-wide store of Bluetooth devices keyed by their MACHex string, so any caller
 * can add, remove and list devices without holding the store. The static constructor creates the
 * dictionary before first use. Add skips a device whose key is already present, so the first entry
 * for a MACHex wins. GetSensors builds a new collection on each call, so adding to or removing
 * from it leaves the store unchanged.
 */
using System;
using System.Collections.Generic;
using ScoutConfig.Main.StandManagerPanel.Models;
using System.Collections.ObjectModel;

namespace ScoutConfig.Main.StandManagerPanel.Cache
{
    public class BluetoothDeviceCache
    {
        #region Static

        static BluetoothDeviceCache()
        {
            _bluetoothDevice = new Dictionary<String, BluetoothDevice>();
        }

        #endregion Static

        private static Dictionary<String, BluetoothDevice> _bluetoothDevice;

        public static void Add(BluetoothDevice bluetoothDevice)
        {
            // MACHex must be non-null, because the dictionary lookup throws on a null key.
            if (!_bluetoothDevice.ContainsKey(bluetoothDevice.MACHex))
            {
                _bluetoothDevice.Add(bluetoothDevice.MACHex, bluetoothDevice);
            }
        }

        public static void AddRange(ObservableCollection<BluetoothDevice> wirelessSensors)
        {
            foreach (var wirelessSensor in wirelessSensors)
            {
                Add(wirelessSensor);
            }
        }

        public static void Remove(BluetoothDevice wirelessSensor)
        {
            _bluetoothDevice.Remove(wirelessSensor.MACHex);
        }

        public static void Remove(String macHex)
        {
            _bluetoothDevice.Remove(macHex);
        }

        public static ObservableCollection<BluetoothDevice> GetSensors()
        {

            return new ObservableCollection<BluetoothDevice>(_bluetoothDevice.Values);
        }

        public static void Clear()
        {
            _bluetoothDevice.Clear();
        }
    }
}
