/*
 * Holds one accelerometer sample as two signed X, Y, Z triples, the source state and the resulting
 * state. It converts the sample to and from a fixed 12-byte little-endian form: six Int16 values,
 * source triple first. ReadFromBinaryReader and ToArray must keep the same order, because
 * DebugAccelDataPack relies on this 12-byte layout to pack twenty samples back to back.
 */
using System;
using System.Linq;
using System.IO;

namespace Scout.MT600.Packs.DataPacks {
    public class DebugAccelData {
        #region Properties

        private Int16 _sourceStateX;
        public Int16 SourceStateX {
            get { return _sourceStateX; }
            set { _sourceStateX = value; }
        }

        private Int16 _sourceStateY;
        public Int16 SourceStateY {
            get { return _sourceStateY; }
            set { _sourceStateY = value; }
        }

        private Int16 _sourceStateZ;
        public Int16 SourceStateZ {
            get { return _sourceStateZ; }
            set { _sourceStateZ = value; }
        }

        private Int16 _stateX;
        public Int16 StateX {
            get { return _stateX; }
            set { _stateX = value; }
        }

        private Int16 _stateY;
        public Int16 StateY {
            get { return _stateY; }
            set { _stateY = value; }
        }

        private Int16 _stateZ;
        public Int16 StateZ {
            get { return _stateZ; }
            set { _stateZ = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A default sample is all zeros and serializes to twelve zero bytes, which
        /// DebugAccelDataPack uses as padding.
        /// </summary>
        public DebugAccelData() { }

        /// <summary>
        /// Fills the sample from the reader's current position and moves the reader on by 12 bytes.
        /// </summary>
        public DebugAccelData(BinaryReader br) {
            ReadFromBinaryReader(br);
        }
        #endregion

        #region Methods
        public void ReadFromBinaryReader(BinaryReader br) {
            SourceStateX = br.ReadInt16();
            SourceStateY = br.ReadInt16();
            SourceStateZ = br.ReadInt16();
            StateX = br.ReadInt16();
            StateY = br.ReadInt16();
            StateZ = br.ReadInt16();
        }

        public byte[] ToArray() {
            byte[] result;
            // Disposing the BinaryWriter flushes it and closes the MemoryStream before
            // ms.ToArray() runs. MemoryStream.ToArray still returns the written bytes after the
            // stream is closed.
            using (var ms = new MemoryStream()) {
                using (var bw = new BinaryWriter(ms)) {
                    bw.Write(SourceStateX);
                    bw.Write(SourceStateY);
                    bw.Write(SourceStateZ);
                    bw.Write(StateX);
                    bw.Write(StateY);
                    bw.Write(StateZ);
                }
                result = ms.ToArray();
            }
            return result;
        }

        public override string ToString() {
            return String.Format("SrcState[{0},{1},{2}] DestState[{3},{4},{5}]",
                SourceStateX, SourceStateY, SourceStateZ,
                StateX, StateY, StateZ);
        }
        #endregion
    }
}
