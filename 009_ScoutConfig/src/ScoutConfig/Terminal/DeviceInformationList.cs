/*
 * Keeps an observable list of top-level devices and looks devices up by identificator, serial or
 * net number. FindById and FindByNetNumber check each device's Nodes before the device itself. The
 * "Parent" lookups look only at the top level, and FindNodeById looks only at the children.
 */
using Scout.Common.Libraries.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ScoutConfig.Terminal {
    public class DeviceInformationList : ObservableCollection<DeviceInformation> {
        public DeviceInformationList() { }
        public DeviceInformationList(IEnumerable<DeviceInformation> deviceInformations) : base(deviceInformations) { }

        /// <summary>
        /// Walks the devices in list order and checks each device's children before the device. If
        /// a child and its parent have equal identificators, the child is returned. Returns null if
        /// nothing matches.
        /// </summary>
        public DeviceInformation FindById(UniqueTerminalId id) {
            foreach(var deviceInformation in this) {
                if(deviceInformation.Nodes != null) {
                    foreach(var node in deviceInformation.Nodes) {
                        if(node.Identificator.Equals(id))
                            return node;
                    }
                }

                if(deviceInformation.Identificator.Equals(id))
                    return deviceInformation;
            }

            return null;
        }

        public DeviceInformation FindParentDeviceById(UniqueTerminalId id) {
            return this.FirstOrDefault(devInfo => devInfo.Identificator.Equals(id));
        }

        public DeviceInformation FindParentDeviceByIdAndNetNumber(UniqueTerminalId id, byte netNumber) {
            // Both the identificator and the NetNumber property must match. For a base device the
            // identificator already holds that net number.
            return this.FirstOrDefault(devInfo => devInfo.Identificator.Equals(id) && devInfo.NetNumber == netNumber);
        }

        public DeviceInformation FindParentDeviceBySerialId(string serialId) {
            // Compares the identificator's serial, in which a null SerialId appears as an empty
            // string. FindBySerialId compares the raw property instead.
            return this.FirstOrDefault(devInfo => devInfo.Identificator.SerialId == serialId);
        }

        public DeviceInformation FindNodeById(UniqueTerminalId id) {
            // Finds the first top-level device that has a matching child, then returns that child.
            // Top-level devices themselves are never returned.
            return this.Where(node => node.Nodes != null && node.Nodes.Exists(x => x.Identificator.Equals(id))).Select(node => node.Nodes.Find(x => x.Identificator.Equals(id))).FirstOrDefault();
        }

        public DeviceInformation FindBySerialId(string serialId) {
            return this.FirstOrDefault(device => device.SerialId == serialId);
        }

        /// <summary>
        /// Uses the same order as FindById, so a child with the number shadows a later top-level
        /// device with it.
        /// </summary>
        public DeviceInformation FindByNetNumber(byte netNumber) {
            foreach(var deviceInformation in this) {
                if(deviceInformation.Nodes != null) {
                    foreach(var node in deviceInformation.Nodes) {
                        if(node.Identificator.NetNumber == netNumber)
                            return node;
                    }
                }

                if(deviceInformation.Identificator.NetNumber == netNumber)
                    return deviceInformation;
            }

            return null;
        }

    }
}
