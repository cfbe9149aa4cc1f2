/*
 * Rebuilds a file sent from the device in pieces by writing each piece at its byte offset into one
 * buffer, with the type tag kept alongside.
 */
using Scout.MT600.Packs;

namespace ScoutConfig.Terminal
{
    public class DeviceMemoryFile
    {
        #region Переменные

        private byte[] fileData;

        private TransferFileType fileType;

        public TransferFileType FileType
        {
            get => fileType;
            set => fileType = value;
        }
        #endregion
        #region Public methods
        public void AddFileInfo(uint offset, byte[] data)
        {
            if (data == null) return;

            // The new buffer ends exactly where this piece ends. With 10 bytes held, offset 4 with
            // 3 bytes keeps bytes 0–6, overwrites 4–6 and drops 7–9. Offset 12 with 2 bytes gives
            // 14 bytes, with bytes 10–11 left zero.
            var newFileData = new byte[offset + data.Length];
            var len = System.Math.Min(fileData.Length, newFileData.Length);
            System.Array.Copy(fileData, newFileData, len);
            data.CopyTo(newFileData, offset);
            fileData = newFileData;
        }

        public byte[] GetFileData()
        {
            // Returns the live buffer rather than a copy.
            return fileData;
        }
        #endregion
        #region Constructors

        public DeviceMemoryFile()
        {
            fileData = new byte[0];
        }

        #endregion

    }
}
