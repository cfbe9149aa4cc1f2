/*
 * Carries one 16-bit protocol code as its whole payload. Reading takes two bytes with
 * BinaryReader.ReadUInt16, which reads little-endian. Writing converts the code with
 * ByteArrayConverter.ToByteArray, which must produce the same byte order for a written packet to
 * read back equal. ToString adds the code with a localized label to the base text.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Properties;
namespace Scout.MT600.Packs
{
    /// <summary>
    /// Протокольный код сетевого пакета.
    /// </summary>
    public class NetProtocolCodePack : BasePack
    {
        #region public 
        #region constructor(s)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetProtocolCodePack()
        {
        }
        #endregion

        #region properties
        private ushort _appProtocolCode;
        public ushort ProtocolCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _appProtocolCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _appProtocolCode = value;
            }
        }
        #endregion
        #region [BasePack]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Exactly two bytes are consumed whatever size says; if fewer remain,
            // EndOfStreamException is thrown.
            ProtocolCode = br.ReadUInt16();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            List<byte> data = new List<byte>();
            data.AddRange(ByteArrayConverter.ToByteArray(ProtocolCode));
            return data;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            // The code is printed as a decimal number.
            AddFieldToStringBuilder(sb, Resources.NetProtocolPack_ProtocolCode, ProtocolCode.ToString());
            return sb.ToString();
        }
        #endregion

        #endregion
    }
}
