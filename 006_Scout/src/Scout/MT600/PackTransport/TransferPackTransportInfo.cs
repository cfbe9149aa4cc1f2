/*
 * Same settings as a server transport; it differs only in the transport type it reports.
 */
namespace Scout.MT600.PackTransport
{
    using System;
    using System.Runtime.CompilerServices;

    public class TransferPackTransportInfo : ServerPackTransportInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransferPackTransportInfo(ExchangeModes mode, string password)
            : base(mode, password)
        {
            // The base constructor passes TransportType.Server up, so Type is replaced here after
            // it finishes. Until this line runs, the object reports Server.
            Type = TransportType.Transfer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TransferPackTransportInfo(ExchangeModes mode, string password, byte crc)
            : base(mode, password, crc)
        {
            this.Type = TransportType.Transfer;
        }

    }
}
