/*
 * Holds the settings for a server-type transport: exchange mode, password and network number, on
 * top of the type and crc passed to PackTransportInfo. Both constructors set NetNumber to 8. The
 * caller only chooses whether to supply a crc byte or let 0 be used.
 */
namespace Scout.MT600.PackTransport
{
    using System.Runtime.CompilerServices;

    public class ServerPackTransportInfo : PackTransportInfo
    {
        public ExchangeModes Mode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public string Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public byte NetNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerPackTransportInfo(ExchangeModes mode, string password)
            : base(TransportType.Server, 0)
        {
            this.Mode = mode;
            this.Password = password;
            // Every instance starts with 8 here, and callers can change it afterwards through the
            // setter.
            this.NetNumber = 8;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerPackTransportInfo(ExchangeModes mode, string password, byte crc)
            : base(TransportType.Server, crc)
        {
            this.Mode = mode;
            this.Password = password;
            this.NetNumber = 8;
        }
    }
}
