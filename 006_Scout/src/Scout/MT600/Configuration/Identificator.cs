/*
 * Represents an identifier record as a permissions byte followed by the identifier bytes. Data
 * gives the combined form, permissions first and then the id, and the byte[] constructor parses
 * that form back. Both constructors copy the bytes they are given. CompareTo sets the order used
 * when identity files sort their records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Scout.MT600.Configuration
{
    public class Identificator : IComparable<Identificator>
    {
        /// <summary>
        /// Permissions is kept as a raw byte, so these names apply only where the byte is cast, as
        /// in ToCaption.
        /// </summary>
        public enum DriverPermissions : byte
        {
            Driver = 0,
            Fueler = 1,
            Output1 = 2,
            Output2 = 3,
            Output3 = 4,
            Output4 = 5,
            Attachments = 6,
            /// <summary>
            /// A master card. The number is chosen here because the tree gives none: the next free
            /// bit of the permissions byte.
            /// </summary>
            MasterCard = 7,

        }

        private readonly byte[] _id;
        private byte _permissions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Identificator(byte permissions, byte[] dataId)
        {
            Permissions = permissions;
            _id = new byte[dataId.Length];
            dataId.CopyTo(_id, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Identificator(byte[] data)
        {
            // Needs at least two bytes: the permissions byte plus one id byte.
            if (data.Length <= 1)
            {
                throw new ArgumentOutOfRangeException();
            }

            _id = new byte[data.Length - 1];
            Array.Copy(data, 1, _id, 0, data.Length - 1);
            Permissions = data[0];
        }

        public byte Permissions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _permissions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _permissions = value; }
        }

        public byte[] Id
        {
            // Returns the stored array itself, not a copy.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _id; }
        }

        public byte[] Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Builds a new array on each read; for example, permissions 1 with id AA BB gives
                // 01 AA BB.
                byte[] result = new byte[Id.Length + 1];
                Id.CopyTo(result, 1);
                result[0] = Permissions;
                return result;
            }
        }

        public ushort Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ushort)Id.Length; }
        }

        #region IComparable<Identificator> Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Identificator otherId)
        {
            if (otherId == null)
            {
                return 1;
            }

            // Compares Data from its last byte down to index 0, so the last id byte counts most
            // and the permissions byte counts least. When all shared positions match, the shorter
            // record sorts first. A null other always sorts before this one.
            int minLength = Math.Min(Data.Length, otherId.Data.Length);
            for (int i = minLength - 1; i >= 0; i--)
            {
                int result = Data[i].CompareTo(otherId.Data[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return Data.Length.CompareTo(otherId.Data.Length);
        }

        #endregion
    }
}
