namespace Scout.MT600.PackTransport
{
    /// <summary>
    /// Holds transport metadata for a packet: the transport type and a one-byte checksum.
    /// </summary>
    public class PackTransportInfo
    {
        #region Constructors

        public PackTransportInfo(TransportType type, byte crc)
        {
            Type = type;
            Crc = crc;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the type of the transport.
        /// </summary>
        ///
        /// <value>
        /// The type of the transport.
        /// </value>
        public TransportType Type { get; protected set; }

        /// <summary>
        /// Settable so the checksum can be filled in after the object is built.
        /// </summary>
        public byte Crc { get; set; }

        #endregion Properties
    }
}
