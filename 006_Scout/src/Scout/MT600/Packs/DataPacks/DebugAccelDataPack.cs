/*
 * Carries exactly twenty accelerometer samples, 240 bytes, after the base pack data, whatever the
 * length of the items array. Writing pads missing entries with zero samples and leaves out any
 * past the twentieth. Reading always takes twenty samples, so a round trip always ends with an
 * array of twenty.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace Scout.MT600.Packs.DataPacks {
    /// <summary>
    /// Pack of accelerometer raw data
    /// </summary>
    public class DebugAccelDataPack : DataPack {
        
        #region Properties
        private DebugAccelData[] _debugDataItems;
         public DebugAccelData[] DebugDataItems {
            get { return _debugDataItems; }
            set { _debugDataItems = value; }
        }
        #endregion

        #region Methods
         public override List<byte> GetDataBytes() {
             List<byte> baseBytes = base.GetDataBytes();

             // With 3 items, entries 0–2 are written and 17 zero samples follow; with a null
             // array, all twenty are zero.
             for (int i = 0; i < 20; i++) {
                 if (DebugDataItems == null || DebugDataItems.Length <= i) {
                     baseBytes.AddRange((new DebugAccelData()).ToArray());
                 }
                 else {
                     baseBytes.AddRange(DebugDataItems[i].ToArray());
                 }
             }
             return baseBytes;
        }

         public override void ReadFromBinaryReader(BinaryReader br, int size) {
             base.ReadFromBinaryReader(br, size);
             List<DebugAccelData> values=new List<DebugAccelData>();
             // Size is only passed to the base; this loop reads 20 × 12 = 240 bytes in every case.
             for (int i = 0; i < 20; i++) {
                 values.Add(new DebugAccelData(br));
             }
             DebugDataItems = values.ToArray();
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        public override string ToShortString() {
            StringBuilder sb = new StringBuilder(base.ToShortString());
            if (DebugDataItems != null) {
                foreach (DebugAccelData d in DebugDataItems) {
                    
                    sb.Append(d.ToString());
                    sb.Append("\n");
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
