/*
 * Holds an ordered list of DataPack items, or in its place a raw byte list that replaces it.
 * Setting PacksData to non-null drops the list, and setting it to null brings back an empty list
 * if none exists. ReadFromBinaryReader parses packets one after another through ReadPack with the
 * shared factory. GetDataBytes joins each pack's type-and-data bytes, or returns the raw bytes
 * when the list is absent. Enumeration, Add and the indexer work on the list directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class MultiPack : BasePack, IEnumerable<DataPack>
    {
        #region public

        #region constructor(s)

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiPack()
        {
            _packs = new List<DataPack>();
        }

        #endregion

        #region properties

        /// <summary>
        /// Count is 0 while raw PacksData replaces the list, so ToString then reports no packets.
        /// </summary>
        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return _packs == null ? 0 : _packs.Count; } }

        private bool _isSnaphotPack;
        public bool IsSnaphotPack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSnaphotPack; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isSnaphotPack = value; }
        }

        #endregion

        #region [BasePack]

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            var packsFactory = PacksFactory.Instance;
            // Reading continues while more than one byte is left, so the final byte of the stream
            // is never consumed here; size is ignored and the bound is the whole stream.
            while (br.BaseStream.Position < br.BaseStream.Length - 1)
            {
                // The remaining length minus that final byte is passed to ReadPack as its size
                // limit, cast to ushort.
                var curDataPack = ReadPack(br, (ushort)(br.BaseStream.Length - br.BaseStream.Position - 1), packsFactory) as DataPack;
                // A null from ReadPack, or a pack that isn't a DataPack, stops reading; packs
                // already added are kept.
                if (curDataPack == null)
                {
                    return;
                }
                _packs.Add(curDataPack);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var data = new List<byte>();
            // Если _packs == null, то пакетов в мультипакете нет.
            if (_packs == null)
            {
                // Raw bytes are returned as stored; no per-pack headers are rebuilt.
                return PacksData ?? data;
            }
            foreach (var dataPack in _packs)
            {
                // Each pack contributes its type and data bytes in list order, the sequence
                // ReadFromBinaryReader parses back.
                data.AddRange(dataPack.GetPackTypeAndDataList());
            }
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            if (IsSnaphotPack)
            {
                // The snapshot line shows the packet count as its value.
                AddFieldToStringBuilder(sb, Resources.IsSnapshot, Count.ToString());
            }
            AddFieldToStringBuilder(sb, Resources.TotalPacks, Count.ToString());
            // Nothing is listed if raw bytes replaced the packet list, since _packs is then null.
            foreach (var pack in _packs ?? new List<DataPack>())
            {
                sb.Append('\n' + pack.ToString()); 
            }
            // The end marker appears only when at least one pack is listed.
            if (Count > 0)
            {
                sb.Append('\n' + Resources.MultipackEnd); 
                sb.Append('\n');
            }
            return sb.ToString();
        }

        #endregion

        #region Collections

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<DataPack> GetEnumerator()
        {
            // This, IEnumerable.GetEnumerator, Add and the indexer need _packs to be present,
            // which holds only while PacksData is unset.
            return _packs.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _packs.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(DataPack pack)
        {
            _packs.Add(pack);
        }

        public DataPack this[int i] { [MethodImpl(MethodImplOptions.NoInlining)] get { return _packs[i]; } }

        #endregion

        #region others properties/methods

        private List<byte> _packsData;
        public List<byte> PacksData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _packsData;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting raw bytes discards the packet list; clearing them creates an empty list
                // only when none exists, so an existing list is kept.
                _packsData = value;
                if (value != null)
                {
                    _packs = null;
                }
                else if (_packs == null)
                {
                    _packs = new List<DataPack>();
                }
            }
        }

        #endregion

        #endregion

        #region private

        #region private fields

        private List<DataPack> _packs;

        #endregion

        #endregion
    }
}
