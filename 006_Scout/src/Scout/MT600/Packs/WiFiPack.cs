/*
 * Represents a Wi-Fi socket message whose payload is a socket number byte, a command byte and the
 * remaining bytes as raw data. The reader takes the data length from the size argument minus those
 * two header bytes, and GetDataBytes writes the same layout back. ToString decodes the data only
 * for the commands whose layout it knows.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Properties;

#endregion Using Directives

namespace Scout.MT600.Packs
{
    public class WiFiPack: BasePack
    {
        /// <summary>
        /// Byte-backed and numbered 0 to 10 in declared order; that number is the command byte on
        /// the wire.
        /// </summary>
        public enum WiFiPackCommand: byte
        {
            OpenSocket,
            SendData,
            CloseSocket,
            SocketOpened,
            DataSent,
            DataReceived,
            SocketClosed,
            ConnectionError,
            SocketOpenError,
            SendDataError,
            SocketCloseError
        }

        #region Properties

        public byte Socket { get; set; }

        public WiFiPackCommand Command { get; set; }

        public byte[] Data { get; set; }

        #endregion Properties

        #region Protected methods

        #endregion Non-Public methods

        #region Public methods

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            Socket = br.ReadByte();
            Command = (WiFiPackCommand)br.ReadByte();
            int dataLength = size - 2;

            // With a size of 2 or less, Data is not assigned, so it keeps its earlier value, which
            // is null on a new instance.
            if (dataLength > 0)
            {
                Data = br.ReadBytes(dataLength);
            }
        }

        public override List<byte> GetDataBytes()
        {
            // Capacity is preset to the two header bytes plus the data length.
            var data = new List<byte>(2 + (Data == null ? 0 : Data.Length))
            {
                Socket,
                (byte) Command
            };


            if (Data != null)
            {
                data.AddRange(Data);
            }

            return data;
        }

        public override String ToString()
        {
            var stringBuilder = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(stringBuilder, Resources.WiFiPack_Socket, Socket.ToString());
            AddFieldToStringBuilder(stringBuilder, Resources.WiFiPack_Command, Command.ToString());

            // Without data, only the socket and command are shown.
            if (Data == null)
            {
                return stringBuilder.ToString();
            }

            switch (Command)
            {
                case WiFiPackCommand.OpenSocket:
                    // For OpenSocket, the first two data bytes are the port in the machine's byte
                    // order.
                    string port = BitConverter.ToUInt16(Data, 0).ToString();
                    AddFieldToStringBuilder(stringBuilder, Resources.WiFiPack_ServerPort, port);

                    // The address runs from offset 2 up to but not including the last byte, so
                    // with 12 data bytes it is bytes 2 to 10, nine characters.
                    string serverAddress = Encoding.ASCII.GetString(Data, 2, Data.Length - 2 - 1);
                    AddFieldToStringBuilder(stringBuilder, Resources.WiFiPack_ServerAddress, serverAddress);

                    break;
                case WiFiPackCommand.SendData:
                case WiFiPackCommand.DataReceived:
                    // For sent or received data, the first two bytes are a length, and the hex
                    // dump shows all of Data with those two bytes included.
                    var socketLength = BitConverter.ToUInt16(Data, 0);
                    AddFieldToStringBuilder(stringBuilder, Resources.WiFiPack_DataLength, socketLength.ToString());
                    AddFieldToStringBuilder(stringBuilder, Resources.WiFiPack_Data, HexStringConverter.ToPrintableHexString(Data));

                    break;
            }

            return stringBuilder.ToString();
        }

        #endregion Public methods
    }
}
