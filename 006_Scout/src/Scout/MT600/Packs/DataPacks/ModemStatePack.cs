/*
 * Packs and unpacks a two-byte modem status. Signal power and network registration share the first
 * byte. Server connection state and a reserved nibble share the second, and the low bit of that
 * nibble marks SMS as unavailable. Both directions first let the base DataPack write or read its
 * part, then handle these two bytes. The text methods turn the fields into localized lines through
 * the extension methods below.
 */
using System;
using Scout.MT600.Properties;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace Scout.MT600.Packs.DataPacks
{
    public class ModemStatePack : DataPack
    {
        public enum ServerConnectState : byte
        {
            NoConnect = 0,
            Connecting = 1,
            Connected = 2
        }

        public enum NetworkRegistrationState
        {
            NoRegistration = 0,
            HomeNetwork = 1,
            Rouming = 2
        }

        private byte _signalPower;
        private ServerConnectState _serverConnect;
        private byte reserv;
        private bool _isSmsNotAvalible;
        private NetworkRegistrationState _networkRegistration;

        public ServerConnectState ServerConnect
        {
            get { return _serverConnect; }
            set { _serverConnect = value; }
        }
        public byte Reserv
        {
            get { return reserv; }
            set { reserv = value; }
        }
        public bool IsSmsNotAvalible
        {
            get { return _isSmsNotAvalible; }
            set { _isSmsNotAvalible = value; }
        }

        /// <summary>
        /// Only 0 to 15 is accepted, because the value is packed into one four-bit nibble; a value
        /// of 16 throws ArgumentOutOfRangeException.
        /// </summary>
        public byte SignalPower
        {
            get { return _signalPower; }
            set
            {
                if (value > 15)
                {
                    throw new ArgumentOutOfRangeException();
                }
                _signalPower = value;
            }
        }
        public NetworkRegistrationState NetworkRegistration
        {
            get { return _networkRegistration; }
            set { _networkRegistration = value; }
        }

        /// <summary>
        /// Appends two bytes after the base bytes. The first holds SignalPower in the high nibble
        /// and NetworkRegistration in the low one, so power 10 with HomeNetwork gives 0xA1. The
        /// second holds ServerConnect high and Reserv low.
        /// </summary>
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.Add((byte)((SignalPower << 4) + (byte)NetworkRegistration));
            // Reserv is overwritten here from the SMS flag, so any earlier value is replaced by 0
            // or 1. Serializing therefore changes the object itself.
            Reserv = (byte)(IsSmsNotAvalible ? 1 : 0);
            result.Add((byte)(((byte)ServerConnect << 4) + Reserv));
            return result;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            // ReadUInt16 is little-endian, so the first byte on the wire lands in the low eight
            // bits. Bytes 0xA1, 0x21 give 0x21A1, which decodes to Connected, Reserv 1 (SMS
            // unavailable), power 10 and HomeNetwork.
            var sndByte = br.ReadUInt16();
            ServerConnect = (ServerConnectState)(sndByte >> 12);
            Reserv = (byte)((sndByte >> 8) & 0xF);
            // Only bit 0 of the reserved nibble sets the SMS flag; a Reserv of 2 leaves it false,
            // though the value stays in Reserv.
            IsSmsNotAvalible = (Reserv & 1) == 1;
            // The nibble mask keeps the value within 0 to 15, so the SignalPower setter's range
            // check cannot throw here.
            SignalPower = (byte)((sndByte >> 4) & 0xF);
            NetworkRegistration = (NetworkRegistrationState)(sndByte & 0xF);
        }

        public override string ToString()
        {
            // Full text is the base full text followed by the short text, which itself begins with
            // the base short text.
            var builder = new StringBuilder(base.ToString());
            builder.Append(ToShortString());
            return builder.ToString();
        }

        public override string ToShortString()
        {
            var builder = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(builder, Resources.ModemStatePack_server_connect_state, ServerConnect.ToLocalizationString());
            AddFieldToStringBuilder(builder, Resources.ModemStatePack_signal_power, SignalPower.ToString());
            AddFieldToStringBuilder(builder, Resources.ModemStatePack_NetwortkRegistration, NetworkRegistration.ToLocalizationString());
            // The SMS line appears only when the flag is set; nothing is written when SMS is
            // available.
            if (IsSmsNotAvalible)
            {
                builder.Append(Resources.ModemStatePack_IsSmsNotAvalible);
                builder.Append(Environment.NewLine);
            }
            return builder.ToString();
        }
    }

    public static class ModemEnumExtensions
    {
        public static string ToLocalizationString(this ModemStatePack.ServerConnectState type)
        {
            switch (type)
            {
                case ModemStatePack.ServerConnectState.Connected:
                    return Resources.ModemState_ServerConectState_Connected;
                case ModemStatePack.ServerConnectState.Connecting:
                    return Resources.ModemState_ServerConectState_Connecting;
                case ModemStatePack.ServerConnectState.NoConnect:
                    return Resources.ModemState_ServerConectState_NoConnect;
                default:
                    // A byte above 2 read from the wire, such as 3, is shown as its number text.
                    return type.ToString();
            }
        }

        public static string ToLocalizationString(this ModemStatePack.NetworkRegistrationState type)
        {
            switch (type)
            {
                case ModemStatePack.NetworkRegistrationState.HomeNetwork:
                    return Resources.ModemState_NetworkRegistrationState_Home_Network;
                case ModemStatePack.NetworkRegistrationState.NoRegistration:
                    return Resources.ModemState_NetworkRegistrationState_No_Registration;
                case ModemStatePack.NetworkRegistrationState.Rouming:
                    return Resources.ModemState_NetworkRegistrationState_Rouming;
                default:
                    return type.ToString();
            }
        }
    }
}
