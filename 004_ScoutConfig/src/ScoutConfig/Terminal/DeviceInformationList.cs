namespace ScoutConfig.Terminal
{
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;

    using Scout.Common.Libraries.Data;
    using Scout.Common.Transport.TerminalClient;
    
    /// <summary>
    /// The device information list.
    /// </summary>
    public class DeviceInformationList : ObservableCollection<DeviceInformation>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInformationList" /> class.
        /// </summary>
        public DeviceInformationList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInformationList" /> class.
        /// </summary>
        /// <param name="deviceInformations">
        /// The device informations.
        /// </param>
        public DeviceInformationList(IEnumerable<DeviceInformation> deviceInformations)
            : base(deviceInformations)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Поиск устройства по Id
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation" />.
        /// </returns>
        public DeviceInformation FindById(UniqueTerminalId id)
        {
            // The networked nodes of each terminal are checked before the terminal itself. The
            // terminals are searched in list order, and the first match wins.
            foreach (DeviceInformation dev in this)
            {
                if (dev.Nodes != null)
                {
                    foreach (ScoutDevice node in dev.Nodes)
                    {
                        if (node.Identificator.Equals(id))
                        {
                            // Each node found in a terminal's list is returned as a
                            // DeviceInformation.
                            return node;
                        }
                    }
                }

                // ReSharper disable once InvertIf
                if (dev.Identificator.Equals(id))
                {
                    return dev;
                }
            }

            return null;
        }

        /// <summary>
        /// Поиск родительского устройства Id
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindParentDeviceById(UniqueTerminalId id)
        {
            // Only top-level terminals are compared; nodes are never searched here.
            return this.FirstOrDefault(devInfo => devInfo.Identificator.Equals(id));
        }

        /// <summary>
        /// Поиск родительского устройства Id
        /// </summary>
        /// <param name="serialId">
        /// The serial Id. 
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindParentDeviceBySerialId(string serialId)
        {
            // This compares against the identity serial, where a null serial was stored as an
            // empty string. Use FindBySerialId to compare the raw property.
            return this.FirstOrDefault(devInfo => devInfo.Identificator.SerialId == serialId);
        }

        /// <summary>
        /// Поиск устройства для настройки по id 
        /// </summary>
        /// <param name="id">
        /// idType
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindNodeById(UniqueTerminalId id)
        {
            // Only nodes are searched, never the terminals themselves. The result is the matching
            // node of the first terminal that has one.
            return this.Where(node => node.Nodes != null && node.Nodes.Exists(x => x.Identificator.Equals(id))).Select(node => node.Nodes.Find(x => x.Identificator.Equals(id))).FirstOrDefault();
        }

        /// <summary>
        /// The find by serial id.
        /// </summary>
        /// <param name="serialId">
        /// The serial id.
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindBySerialId(string serialId)
        {
            // This compares the raw SerialId property, which can be null, unlike the identity
            // serial.
            return this.FirstOrDefault(device => device.SerialId == serialId);
        }

        /// <summary>
        /// The find by net number.
        /// </summary>
        /// <param name="netNumber">
        /// The net number.
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindByNetNumber(byte netNumber)
        {
            // Net numbers are not unique across terminals. A node of an earlier terminal is
            // returned before any later terminal or node with the same number.
            foreach (DeviceInformation dev in this)
            {
                if (dev.Nodes != null)
                {
                    foreach (ScoutDevice node in dev.Nodes)
                    {
                        if (node.Identificator.NetNumber == netNumber)
                        {
                            return node;
                        }
                    }
                }

                // ReSharper disable once InvertIf
                if (dev.Identificator.NetNumber == netNumber)
                {
                    return dev;
                }
            }

            return null;
        }

        #endregion
    }
}
