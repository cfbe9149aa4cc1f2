/*
 * Collects a transferred file's bytes from chunks written at given offsets into one buffer that is
 * replaced on each chunk.
 */
using Scout.MT600.Packs;
using System;

namespace ScoutConfig.Terminal {
    public class DeviceMemoryFile {

        public TransferFileType FileType { get; set; }

        private byte[] _data = new byte[0];

        public void AddFileInfo(uint offset, byte[] data) {
            if(data == null)
                return;

            // The new length is offset plus chunk length, so a chunk written before the current
            // end cuts the tail. For example, 100 stored bytes plus 20 bytes at offset 40 leave 60
            // bytes.
            var newData = new byte[offset + data.Length];

            var lenth = Math.Min(_data.Length, newData.Length);

            Array.Copy(_data, newData, lenth);

            data.CopyTo(newData, offset);

            _data = newData;
        }

        public byte[] GetFileData() {
            return _data;
        }
    }
}
