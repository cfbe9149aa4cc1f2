/*
 * Holds the routing details of a local transport: a sender and a receiver byte on top of the base
 * transport info, with the type fixed to Local and the CRC set to zero when it is omitted.
 */
namespace Scout.MT600.PackTransport
{
    public class LocalPackTransportInfo: PackTransportInfo
    {
        #region Constructors

        public LocalPackTransportInfo(byte sender, byte receiver)
            : this(sender, receiver, 0)
        { }

        public LocalPackTransportInfo(byte sender, byte receiver, byte crc)
            : base(TransportType.Local, crc)
        {
            Sender = sender;
            Receiver = receiver;
        }

        #endregion Constructors

        #region Properties

        public byte Receiver { get; set; }

        public byte Sender { get; set; }

        #endregion Properties
    }
}
