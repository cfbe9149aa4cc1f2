/*
 * Lets Lua scripts drive stand work on the current terminal: starting tests, sending port
 * settings, firmware and white-list buffers, reading files back from a terminal, calibration
 * commands, file dialogs and reporting the connection type. Most methods build a pack through
 * PacksFactory or a header-prefixed buffer, clear d1PgGtpptL, hand the bytes to OsQeHdn2uK, then
 * block in WaitTaskInResult until the matching configuration task reports a result or its timeout
 * passes. The concrete transport type picks the route: on a LocalConnect, terminal-list refresh is
 * cancelled before transfers and files are read one requested block at a time, while other
 * transports send one request and take the file from the device's FilesInMemory afterwards. The
 * white-list senders do not wait; they queue callbacks on ConfigurationClientService that start
 * the upload view once the transfer task finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Microsoft.Win32;
using NLua;
using ScoutConfig.Windows;
using System.Threading;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Data;
using Scout.Common.Libraries.Json;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.FactoryTestPack;
using ScoutConfig.ConnectClasses;
using ScoutConfig.Helpers;
using ScoutConfig.Properties;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Map;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// Адаптер для работы LUA с окружением
    /// </summary>
    public partial class LuaAdapter
    {
        #region Стенд менеджер V2

        /// <summary>
        /// Sends a StartTestV2 pack carrying testId and an empty parameter list to TerminalId, then
        /// returns whether a PackSent task result arrived within 5000 ms. It returns false at once,
        /// with an error status, when the current device is not a ScoutDevice, and returns false
        /// without a status when the factory does not yield a StartTestPackV2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public bool LuaStartTestV2(byte testId)
        {
            var currentDevice = GetCurrentDevice() as ScoutDevice;
            if (currentDevice != null)
            {
                var packType = Scout.MT600.Packs.Enums.PackType.StartTestV2;
                var pack = PacksFactory.Instance.CreatePack(packType) as StartTestPackV2;
                if (pack == null)
                {
                    return false;
                }

                pack.IsClearPack = false;
                pack.TestId = testId;
                // The test is started with no extra arguments; only TestId varies between calls.
                pack.Parameters = new byte[] { };

                var commandBuffer = new List<byte>();
                commandBuffer.AddRange(BitConverter.GetBytes((ushort)pack.Type));
                commandBuffer.AddRange(pack.GetDataBytes());

                // Cleared before sending so that the wait below starts from an empty state rather
                // than one left by an earlier command.
                d1PgGtpptL.Clear();
                OsQeHdn2uK.SendCommand(
                    TerminalId,
                    (ushort)pack.Type,
                    pack.GetDataBytes().ToArray());
                
                Log("LuaStartTestV2 start end");
                // The result is only whether the PackSent task finished in time, not any outcome
                // of the test itself.
                return this.WaitTaskInResult(ConfigurationTasksType.PackSent, Resources.WarningMessageBox_RebootSending_Send_pack, nameof(LuaStartTestV2), 5000);
            }

            // Reached only when the current device is missing or not a ScoutDevice.
            ErrorStatus(Resources.ScoutManager_Sorry_Wrong_device);
            return false;
        }

        #endregion

        #region Старые методы работы на стенде

        /// <summary>
        ///     Записать настройки портов в терминал.
        /// </summary>
        /// <param name="wire">Трансивер, для которого нужно передать настройки.</param>
        /// <param name="device"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WritePortPreferences(Wire wire, ScoutDevice device)
        {
            // The port table always comes from the passed device, even when it is then sent to
            // other checked devices below.
            var buffer = device.GetWireConfigTable(wire);

            // A false return means only that the factory did not produce a FileTransferPack;
            // nothing has been sent at that point.
            var pack =
                PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.FileTransfer) as FileTransferPack;
            if (pack == null)
            {
                return false;
            }

            pack.IsClearPack = false;
            // IsRequest false makes this a push of the table in Dump rather than a request to read
            // a file.
            pack.FileType = TransferFileType.PortSettings;
            pack.Dump = buffer;
            pack.IsRequest = false;

            // A local connection sends only to the passed device; any other transport sends the
            // same table to every device ticked in DevicesInformation.
            if (this.OsQeHdn2uK is LocalConnect)
            {
                this.OsQeHdn2uK.SendCommand(
                    device.Identificator,
                    (ushort)pack.Type,
                    pack.GetDataBytes().ToArray());
            }
            else
            {
                // If no device is checked, nothing is sent, yet the method still returns true.
                foreach (var device1 in this.DevicesInformation)
                {
                    if (device1.IsChecked)
                    {
                        this.OsQeHdn2uK.SendCommand(
                            device1.Identificator,
                            (ushort)pack.Type,
                            pack.GetDataBytes().ToArray());
                    }
                }
            }

            // True means the sends were issued; no delivery result is awaited here.
            return true;
        }

        /// <summary>
        /// Подготовить к передаче файл для прошивки терминала
        /// </summary>
        /// <param name="fileName">Подготавливаемый к передаче файл</param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaTransferFile(string fileName, byte fileType = (byte)TransferFileType.FirmwareBlock)
        {
            // Reads the whole file named by fileName into memory and passes it to
            // LuaTransferFileData with the same fileType, so the return value is that method's
            // result. A missing file gives an error status and false; any failure while opening or
            // reading goes to HandleException and also gives false.
            DispatchState();
            // Checked first so a missing path gives a readable status instead of an exception from
            // the stream.
            if (!File.Exists(fileName))
            {
                ErrorStatus(Resources.SharedStaticClass_SaveDeviceProfile_NotExistsFile);
                return false;
            }
            try
            {
                Log("Upload file: ");

                FileStream fileStream;

                // The inner catch handles only opening the stream; read failures fall through to
                // the outer catch.
                try
                {
                    fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                }
                catch (Exception e)
                {
                    HandleException(e);
                    return false;
                }

                // The whole file is read into memory in a single call.
                var readBuffer = new byte[fileStream.Length];
                // The using block disposes the stream once the read is done, whether or not it
                // throws.
                using (fileStream)
                    fileStream.Read(readBuffer, 0, (int)fileStream.Length);

                // The return value here comes from the FileTransfer task wait in
                // LuaTransferFileData.
                return LuaTransferFileData(readBuffer, fileType);
            }
            catch (Exception e)
            {
                HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// Подготовить к передаче буфер данных для прошивки терминала
        /// </summary>
        /// <param name="data">Данные для передачи</param>
        /// <param name="fileType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaTransferFileData(byte[] data, byte fileType = (byte)TransferFileType.FirmwareBlock)
        {
            // Prefixes data with the block size, fileType and a zero byte, sends it to TerminalId
            // with TransferFile, and waits up to 5000 ms for the FileTransfer task. The block size
            // defaults to 1024 and is replaced by FwBlockSize when the current device is a
            // ScoutDevice, so it tells the receiver how to split the file. Any exception is passed
            // to HandleException and yields false.
            try
            {
                // Внесение секретного поля с размером блока фрагвентации
                var fwBlockSize = (ushort)1024;

                ScoutDevice device = GetCurrentDevice() as ScoutDevice;
                if (device != null)
                {
                    // FwBlockSize is narrowed to ushort, so only its low 16 bits are kept.
                    fwBlockSize = (ushort)device.FwBlockSize;
                }

                // Buffer layout: block-size bytes from ExtensionsClass.ToByteArray, one fileType
                // byte, one zero byte, then data; the same layout GetBuffer produces.
                var sendBuffer =
                    ExtensionsClass.ToByteArray(fwBlockSize).ToList();
                sendBuffer.Add(fileType);
                sendBuffer.Add(0); // параметр, когда за файлом терминала нужно перезагрузить (не реализовано)
                sendBuffer.AddRange(data);

                // Если это локальное подключение
                if (OsQeHdn2uK is LocalConnect)
                {
                    ((LocalConnect)OsQeHdn2uK).CancelGetTerminalListAfterUpdate();
                }

                // Cleared before TransferFile so WaitTaskInResult does not see results from a
                // previous command.
                d1PgGtpptL.Clear();
                OsQeHdn2uK.TransferFile(new[] { TerminalId }, sendBuffer.ToArray());
                // The returned flag only says whether the FileTransfer task finished within the
                // timeout.
                return WaitTaskInResult(
                    ConfigurationTasksType.FileTransfer,
                    Resources.WarningMessageBox_FirmwareSending_Send_firmware,
                    nameof(LuaTransferFileData),
                    5000);
            }
            catch (Exception e)
            {
                HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// Передать данные на устройство
        /// </summary>
        /// <param name="data">Данные для передачи</param>
        /// <param name="fileType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransferFileData(byte[] data, byte fileType = (byte)TransferFileType.FirmwareBlock)
        {
            // Same transfer as LuaTransferFileData, but the buffer comes from GetBuffer and the
            // method does not wait for a task result, so the caller gets no success indication;
            // exceptions are only passed to HandleException.
            try
            {
                // GetBuffer looks up the current device again, so the block size follows whatever
                // device is current at this moment.
                var sendBuffer = GetBuffer(data, fileType);

                // Если это локальное подключение
                if (OsQeHdn2uK is LocalConnect)
                {
                    ((LocalConnect)OsQeHdn2uK).CancelGetTerminalListAfterUpdate();
                }

                d1PgGtpptL.Clear();
                // Returns as soon as the transfer is handed to OsQeHdn2uK.
                this.OsQeHdn2uK.TransferFile(new[] { this.TerminalId }, sendBuffer);
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        /// <summary>
        /// Builds the transfer header and payload: the block size as bytes, fileType, a zero byte,
        /// then data. The block size is 1024 unless the current device is a ScoutDevice, in which
        /// case its FwBlockSize is used. For a ScoutDevice with FwBlockSize 512 and a 100-byte file
        /// the result is the bytes of 512, then fileType, then 0, then the 100 data bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetBuffer(byte[] data, byte fileType = (byte)TransferFileType.FirmwareBlock)
        {
            // Внесение секретного поля с размером блока фрагвентации
            var fwBlockSize = (ushort)1024;

            ScoutDevice device = GetCurrentDevice() as ScoutDevice;
            if (device != null)
            {
                fwBlockSize = (ushort)device.FwBlockSize;
            }

            var sendBuffer =
                ExtensionsClass.ToByteArray(fwBlockSize).ToList();
            sendBuffer.Add(fileType);
            sendBuffer.Add(0); // параметр, когда за файлом терминала нужно перезагрузить (не реализовано)
            sendBuffer.AddRange(data);
            return sendBuffer.ToArray();
        }

        /// <summary>
        /// Sends fileData to TerminalId, then queues a callback on the transfer task that, if
        /// ConfigurationClientService does not report all devices finished, temporarily swaps in
        /// its own UploadWhiteListManager check and starts the upload view for this terminal on the
        /// UI thread. The method returns as soon as the transfer is queued; it does not wait for
        /// the white-list upload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendWhiteListToCurrentDevice(byte[] fileData, byte fileType = (byte)TransferFileType.FirmwareBlock)
        {
            try
            {
                // Copied so the callback later works on the terminal current at send time, even if
                // TerminalId changes meanwhile.
                var currentTerminalId = this.TerminalId;
                var sendBuffer = GetBuffer(fileData, fileType);
                Dictionary<UniqueTerminalId, ConfigurationTasksSignature> dictionaryId;
                // The out dictionary maps each terminal that received a transfer task to that
                // task's signature; no entry means nothing to wait for.
                this.OsQeHdn2uK.TransferFile(new[] { currentTerminalId }, sendBuffer, out dictionaryId);
                // Ожидаем завершения работ с текущим терминалом
                if (dictionaryId == null || dictionaryId.Count == 0)
                {
                    return;
                }

                ConfigurationTasksSignature tasksSignature;
                if (!dictionaryId.TryGetValue(currentTerminalId, out tasksSignature))
                {
                    return;
                }

                // Runs after the transfer task for this terminal finishes, not now.
                ConfigurationClientService.Instance.EnqueueOnTaskFinished(tasksSignature, () =>
                {
                    // The rest runs only while CheckAllDevicesFinished reports false.
                    var canSendWhiteList = !ConfigurationClientService.Instance.CheckAllDevicesFinished();

                    if (!canSendWhiteList)
                    {
                        return;
                    }

                    // Evaluated once when the callback runs; the Func below returns this stored
                    // value rather than rechecking.
                    var whetherWaitingDeviceType = WhiteListHelper.WhetherWaitingDeviceType();

                    // Besides returning the stored value, it cancels waiting for a PackSent
                    // response on the first terminal matching the white-list pack type, using a 24
                    // s timeout for devices with a custom command and 2 s otherwise; with no
                    // matching terminal nothing is cancelled.
                    Func<bool> actionCurrentDevice = () =>
                    {
                        var infos = LocalConnect.Instance.DevicesInformation.ActualList();
                        var targetTerminalIds = infos.GetUniqueTerminalIdsByWhiteListTypes(WhiteListHelper.GetWhiteListPackType());
                        if (targetTerminalIds.Length > 0)
                        {
                            var timeout = this.IsDeviceWithCustomCommand(infos) ? TimeSpan.FromSeconds(24) : TimeSpan.FromSeconds(2);
                            ConfigurationClientService.Instance.CancelWaitingResponse(ConfigurationTasksType.PackSent, targetTerminalIds[0], timeout);
                        }

                        return whetherWaitingDeviceType;
                    };

                    // UploadWhiteListManager and the view command are touched on the UI
                    // dispatcher; Invoke blocks the callback until this finishes.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The previous UpgradeStartedFunc is kept so the manager's own check is
                        // restored right after this one-off evaluation.
                        var uploadStartedFunc = UploadWhiteListManager.Instance.UpgradeStartedFunc;
                        UploadWhiteListManager.Instance.UpgradeStartedFunc = actionCurrentDevice;
                        // When an upgrade is already marked started, the Func is installed and
                        // removed again without being called, so no cancellation happens.
                        if (!UploadWhiteListManager.Instance.IsUpgradeStarted)
                        {
                            UploadWhiteListManager.Instance.IsUpgradeStarted = actionCurrentDevice();
                        }

                        UploadWhiteListManager.Instance.UpgradeStartedFunc = uploadStartedFunc;
                        // With no views there is nothing to start, so the callback ends here.
                        if (UploadWhiteListManager.Instance.WhiteListViews.Count <= 0)
                        {
                            return;
                        }

                        // Views are matched by comparing JSON strings of terminal ids; if none
                        // matches, no upload is started.
                        var whiteListView =
                            UploadWhiteListManager.Instance.WhiteListViews.FirstOrDefault(
                                t => t.DeviceInformation.TerminalIdJsonString == currentTerminalId.ToJsonString());

                        if (whiteListView != null)
                        {
                            whiteListView.UploadWhiteListCommand.Execute(null);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Multi-terminal form of SendWhiteListToCurrentDevice: one TransferFile call for all
        /// terminalIds, then one finish callback per terminal that has a task signature. Each
        /// callback, when ConfigurationClientService does not report all devices finished, runs the
        /// cancellation check directly and, if it returns true and the terminal's view exists and
        /// is not upgrading, runs that view's upload command on the UI thread. Unlike the
        /// single-terminal form, UploadWhiteListManager.UpgradeStartedFunc and IsUpgradeStarted are
        /// not touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendWhiteListToDevice(
            UniqueTerminalId[] terminalIds,
            byte[] fileData,
            byte fileType = (byte)TransferFileType.FirmwareBlock)
        {
            try
            {
                // All terminals get the same buffer, whose block size comes from the current
                // device, not from each target.
                var sendBuffer = GetBuffer(fileData, fileType);
                Dictionary<UniqueTerminalId, ConfigurationTasksSignature> dictionaryId;
                // A null or empty dictionary means no tasks were created, so no callbacks are
                // queued.
                this.OsQeHdn2uK.TransferFile(terminalIds, sendBuffer, out dictionaryId);
                if (dictionaryId == null || dictionaryId.Count == 0)
                {
                    return;
                }

                foreach (var uniqueTerminalId in terminalIds)
                {
                    ConfigurationTasksSignature tasksSignature;
                    if (!dictionaryId.TryGetValue(uniqueTerminalId, out tasksSignature))
                    {
                        // A terminal without a task signature is skipped; the terminals after it
                        // still get their callbacks.
                        continue;
                    }

                    // Each lambda captures its own uniqueTerminalId from the foreach, so every
                    // callback looks up the view for its own terminal.
                    ConfigurationClientService.Instance.EnqueueOnTaskFinished(tasksSignature, () =>
                    {
                        var canSendWhiteList = !ConfigurationClientService.Instance.CheckAllDevicesFinished();

                        if (!canSendWhiteList)
                        {
                            return;
                        }

                        // Read once per callback; the Func returns this stored value after doing
                        // its cancellation.
                        var whetherWaitingDeviceType = WhiteListHelper.WhetherWaitingDeviceType();

                        // Cancels waiting for a PackSent response on the first terminal with the
                        // white-list pack type, 24 s for devices with a custom command and 2 s
                        // otherwise, then returns the stored value.
                        Func<bool> action = () =>
                        {
                            var infos = LocalConnect.Instance.DevicesInformation.ActualList();
                            var targetTerminalIds = infos.GetUniqueTerminalIdsByWhiteListTypes(WhiteListHelper.GetWhiteListPackType());
                            if (targetTerminalIds.Length > 0)
                            {
                                var timeout = this.IsDeviceWithCustomCommand(infos) ? TimeSpan.FromSeconds(24) : TimeSpan.FromSeconds(2);
                                ConfigurationClientService.Instance.CancelWaitingResponse(ConfigurationTasksType.PackSent, targetTerminalIds[0], timeout);
                            }

                            return whetherWaitingDeviceType;
                        };

                        // The Func is always called here, so the cancellation happens for each
                        // callback that passes the check above, even if no view exists afterwards.
                        if ((action == null || action()) && UploadWhiteListManager.Instance.WhiteListViews.Count > 0)
                        {
                            var whiteListView =
                                UploadWhiteListManager.Instance.WhiteListViews.FirstOrDefault(
                                    t => t.DeviceInformation.TerminalIdJsonString == uniqueTerminalId.ToJsonString());

                            // IsNotUpgrading keeps a view that is already uploading from being
                            // started a second time.
                            if (whiteListView != null && whiteListView.IsNotUpgrading)
                            {
                                // Only the command runs on the UI thread; the checks above run on
                                // whatever thread invokes the callback.
                                Application.Current.Dispatcher.Invoke(
                                    () => whiteListView.UploadWhiteListCommand.Execute(null));
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Открыть диалоговое окно выбора файла на диске
        /// </summary>
        /// <param name="title"></param>
        /// <param name="filter"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LuaOpenFileDialog(string title, string filter = "")
        {
            // Shows a file chooser with the given title and filter and returns the chosen path.
            // resultValue is read after RunInApplication returns, so the path is returned only if
            // the delegate has run by then; otherwise the empty default comes back, which is also
            // the result when ChooseFileName leaves it empty.
            DispatchState();
            string resultValue = "";
            this.RunInApplication(() => ChooseFileName(title, filter, out resultValue));
            return resultValue;
        }

        /// <summary>
        /// Запросить чтение документа из терминала
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="parameters">Необязательные параметры</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LuaTable LuaGetFile(byte fileType, LuaTable parameters)
        {
            // Reads a file of type fileType from the terminal and returns it to Lua as a table
            // with IsSuccessfully and FileDataBuffer. The table is created under the global Lua
            // name ResulTable, so each call replaces the table a previous call returned under that
            // name.
            DispatchState();
            DownloadFileResult download = GetFileFromTerminalFlow(fileType, parameters);

            this.Lua.NewTable("ResulTable");
            LuaTable result = this.Lua.GetTable("ResulTable");
            result["IsSuccessfully"] = download.IsOk;
            // FileDataBuffer is filled even when IsSuccessfully is false, holding whatever data
            // the download collected.
            result["FileDataBuffer"] = download.GetFileData();
            return result;
        }

        /// <summary>
        /// Reads a file of the given type from TerminalId and returns its data and a success flag;
        /// every path, including exceptions, returns a result object. Non-local transports send a
        /// single request and, after waiting up to 20 minutes for the FileTransfer task, take the
        /// file from a device's FilesInMemory. LocalConnect instead requests one block per
        /// iteration, appending each reply at its offset until an empty block arrives or a step
        /// fails. Any exception, including a bad parameter in GetDataBlock, goes to HandleException
        /// and gives IsOk false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DownloadFileResult GetFileFromTerminalFlow(byte fileType, LuaTable parameters)
        {
            var result = new DownloadFileResult();
            try
            {
                Log("> TransferFile");
                // Cleared once here, and again before each block request on the local path.
                d1PgGtpptL.Clear();

                // Offset of the next block to request; it grows by each received block's length on
                // the local path.
                uint offset = 0;
                DeviceMemoryFile deviceFile = new DeviceMemoryFile();
                deviceFile.FileType = (TransferFileType)fileType;

                // Если это локальное подключение
                if (OsQeHdn2uK is LocalConnect)
                {
                    ((LocalConnect)OsQeHdn2uK).CancelGetTerminalListAfterUpdate();
                }

                // Фрагментировать фирмварь до 1024 байта
                ushort blockSize = 1024;
                var currenDevice = GetCurrentDevice();
                if (currenDevice != null)
                {
                    var device = currenDevice as ScoutDevice;
                    if (device != null)
                    {
                        blockSize = (ushort)device.FwBlockSize;
                    }
                }

                // For these LPM file types a fixed block size replaces both the default and the
                // device value.
                switch ((TransferFileType)fileType)
                {
                    case TransferFileType.LPMIdentify:
                    case TransferFileType.LPMLoadRequest:
                    case TransferFileType.LPMDataAddress:
                    case TransferFileType.LPMIdentifyPoll:
                    case TransferFileType.LPMReadFlash:
                    case TransferFileType.LPMReadEeprom:
                        blockSize = 0xFB;
                        break;
                }

                // The request payload depends on the file type and the Lua parameters; parsing
                // errors there throw and end in the outer catch.
                byte[] file = GetDataBlock((TransferFileType)fileType, parameters);

                // Remote path: one request carries the whole payload, and the file is later taken
                // from the device objects rather than from replies collected here.
                if (!(OsQeHdn2uK is LocalConnect))
                {
                    var parentDevice = DevicesInformation.FindParentDeviceBySerialId(TerminalId.SerialId);
                    // Same header layout as GetBuffer, but built with blockSize chosen above and a
                    // 1 instead of 0 in the fourth byte.
                    var sendBuffer = ExtensionsClass.ToByteArray(blockSize).ToList();
                    sendBuffer.Add(fileType);
                    sendBuffer.Add(1); // конец передачи
                    sendBuffer.AddRange(file);

                    // Two candidate devices whose FilesInMemory are searched after the transfer,
                    // first deviceFindById and then deviceFindBySerialId.
                    ScoutDevice deviceFindById = null;
                    ScoutDevice deviceFindBySerialId = null;

                    // ScoutAppServerConnect takes address pairs, so the two ids in each pair are
                    // resolved from the parent device first.
                    if (OsQeHdn2uK is ScoutAppServerConnect)
                    {
                        var deviceId = TerminalId;
                        var finedTerminalId = TerminalId;

                        // With no parent found both ids stay TerminalId and neither candidate
                        // device is set, so the result after the wait is IsOk false.
                        if (parentDevice != null)
                        {
                            // For a parent with NetNumber 8 the request goes through the parent,
                            // the first Scout child becomes the main candidate and target, and the
                            // first ScoutMini child is kept as the fallback.
                            if (parentDevice.NetNumber == 8)
                            {
                                deviceId = parentDevice.Identificator;
                                var deviceSelect = parentDevice.Nodes.
                                    FirstOrDefault(d => d.Identificator.DeviceType == DeviceType.Scout);
                                if (deviceSelect != null)
                                {
                                    deviceFindById = deviceSelect;
                                    finedTerminalId = deviceSelect.Identificator;
                                }

                                var deviceSelect1 = parentDevice.Nodes.FirstOrDefault(
                                    d => d.Identificator.DeviceType == DeviceType.ScoutMini);
                                deviceFindBySerialId = deviceSelect1;
                            }
                            else
                            {
                                // Otherwise the parent itself is both candidate and target;
                                // deviceId is replaced by the device FindParentDeviceById returns
                                // for the parent's id, when one is found.
                                deviceFindById = parentDevice as ScoutDevice;

                                finedTerminalId = parentDevice.Identificator;
                                var deviceFindByIdFull = DevicesInformation.FindParentDeviceById(finedTerminalId);

                                if (deviceFindByIdFull != null)
                                {
                                    deviceId = deviceFindByIdFull.Identificator;
                                }

                                deviceFindBySerialId = parentDevice as ScoutDevice;
                            }
                        }

                        // The target id takes the protocol id of the id it is paired with in the
                        // transfer tuple.
                        finedTerminalId.ProtocolId = deviceId.ProtocolId;
                        // When TerminalId itself has NetNumber 8, deviceId is used for both parts
                        // of the tuple and finedTerminalId is ignored.
                        if (TerminalId.NetNumber == 8)
                        {
                            ((ScoutAppServerConnect)OsQeHdn2uK).TransferFile(
                                new[]
                                    {
                                    Tuple.Create(deviceId, deviceId)
                                    },
                                sendBuffer.ToArray());
                        }
                        else
                        {
                            ((ScoutAppServerConnect)OsQeHdn2uK).TransferFile(
                                new[]
                                    {
                                    Tuple.Create(deviceId, finedTerminalId)
                                    },
                                sendBuffer.ToArray());
                        }
                    }
                    else
                    {
                        // Other non-local transports take only TerminalId; the file is then looked
                        // for in the parent device alone.
                        deviceFindById = parentDevice as ScoutDevice;
                        OsQeHdn2uK.TransferFile(
                            new[]
                                {
                                TerminalId
                                },
                            sendBuffer.ToArray());
                    }

                    // 20 * 60 * 1000 ms gives a 20-minute limit for the whole file.
                    var successfully = this.WaitTaskInResult(
                        ConfigurationTasksType.FileTransfer,
                        Resources.WarningMessageBox_FirmwareSending_Send_firmware,
                        nameof(GetFileFromTerminalFlow),
                        20 * 60 * 1000);

                    // A timeout or a missing parent ends in IsOk false without touching the device
                    // stores.
                    if (successfully && parentDevice != null)
                    {
                        // The first candidate holding this file type wins; the serial-id candidate
                        // is checked only when the first one lacks it.
                        if (deviceFindById != null && deviceFindById.FilesInMemory.ContainsKey((TransferFileType)fileType))
                        {
                            deviceFile = deviceFindById.FilesInMemory[(TransferFileType)fileType];
                            try
                            {
                                // If GetFileData throws, IsOk becomes false and the method falls
                                // through to the final SetFileData.
                                result.SetFileData(deviceFile.GetFileData());
                                return result;
                            }
                            catch (Exception)
                            {
                                result.IsOk = false;
                            }
                        }
                        else if (deviceFindBySerialId != null
                                 && deviceFindBySerialId.FilesInMemory.ContainsKey((TransferFileType)fileType))
                        {
                            deviceFile = deviceFindBySerialId.FilesInMemory[(TransferFileType)fileType];
                            try
                            {
                                result.SetFileData(deviceFile.GetFileData());
                                result.IsOk = true;
                                return result;
                            }
                            catch (Exception)
                            {
                                result.IsOk = false;
                            }
                        }
                        else
                        {
                            result.IsOk = false;
                        }
                    }
                    else
                    {
                        result.IsOk = false;
                    }
                }
                else
                {
                    // The local path needs the device with NetNumber 8; if none is found, the call
                    // below throws, the outer catch gives IsOk false, and the finally still
                    // resubscribes.
                    var deviceMiniInfo = DevicesInformation.FindByNetNumber(8);
                    // Unsubscribing here, and subscribing again after the loop, fences the block
                    // reads. The resubscribe runs in a finally block, so it also happens when an
                    // exception is thrown inside the loop.
                    ConfigTransport.UnsubscribeTerminalToDataEvents(TerminalId);
                    try
                    {

                    // iterCount starts at 0, so the work mode is set before the first request and
                    // then again every 15 requests: it is set to 15 and drops to 14 within the
                    // same pass.
                    var iterCount = 0;
                    while (true)
                    {
                        // Можно передавать конфигурацию
                        if (iterCount == 0)
                        {
                            OsQeHdn2uK.SetWorkMode(deviceMiniInfo.Identificator, 3);

                            // The one-second pause after each SetWorkMode call gives the device
                            // time before the next block request.
                            Thread.Sleep(1000);
                            iterCount = 15;
                        }
                        iterCount--;

                        FileTransferPack downloadPack = null;

                        // A fresh pack is built for every block; a null from the factory ends the
                        // loop with IsOk false.
                        var pack =
                            PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.FileTransfer) as FileTransferPack;
                        if (pack == null)
                        {
                            result.IsOk = false;
                            break;
                        }

                        // Requests up to blockSize bytes starting at offset; Dump carries the
                        // payload from GetDataBlock on every request.
                        pack.IsRequest = true;
                        pack.FileType = (TransferFileType)fileType;
                        pack.Offset = offset;
                        pack.RequestFileSize = blockSize;
                        pack.Dump = file;

                        d1PgGtpptL.Clear();
                        // exyeLZdgUc is reset to null so the poll below only accepts a pack that
                        // arrives after this request.
                        exyeLZdgUc = null;
                        // The command is sent with the raw code 0xFFE6 rather than pack.Type.
                        var send = OsQeHdn2uK.SendCommand(
                            TerminalId,
                            (ushort)0xFFE6,
                            pack.GetDataBytes().ToArray());

                        if (!send)
                        {
                            result.IsOk = false;
                            break;
                        }

                        if (!(OsQeHdn2uK is LocalConnect))
                        {
                            result.IsOk = true;
                            return result;
                        }

                        // Waits up to 30 s for the PackSent task before looking for the reply.
                        if (!WaitTaskInResult(
                            ConfigurationTasksType.PackSent,
                            Resources.WarningMessageBox_RebootSending_Read_pack,
                            nameof(GetFileFromTerminalFlow),
                            30000))
                        {
                            result.IsOk = false;
                            break;
                        }

                        // Polls up to 3 times at 100 ms, giving the reply about 300 ms after the
                        // send is confirmed.
                        int i = 3;

                        do
                        {
                            Thread.Sleep(100);
                            i -= 1;
                        } while (exyeLZdgUc == null && i != 0);

                        downloadPack = exyeLZdgUc;

                        // Each non-empty block is stored at the offset the device reports, while
                        // the next request uses the local offset. With blockSize 1024 and replies
                        // of 1024, 1024 and 300 bytes, offset ends at 2348 and the next request
                        // returns an empty dump.
                        if (downloadPack != null && downloadPack.Dump.Length > 0)
                        {
                            deviceFile.AddFileInfo(downloadPack.Offset, downloadPack.Dump);
                            offset += (uint)downloadPack.Dump.Length;
                        }
                        else
                        {
                            // A missing reply is an error; an empty reply marks the end of the
                            // file and gives IsOk true.
                            if (downloadPack == null)
                            {
                                ErrorStatus("TransferFile: не получен накет FileTransferPack ");
                                result.IsOk = false;
                                break;
                            }
                            result.IsOk = true;
                            break;
                        }
                    }

                    }
                    finally
                    {
                        // Runs however the loop ends, including break and exceptions, so the
                        // terminal's data-event subscription is always restored.
                        ConfigTransport.SubscribeTerminalToDataEvents(TerminalId);
                    }
                }

                // Both paths end here unless they returned early; deviceFile holds the collected
                // blocks on the local path and the default or last chosen file otherwise.
                result.SetFileData(deviceFile.GetFileData());
                return result;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                result.IsOk = false;
                return result;
            }
        }

        /// <summary>
        /// Builds the request payload for the file types that need one; every other type, and a
        /// null parameters table, gives an empty array. Exceptions from parsing or length checks
        /// propagate to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetDataBlock(TransferFileType fileType, LuaTable parameters)
        {   
            switch (fileType)
            {
                case TransferFileType.BackUpDateTime:
                    {
                        if (parameters != null)
                        {
                            // backupDateTime is read as text and parsed with DateTime.Parse; a
                            // missing key or unparsable value throws.
                            var value = DateTime.Parse(parameters["backupDateTime"].ToString());
                            // Converts to whole seconds since DataPack.PosixNullDate, truncating
                            // fractions; a time 90.7 seconds after that base becomes 90, then a
                            // uint in bytes.
                            return ByteArrayConverter.ToByteArray((uint)((value.Ticks - DataPack.PosixNullDate) / TimeSpan.TicksPerSecond));
                        }

                        return new byte[] { };
                    }
                case TransferFileType.RequestBlockCommand:
                    {
                        if (parameters != null)
                        {
                            var isTypeDefined = false;
                            // Only the presence of the CustomCommand key decides the branch; its
                            // value is read below.
                            foreach (var obj in (parameters.Keys))
                            {
                                if (obj.ToString() == "CustomCommand")
                                {
                                    isTypeDefined = true;
                                    break;
                                }
                            }

                            if (isTypeDefined)
                            {
                                // Можно задать свою кастомную команду.
                                var customCommand = Scout.Common.Libraries.Converting.HexStrings.HexStringConverter.FromHexString((string)parameters["CustomCommand"]);
                                byte[] buffer;
                                // Up to 16 command bytes are accepted; a longer command throws
                                // before the buffer is built.
                                if (customCommand.Length > 16)
                                    throw new ArgumentOutOfRangeException("Команда должна быть длиной до 16 байт, 17 байт - команда задана неверно");
                                {
                                    // Always 17 bytes: a leading 1 for a custom command, then the
                                    // command, zero-padded. For the hex string 0A0B the buffer is
                                    // 1, 0x0A, 0x0B and fourteen zeros.
                                    buffer = new byte[17];
                                    buffer[0] = (byte)(1);
                                    // Сама команда.
                                    Array.Copy(customCommand, 0, buffer, 1, Math.Min(customCommand.Length, 16));
                                }

                                return buffer;
                            }
                            else
                            {
                                // Предустановленные команды
                                var commandName = byte.Parse(parameters["CommandName"].ToString());
                                return new byte[2] { 0, (byte)commandName };
                            }
                        }

                        return new byte[] { };
                    }
            }

            return new byte[] { };
        }

        /// <summary>
        /// Сохранить данные в файл
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileDefaultNameName"></param>
        /// <param name="showDialog"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSaveDataToFile(byte[] data, string fileDefaultNameName, bool showDialog = true)
        {
            // Writes data to fileDefaultNameName, or to the path chosen in a save dialog when
            // showDialog is true. A cancelled dialog returns without writing. An existing file is
            // deleted first; if that fails, the error is shown in a message box and nothing is
            // written. Other failures go to ErrorStatus, so the caller gets no return value either
            // way.
            DispatchState();
            string fileName = fileDefaultNameName;
            try
            {
                if (showDialog)
                {
                    var dialog = new SaveFileDialog
                    {
                        Title = "",
                        FileName = string.Format(fileDefaultNameName)
                    };
                    var resultDialog = dialog.ShowDialog();
                    if (!resultDialog.GetValueOrDefault() || resultDialog == null)
                    {
                        return;
                    }

                    fileName = dialog.FileName;
                }

                
                // The file is deleted before File.Create so an undeletable file is reported on its
                // own before any write is tried.
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile + e);
                        return;
                    }
                }

                using (FileStream f = File.Create(fileName))
                {
                    using (BinaryWriter w = new BinaryWriter(f))
                    {
                        // The whole array is written as raw bytes with no length prefix.
                        w.Write(data);
                        w.Close();
                    }

                    f.Close();
                }

                // The success message is shown only after the writer and stream are closed.
                MessageBox.Show("Файл успешно сохранен", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception e)
            {
                ErrorStatus("Ошибка при попытке записи в файл" + e);
            }
        }

        /// <summary>
        /// Sends calibration parameter 0 and returns whether the PackSent task finished within 5000
        /// ms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetFuelLevelEmpty()
        {
            return LuaCalibrateParameter(0);
        }

        /// <summary>
        /// Sends calibration parameter 1; same behaviour as LuaSetFuelLevelEmpty apart from the
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetFuelLevelFull()
        {
            return LuaCalibrateParameter(1);
        }

        /// <summary>
        /// Sends a CalibrateParameter pack with parameterType to TerminalId and returns whether a
        /// PackSent task result arrived within 5000 ms. A false return can mean either that the
        /// factory gave no CalibrateParameterPack or that the wait timed out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaCalibrateParameter(byte parameterType)
        {
            DispatchState();

            var pack = PacksFactory.Instance.CreatePack(Scout.MT600.Packs.Enums.PackType.CalibrateParameter) as CalibrateParameterPack;

            if (pack == null)
            {
                return false;
            }

            pack.IsClearPack = false;

            pack.CalibrationParameter = parameterType;

            var commandBuffer = new List<byte>();
            commandBuffer.AddRange(BitConverter.GetBytes((ushort)pack.Type));
            commandBuffer.AddRange(pack.GetDataBytes());

            // Cleared before sending so the wait below sees only this command's result.
            d1PgGtpptL.Clear();
            OsQeHdn2uK.SendCommand(
                TerminalId,
                (ushort)pack.Type,
                pack.GetDataBytes().ToArray());

            return WaitTaskInResult(
                ConfigurationTasksType.PackSent,
                Resources.WarningMessageBox_RebootSending_Send_pack,
                nameof(LuaCalibrateParameter),
                5000);
        }

        /// <summary>
        /// Opens a FileSelect window through RunInApplication and returns without waiting for it to
        /// close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaShowFileWindow()
        {
            RunInApplication(() => new FileSelect().Show());
        }

        /// <summary>
        /// Returns a ConfigurationServicesType value for ConfigTransport, tested in the order
        /// local, server, ScoutApp server and emulator; the first match wins, and any other
        /// transport or null gives None. It looks at ConfigTransport, not at OsQeHdn2uK, which the
        /// transfer methods use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte LuaGetConectionType()
        {
            DispatchState();

            if (ConfigTransport is LocalConnect)
            {
                return (byte)ConfigurationServicesType.LocalService;
            }

            if (ConfigTransport is ServerConnect)
            {
                return (byte)ConfigurationServicesType.ServerService;
            }

            if (ConfigTransport is ScoutAppServerConnect)
            {
                return (byte)ConfigurationServicesType.ScoutAppService;
            }

            if (ConfigTransport is EmulatorConnect)
            {
                return (byte)ConfigurationServicesType.EmulatorService;
            }

            return (byte)ConfigurationServicesType.None;
        }

        #endregion
    }
}
