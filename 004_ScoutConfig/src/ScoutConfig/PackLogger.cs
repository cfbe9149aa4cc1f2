using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using Scout.MT600.PackTransport;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig
{
    /// <summary>
    /// Класс для записи паке
    /// </summary>
    public class PackLogger : IDisposable
    {
        #region Переменные

        private readonly FileStream _fileStream;

        private readonly string _fileName = "";

        private readonly BinaryWriter _pSerTest;

        private bool _isDispose;

        private bool _isAvalible;

        public bool IsAvalible
        {
            get => _isAvalible;
            set => _isAvalible = value;
        }

        private string _serialId;

        public string SerialId
        {
            get => _serialId;
            set => _serialId = value;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Writes the file header at once: a four-byte length, then the BinaryFormatter image of
        /// the terminal. Packs logged later follow the header with no separator.
        /// </summary>
        public PackLogger(ConfigurationTerminalInfo terminal)
        {
            _fileName = "";
            SerialId = terminal.SerialId;
            // The file sits in the working directory under the serial id, so a second logger for
            // the same terminal deletes and replaces the first one's file.
            _fileName = terminal.SerialId + ".SPack";
            try
            {
                if (File.Exists(_fileName))
                    File.Delete(_fileName);

                // Others may read the file while it is written, so Save can copy it while open.
                _fileStream = new FileStream(_fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                _pSerTest = new BinaryWriter(_fileStream);
                var binFormat = new BinaryFormatter();
                var mStream = new MemoryStream();
                binFormat.Serialize(mStream, terminal);
                _pSerTest.Write((int)mStream.Length);
                mStream.Position = 0;
                var buffer = mStream.ToArray();
                _pSerTest.Write(buffer);
                IsAvalible = true;
            }
            catch
            {
                IsAvalible = false;
            }
        }

        /// <summary>
        /// A logger that was never disposed still closes its writer and file when collected.
        /// </summary>
        ~PackLogger()
        {
            if (!_isDispose)
                Dispose();
        }

        #endregion

        #region Events of the DataPumping

        public void Logger_OnDeviceConnect(UniqueTerminalId terminalId)
        {
        }

        public void Logger_OnDeviceDisconnect(UniqueTerminalId terminalId)
        {
            // A disconnect is recorded as a SetWorkMode pack with mode Fault, so a replay of the
            // file sees where the link dropped. Fault is a mode of another version of the
            // protocol; here the mark is mode Off.
#if OTHER_VERSION
            setWorkMode(WorkModes.Fault);
#else
            setWorkMode(WorkModes.Off);
#endif
        }

        public void Logger_OnAddedDataPacks(UniqueTerminalId terminalId, List<BasePack> dataPacks)
        {
            foreach (var item in dataPacks)
            {
                Logger_OnAddedDataPack(terminalId, item);
            }
        }

        public void Logger_OnAddedDataPack(UniqueTerminalId terminalId, BasePack dataPack)
        {
            // Packs from other terminals are ignored, so one handler can be attached to a shared
            // data source.
            if (terminalId.SerialId == SerialId)
            {
                // Every pack is written with unencrypted server transport info, the framing the
                // emulator replays a track in; the informator hands packs on in local framing.
                var buffer = PackTransport.PackToByteArray(dataPack, new ServerPackTransportInfo(ExchangeModes.NotEncrypted, ""));
                _pSerTest.Write(buffer);
            }
        }
        #endregion
        #region Public Methods
        private void setWorkMode(WorkModes mode)
        {
            var configurationSetWorkModePack = PacksFactory.Instance.CreatePack(PackType.SetWorkMode) as SetWorkModePack;
            if (configurationSetWorkModePack == null) return;

            configurationSetWorkModePack.WorkMode = mode;
            configurationSetWorkModePack.TransportInfo = new ServerPackTransportInfo(ExchangeModes.NotEncrypted, "");
            _pSerTest.Write(configurationSetWorkModePack.ToByteArray());
        }

        public void Dispose()
        {
            _pSerTest?.Close();
            _fileStream?.Close();
            _isDispose = true;
        }

        /// <summary>
        /// Copies the file while it may still be open for writing, with what is written so far;
        /// throws if the target already exists.
        /// </summary>
        public void Save(string fileName)
        {
            if (!_isDispose)
                _pSerTest?.Flush();
            if (File.Exists(_fileName))
                using (var source = new FileStream(_fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var target = new FileStream(fileName, FileMode.CreateNew))
                    source.CopyTo(target);
        }

        #endregion
    }
}
