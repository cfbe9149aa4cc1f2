/*
 * Frames packs for three transports and reads them back. Local frames carry an address byte, a
 * trailing CRC and byte masking, and are sent between 0xFD and 0xFE markers. Server frames carry a
 * one- or two-byte length that counts the CRC byte, a body that is encrypted with the session
 * password in encrypted mode, and a CRC. Transfer frames are server frames whose body starts with
 * 0xFE 0x7F and a net number. The readers check the CRC, decrypt when needed, parse the body with
 * BasePack.ReadPack and the factory, and attach a transport info holding addresses or mode,
 * password and CRC. PackToByteArray builds the same layouts, and CalculateCrc repeats those steps
 * up to the checksum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Crc;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.PackTransport
{
    /// <summary>
    /// Stateless helpers; each method works only on its arguments.
    /// </summary>
    public static class PackTransport
    {
        /// <summary>
        /// Чтение пакета серверной и перенаправляющей сессии
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BasePack ReadServerPack(byte[] inputBuffer, Stream ns, PacksFactory factory, ServerPackTransportInfo serverTransport, out byte[] outPackData)
        {
            // The caller has already read the first length byte into inputBuffer[0]. Its top bit
            // says a second length byte follows, which is read into inputBuffer[1], so the buffer
            // needs at least two elements.
            var pl = (inputBuffer[0] & 128) > 0;
            if (pl)
            {
                ns.Read(inputBuffer, 1, 1);
            }
            // The length counts the body plus the CRC byte: the low seven bits come from the first
            // byte and the higher bits from the second. Example: bytes 0xAC 0x02 give 44 + (2 <<
            // 7) = 300, so 299 body bytes follow, then the CRC.
            var l = pl ? (ushort) ((inputBuffer[0] & 127) + (inputBuffer[1]<<7)) : inputBuffer[0];
            var pd = new byte[l - 1];
            // A network stream may hand the body over in several reads.
            ns.ReadExactly(pd, 0, l - 1);
            // outPackData keeps the body as received, still encrypted in encrypted mode, because
            // pd is replaced after decryption. This is the form the other overload takes together
            // with the CRC. It is set even when the CRC check fails.
            outPackData = pd;
            var qc = (byte) ns.ReadByte();
            // The CRC covers the received bytes before any decryption, matching PackToByteArray,
            // which appends it after encrypting.
            if (qc != Crc8.Calculate(pd))
            {
                return null;
            }
           
            if (serverTransport.Mode == ExchangeModes.Encrypted)
            {
                // A body that is not a whole number of 16-byte blocks is not decrypted; the method
                // returns null.
                if ((l-1) % 16 != 0)
                {
                    return null;
                }
                // ReadPack below parses the decrypted body, so lengths from here on refer to plain
                // bytes.
                pd = CryptoHelper.DecryptorBytesWithAesForScoutData(new byte[16], serverTransport.Password.ToByteArray(), pd);
            }

            using (var br = new BytesReader(pd))
            {
                var pack = BasePack.ReadPack(br, (ushort) pd.Length, factory);
                if (pack == null)
                {
                    return pack;
                }
                // The received CRC is stored with the pack's transport info along with the session
                // mode and password.
                pack.TransportInfo = new ServerPackTransportInfo(serverTransport.Mode,serverTransport.Password, qc);
                return pack;
            }
        }

        /// <summary>
        /// Чтение пакета серверной и перенаправляющей сессии
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BasePack ReadServerPack(byte[] packData, PacksFactory factory, ServerPackTransportInfo serverTransport, byte crc)
        {
            // At least two bytes are needed for the 0xFE 0x7F check below; shorter input returns
            // null.
            if (packData.Length < 2)
            {
                return null;
            }
            
            // Here the body and its CRC arrive separately, for instance as the outPackData and CRC
            // of a stream read, and the CRC again covers the form before decryption.
            if (crc != Crc8.Calculate(packData))
            {
                return null;
            }

            if (serverTransport.Mode == ExchangeModes.Encrypted)
            {
                if (packData.Length % 16 != 0)
                {
                    return null;
                }
                packData = CryptoHelper.DecryptorBytesWithAesForScoutData(new byte[16], serverTransport.Password.ToByteArray(), packData);
            }

            // A decrypted body that starts with 0xFE 0x7F is a transfer pack. PackToByteArray puts
            // these two bytes and the net number in front of the type and data before encrypting.
            if(packData[0] == 254 && packData[1] == 127)
            {
                using (var br = new BytesReader(packData))
                {
                    // Skips the two marker bytes. The net number follows, so the pack itself is
                    // three bytes shorter than the body.
                    br.ReadUInt16();
                    var netnumber = br.ReadByte();
                    var pack = BasePack.ReadPack(br, (ushort) (packData.Length - 3), factory);
                    if (pack == null)
                    {
                        return pack;
                    }
                    pack.TransportInfo = new TransferPackTransportInfo(serverTransport.Mode, serverTransport.Password, crc)
                    {
                        NetNumber = netnumber
                    };
                    return pack;
                }
            }
            
            // Any other body is a plain server pack parsed from its first byte.
            using (var br = new BytesReader(packData))
            {
                var pack = BasePack.ReadPack(br, (ushort) packData.Length, factory);
                if (pack == null)
                {
                    return pack;
                }
                pack.TransportInfo = new ServerPackTransportInfo(serverTransport.Mode, serverTransport.Password, crc);
                return pack;
            }
        }

        /// <summary>
        /// Чтение локального пакта
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BasePack ReadLocalPack(byte[] staffingInputBuffer, PacksFactory factory)
        {
            // Masking is undone first, so the length and the CRC position refer to the real bytes.
            var packData = UnmaskBytes(staffingInputBuffer);
            var ln = (ushort) packData.Length;
            using (var br = new BytesReader(packData))
            {
                // The buffer must start at the address byte and end with the CRC, so the 0xFD and
                // 0xFE markers are not part of it. The pack gets ln - 2 bytes: the frame minus the
                // address byte and the trailing CRC.
                var addresses = br.ReadByte(); //прочитали адреса
                // The low nibble is the sender and the high nibble the receiver, the layout
                // PackToByteArray writes. OR-ing with 15 only sets bits that the shift then drops.
                // Example: 0x21 gives sender 1 and receiver 2.
                var sender = (byte) (addresses & 15); //и разделили их
                var receiver = (byte) ((addresses | 15) >> 4);
                // Создание объекта
                var pack = BasePack.ReadPack(br, (ushort) (ln - 2), factory);
                // The checksum is the frame's last byte, also when a pack leaves data unread (a
                // file request whose size field is no data length).
                pack.TransportInfo = new LocalPackTransportInfo(sender, receiver, packData[ln - 1]);
                return pack;
            }
        }

        /// <summary>
        /// Gets the pack's type byte and data as a list and frames it with the overload below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] PackToByteArray(BasePack pack, PackTransportInfo transportInfo)
        {
            var packTypeAndData = pack.GetPackTypeAndDataList();
            return PackToByteArray(packTypeAndData, transportInfo);
        }

        /// <summary>
        /// Builds the wire bytes for the transport's Type. Returns null when the info object's
        /// class does not match its Type, and an empty array for a Type no case handles. The Local
        /// and Transfer cases insert bytes into the caller's own list before any copy is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] PackToByteArray(List<byte> packTypeAndData, PackTransportInfo transportInfo)
        {
            var debug = new List<byte>();

            switch (transportInfo.Type)
            {
                case TransportType.Local:
                    var localTransportInfo = transportInfo as LocalPackTransportInfo;
                    if (localTransportInfo == null)
                    {
                        return null;
                    }
                    // The address byte puts the sender in the low nibble and the receiver shifted
                    // into the high nibble, the inverse of the split in ReadLocalPack.
                    packTypeAndData.Insert(0, (byte) (localTransportInfo.Sender + (localTransportInfo.Receiver << 4)));
                    //Добавляем в конец контрольную сумму
                    packTypeAndData.Add(Crc8.Calculate(packTypeAndData.ToArray()));
                    // The CRC is taken before masking, so it covers the real bytes. Masking
                    // afterwards keeps any 0xFD or 0xFE inside the frame from looking like a
                    // marker.
                    packTypeAndData = MaskBytes(packTypeAndData).ToList();
                    //Добавляем пакету маркеры
                    debug.Add(0xFD);
                    debug.AddRange(packTypeAndData);
                    debug.Add(0xFE);
                    break;
                case TransportType.Server:
                    var serverTransportInfo = transportInfo as ServerPackTransportInfo;
                    if (serverTransportInfo == null)
                    {
                        return null;
                    }
                    if (serverTransportInfo.Mode == ExchangeModes.Encrypted)
                    {
                        // Encryption covers the whole type and data, and the length and CRC below
                        // describe the encrypted bytes.
                        packTypeAndData = CryptoHelper.EncryptBytesWithAesForScoutData(new byte[16], serverTransportInfo.Password.ToByteArray(), packTypeAndData.ToArray()).ToList();
                    }
                    // The length counts the CRC byte as well.
                    var len = packTypeAndData.Count + 1;
                    if (len > 127)
                    {
                        // Above 127 the length takes two bytes. The low byte is 128 plus the low
                        // seven bits, and the shift left by one moves the higher bits into the
                        // high byte. Example: 300 gives 600 & 0xFF00 = 0x200, ORed with 128 and 44
                        // makes 0x2AC; read low byte first, ReadServerPack gets 44 + (2 << 7) =
                        // 300. Lengths must fit in 15 bits.
                        debug.AddRange(((ushort) ((len << 1) & 0xFF00 | 128 | len & 127)).ToByteArray());
                    }
                    else
                    {
                        debug.Add((byte) len);
                    }
                    debug.AddRange(packTypeAndData);
                    // The CRC covers the body as sent, after any encryption.
                    debug.Add(Crc8.Calculate(packTypeAndData.ToArray()));
                    break;
                case TransportType.Transfer:
                    var transferTransportInfo = transportInfo as TransferPackTransportInfo;
                    if (transferTransportInfo == null)
                    {
                        return null;
                    }
                    // The marker bytes and net number go in front before encryption, so the reader
                    // only finds them after decrypting.
                    packTypeAndData.Insert(0, 0xFE);
                    packTypeAndData.Insert(1, 0x7F);
                    packTypeAndData.Insert(2, transferTransportInfo.NetNumber);
                    if (transferTransportInfo.Mode == ExchangeModes.Encrypted)
                    {
                        packTypeAndData = CryptoHelper.EncryptBytesWithAesForScoutData(new byte[16], transferTransportInfo.Password.ToByteArray(),
                            packTypeAndData.ToArray()).ToList();
                    }
                    // Same length and CRC framing as the server case.
                    var lenT = packTypeAndData.Count + 1;
                    if (lenT > 127)
                    {
                        debug.AddRange(((ushort)((lenT << 1) & 0xFF00 | 128 | lenT & 127)).ToByteArray());
                    }
                    else
                    {
                        debug.Add((byte)lenT);
                    }
                    debug.AddRange(packTypeAndData);
                    debug.Add(Crc8.Calculate(packTypeAndData.ToArray()));
                    break;
            }
            return debug.ToArray();
        }

        /// <summary>
        /// Works out the CRC that PackToByteArray would append for this pack and transport, without
        /// building the frame. Returns 0 when the info object's class does not match its Type or
        /// the Type is not handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte CalculateCrc(BasePack pack, PackTransportInfo transportInfo)
        {
            var packTypeAndData = pack.GetPackTypeAndDataList();

            var debug = new List<byte>();

            switch (transportInfo.Type)
            {
                case TransportType.Local:
                    var localTransportInfo = transportInfo as LocalPackTransportInfo;
                    if (localTransportInfo == null)
                    {
                        return 0;
                    }
                    // For local frames the CRC covers the address byte plus the type and data,
                    // unmasked, as in PackToByteArray.
                    packTypeAndData.Insert(0, (byte)(localTransportInfo.Sender + (localTransportInfo.Receiver << 4)));
                    return Crc8.Calculate(packTypeAndData.ToArray());
                case TransportType.Server:
                    var serverTransportInfo = transportInfo as ServerPackTransportInfo;
                    if (serverTransportInfo == null)
                    {
                        return 0;
                    }
                    // Encrypted sessions need the CRC of the encrypted bytes, so the pack is
                    // encrypted just as when sending.
                    if (serverTransportInfo.Mode == ExchangeModes.Encrypted)
                    {
                        packTypeAndData =
                            CryptoHelper.EncryptBytesWithAesForScoutData(new byte[16], serverTransportInfo.Password.ToByteArray(), packTypeAndData.ToArray())
                                .ToList();
                    }
                    var len = packTypeAndData.Count + 1;
                    if (len > 127)
                    {
                        debug.AddRange(((ushort) ((len << 1) & 0xFF00 | 128 | len & 127)).ToByteArray());
                    }
                    else
                    {
                        debug.Add((byte) len);
                    }
                    debug.AddRange(packTypeAndData);
                    return Crc8.Calculate(packTypeAndData.ToArray());
                case TransportType.Transfer:
                    var transferTransportInfo = transportInfo as TransferPackTransportInfo;
                    if (transferTransportInfo == null)
                    {
                        return 0;
                    }
                    // The transfer CRC also covers the marker bytes and net number, which are
                    // encrypted with the rest when the mode asks for it.
                    packTypeAndData.Insert(0, 0xFE);
                    packTypeAndData.Insert(1, 0x7F);
                    packTypeAndData.Insert(2, transferTransportInfo.NetNumber);
                    if (transferTransportInfo.Mode == ExchangeModes.Encrypted)
                    {
                        packTypeAndData = CryptoHelper.EncryptBytesWithAesForScoutData(new byte[16], transferTransportInfo.Password.ToByteArray(),
                            packTypeAndData.ToArray()).ToList();
                    }
                    var lenT = packTypeAndData.Count + 1;
                    if (lenT > 127)
                    {
                        debug.AddRange(((ushort)((lenT << 1) & 0xFF00 | 128 | lenT & 127)).ToByteArray());
                    }
                    else
                    {
                        debug.Add((byte)lenT);
                    }
                    debug.AddRange(packTypeAndData);
                    return Crc8.Calculate(packTypeAndData.ToArray());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Кодирует пакет маскированием
        /// </summary>
        /// <param name="source">Исходный пакет</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<byte> MaskBytes(ICollection<byte> source)
        {
            // Empty input is handed back as is, not as a copy.
            if (source.Count == 0)
            {
                return source;
            }
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            foreach (var t in source)
            {
                // Each of 0xFD, 0xFE and 0xFF becomes 0xFF followed by 255 minus the byte: 0xFD
                // gives FF 02, 0xFE gives FF 01, and 0xFF gives FF 00. The output therefore never
                // contains 0xFD or 0xFE, and every 0xFF starts a pair.
                switch (t)
                {
                    case 0xFD:
                    case 0xFE:
                    case 0xFF:
                        bw.Write((byte) 255);
                        bw.Write((byte) (255 - t));
                        break;
                    default:
                        bw.Write(t);
                        break;
                }
            }          
            {
                // Copies the written bytes out of the stream before closing the writer and the
                // stream.
                var data = new Byte[ms.Length];

                ms.Position = 0;
                ms.Read(data, 0, data.Length);
                bw.Close();
                ms.Close();

                return data;
            }
        }

        /// <summary>
        /// Декодирует пакет маскированием
        /// </summary>
        /// <param name="i">Исходный пакет</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] UnmaskBytes(byte[] i)
        {
            // Empty input is returned itself.
            if (i.Length == 0)
            {
                return i;
            }
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            var flag = false;
            foreach (var b in i)
            {
                // A 0xFF only marks that the next byte is escaped: it is dropped, and the next
                // byte b is restored as 255 - b, so FF 01 gives 0xFE. A 0xFF as the last byte is
                // dropped with nothing written.
                if (b == 255)
                {
                    flag = true;
                    continue;
                }
                if (flag)
                {
                    flag = false;
                    bw.Write((byte)(255 - b));
                    continue;
                }
                bw.Write(b);
            }
            
            {
                var data = new Byte[ms.Length];

                ms.Position = 0;
                ms.Read(data, 0, data.Length);
                bw.Close();
                ms.Close();

                return data;
            }
        }
    }
}
