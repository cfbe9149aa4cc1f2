/*
 * Keeps one process-wide store of wireless sensors keyed by IdExt. Add ignores a sensor whose
 * IdExt is already stored, so the first sensor with a given IdExt wins. AddRange feeds each item
 * through Add. The view model clears the store before each scan and refills it afterwards.
 * GetSensors returns a fresh list, so changing that list does not change the store.
 */
using ScoutConfig.Main.StandManagerPanel.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScoutConfig.Main.StandManagerPanel.Cache
{
    public static class WirelessSensorCache
    {
        #region Static

        static WirelessSensorCache()
        {
            _wirelessSensors = new Dictionary<UInt32, WirelessSensor>();
        }

        #endregion Static

        #region Поля

        /// <summary>
        /// Keys are the 16-bit IdExt values widened to UInt32, so no key is ever above 65535.
        /// </summary>
        private static Dictionary<UInt32,WirelessSensor> _wirelessSensors;

        #endregion Поля

        #region Методы

        public static void Add(WirelessSensor wirelessSensor)
        {
            if (!_wirelessSensors.ContainsKey(wirelessSensor.IdExt))
            {
                _wirelessSensors.Add(wirelessSensor.IdExt, wirelessSensor);
            }
        }

        public static void AddRange(List<WirelessSensor> wirelessSensors)
        {
            foreach (var wirelessSensor in wirelessSensors)
            {
                Add(wirelessSensor);
            }
        }

        public static void Remove(WirelessSensor wirelessSensor)
        {
            _wirelessSensors.Remove(wirelessSensor.IdExt);
        }
        /// <summary>
        /// The 16-bit argument widens to the UInt32 key, so 0x1A2B removes key 6699.
        /// </summary>
        public static void Remove(UInt16 idExt)
        {
            _wirelessSensors.Remove(idExt);
        }

        public static List<WirelessSensor> GetSensors()
        {

            return _wirelessSensors.Values.ToList();
        }

        public static void Clear()
        {
            _wirelessSensors.Clear();
        }
        #endregion Методы
    }
}
