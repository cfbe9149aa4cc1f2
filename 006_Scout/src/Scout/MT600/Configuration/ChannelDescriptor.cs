/*
 * Describes one data channel as a 16-bit port plus a DataType, and converts it to and from a
 * 4-byte record. FromBytes and GetDescriptorsFromBytes read records one after another through a
 * shared position, and ToBytes writes one back. Equality, hashing and both operators compare by
 * Port and Type, not by reference.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Common.Enums;

namespace Scout.MT600.Configuration
{
    public class ChannelDescriptor
    {
        private ushort _port;
        private DataType _type;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChannelDescriptor(ushort port, DataType type)
        {
            Port = port;
            Type = type;
        }

        public ushort Port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _port; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _port = value; }
        }

        public DataType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _type = value; }
        }

        /// <summary>
        /// Reads the port and then the type, two bytes each through BitConverter, and advances
        /// position by 4 so the caller can read the next record. BitConverter throws when fewer
        /// than 2 bytes remain at the read position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ChannelDescriptor FromBytes(byte[] array, ref int position)
        {
            ushort port = BitConverter.ToUInt16(array, position);
            position += 2;
            DataType type = (DataType)BitConverter.ToUInt16(array, position);
            position += 2;

            return new ChannelDescriptor(port, type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ChannelDescriptor[] GetDescriptorsFromBytes(byte[] array)
        {
            // Makes room for one descriptor per whole 4-byte record. With a length that is not a
            // multiple of 4, such as 6 bytes, size is 1; the second pass starts at position 4 with
            // i = 1, and the guard below throws.
            Int32 size = array.Length/4;
            ChannelDescriptor[] result = new ChannelDescriptor[size];

            int position = 0;
            int i = 0;
            while (position < array.Length)
            {
                if (i >= size)
                    throw new ArgumentOutOfRangeException();

                result[i] = FromBytes(array, ref position);

                i++;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Byte[] ToBytes()
        {
            // Writes the low byte first for both Port and Type; for example, Port 0x1234 with Type
            // 2 gives the bytes 34 12 02 00.
            return new byte[] { (byte)(Port & 0xff), (byte)((Port>>8) & 0xff), (byte)((int)Type & 0xff), (byte)(((int)Type >> 8) & 0xff) };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Port fills the low 16 bits and Type is shifted into the bits above, so Port 0x1234
            // with Type 2 hashes to 0x21234; descriptors that compare equal always get the same
            // hash.
            return Port + ((int)Type << 16);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ChannelDescriptor other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Port == Port && other.Type == Type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a derived class never equals a
            // ChannelDescriptor.
            if (obj.GetType() != typeof(ChannelDescriptor)) return false;
            return Equals((ChannelDescriptor)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(ChannelDescriptor left, ChannelDescriptor right)
        {
            // Calls the static object.Equals, which treats two nulls as equal and a single null as
            // unequal, and otherwise calls the Equals(object) override.
            return Equals(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(ChannelDescriptor left, ChannelDescriptor right)
        {
            return !Equals(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("Port={0}, Type={1}", Port, Type);
        }
    }
}
