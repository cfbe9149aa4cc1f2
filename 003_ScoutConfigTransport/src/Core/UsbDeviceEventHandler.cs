namespace ScoutConfig.Transport.Core
{
    using System;

    /// <summary>
    /// Event data that carries the port name of a USB device.
    /// </summary>
    public class UsbDeviceEventHandler : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        /// <value>
        /// The name of the port.
        /// </value>
        public string PortName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UsbDeviceEventHandler" /> class.
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        public UsbDeviceEventHandler(string portName)
        {
            PortName = portName;
        }
    }
}
