namespace ScoutConfig.Transport.Core
{
    using System;
    using System.IO.Ports;

    /// <summary>
    /// My serial port.
    /// </summary>
    public class MySerialPort : ISerialPort, IDisposable
    {
        /// <summary>
        /// The port name.
        /// </summary>
        private readonly string portName;

        /// <summary>
        /// The serial port.
        /// </summary>
        private SerialPort serialPort;

        /// <summary>
        /// Handshake.
        /// </summary>
        private readonly Handshake handshake;

        /// <summary>
        /// Initializes a new instance of the <see cref="MySerialPort"/> class.
        /// </summary>
        /// <param name="portName">Port name.</param>
        /// <param name="handShake">Hand shake.</param>
        public MySerialPort(string portName, Handshake handShake)
        {
            this.portName = portName;
            this.handshake = handShake;
        }

        /// <summary>
        /// Occurs when data receive.
        /// </summary>
        public event Action<HidAdapterEventArgs> DataReceived;
        
        /// <summary>
        /// Workaround on the FxCop warning: CA1004.
        /// </summary>
        /// <param name="data">Event arguments.</param>
        protected virtual void OnDataReceived(HidAdapterEventArgs data)
        {
            var rec = this.DataReceived;
            if (rec != null)
            {
                rec(data);
            }
        }

        /// <summary>
        /// Open this instance.
        /// </summary>
        public void Open()
        {
            if (string.IsNullOrEmpty(this.portName))
            {
                // A null or empty port name is rejected before any existing port is touched.
                throw new ArgumentNullException(ConfigurationManager.LoadConfig(854));
            }

            // Reopening disposes the previous port first, and any error from that is ignored.
            if (this.serialPort != null)
            {
                try
                {
                    this.Dispose();
                }
                catch
                {
                }
            }

            // Baud rate 115200 is fixed. A write times out after 100 ms and a read after 1000 ms.
            this.serialPort = new SerialPort(this.portName)
            {
                BaudRate = 115200,
                WriteTimeout = 100,
                ReadTimeout = 1000,
                DtrEnable = false,
                Handshake = this.handshake
            };

            this.serialPort.Open();
            // The handler is attached after Open succeeds, so a failed open leaves no subscription
            // behind.
            this.serialPort.DataReceived += this.SerialPort_DataReceived;
        }

        /// <summary>
        /// Data received handler.
        /// </summary>
        /// <param name="sender">Event owner.</param>
        /// <param name="e">Event arguments.</param>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // For some reason, uart generates 9 EOF characters, do not respond for them!
            var port = sender as SerialPort;
            if (port == null)
            {
                return;
            }

            // Eof notifications are skipped, because the comment above says the UART sends a run
            // of EOF characters.
            if (e.EventType != SerialData.Eof && port.BytesToRead != 0)
            {
                // A new array sized to BytesToRead is made for each event, so its length matches
                // the bytes read.
                byte[] data = new byte[port.BytesToRead];
                port.Read(data, 0, data.Length);
                this.OnDataReceived(new HidAdapterEventArgs { Buffer = data, Length = data.Length });
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        public bool IsOpen
        {
            get
            {
                return (this.serialPort != null) && this.serialPort.IsOpen;
            }
        }

        /// <summary>
        /// Write the specified packData, i and length.
        /// </summary>
        /// <param name="packData">Pack data.</param>
        /// <param name="i">The index.</param>
        /// <param name="length">Length.</param>
        public void Write(byte[] packData, int i, int length)
        {
            // This throws if Open has not been called or Dispose has already run, because
            // serialPort is null then.
            this.serialPort.Write(packData, i, length);
        }

        /// <summary>
        /// Closes our SerialPort connection.
        /// </summary>
        public void Dispose()
        {
            if (this.serialPort != null)
            {
                // The handler is detached first so that no event fires while the port is being
                // torn down.
                this.serialPort.DataReceived -= this.SerialPort_DataReceived;
                // BaseStream throws on a port that is not open, so it is disposed only while open.
                if (this.serialPort.IsOpen)
                {
                    this.serialPort.BaseStream.Dispose();
                    this.serialPort.Close();
                }

                this.serialPort.Dispose();
            }

            // Setting the field to null lets Open create a new port and makes IsOpen report false.
            this.serialPort = null;
        }
    }
}
