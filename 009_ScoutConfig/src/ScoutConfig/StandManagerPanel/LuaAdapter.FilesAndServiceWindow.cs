/*
 * Gives scripts public Lua* operations on the connected terminal: reading device files, writing
 * data to disk, calibration, password change, TCP text commands, log clearing and non-modal
 * service windows. Most device operations follow one order: clear _lastTasks, send a pack or
 * request through _configTransport, then block in EnterTask until the task result arrives or the
 * timeout runs out. Replies that come as separate packs are read by polling _allDataPacks in 100
 * ms steps against deadlines from StartTimer. Service windows are built on the UI thread through
 * DispatcherInvoke and kept in _onlineCheckMessageBoxViewModels under their Id string, so later
 * calls can find them again by that id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using NLua;
using Scout.Common;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.ControlsExtensions.Views.Identity;
using ScoutConfig.Main.Properties;
using ScoutConfig.StandManagerPanel.Milage;
using ScoutConfig.StandManagerPanel.ViewModels;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport;
using Color = System.Drawing.Color;
using MessageBox = System.Windows.MessageBox;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    ///     LuaAdapter - методы LUA библиотеки
    /// </summary>
    public partial class LuaAdapter
    {
        #region Methods

        /// <summary>
        /// Reads a file of the given type from the device and returns its bytes with an IsOk flag;
        /// it does not throw, because any exception is logged and turns into IsOk = false.
        /// Non-local transports ask the server once and then wait for the file to appear in a
        /// device's FilesInMemory. LocalConnect reads the file fragment by fragment with
        /// FileTransferPack requests. The default timeout of 300000 ms applies only to the server
        /// transfer task.
        /// </summary>
        private GetFileResponse GetFile(byte fileType, LuaTable parameters, int timeout = 300000)
        {
            GetFileResponse response = new GetFileResponse();
            try
            {
                PrintInfoToLog("Запрос файла");
                _lastTasks.Clear();
                uint readedDataLength = 0;

                // Collects the fragments on the local path; the remote path takes its data from
                // FilesInMemory instead.
                DeviceMemoryFile file = new DeviceMemoryFile {FileType = (TransferFileType) fileType};
                var local = _configTransport as LocalConnect;
                if (local != null)
                {
                    local.CancelGetTerminalListAfterUpdate();
                }

                // Fragment size defaults to 1024 bytes, then is replaced by the current device's
                // FwBlockSize, and for the file types in the switch below it is forced to 251
                // whatever the device reports.
                ushort fileTransferFragmentSize = 1024;

                var parent = GetCurrentDevice();
                var device = parent as ScoutDevice;
                if (device != null)
                {
                    fileTransferFragmentSize = (ushort) device.FwBlockSize;
                }

                switch (fileType)
                {
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case (byte) TransferFileType.UserCertificate:
                        fileTransferFragmentSize = 251;
                        break;
                }

                // Builds the type-specific request body. A parse error in it, such as a missing
                // Slot, is caught by the outer catch.
                var dumpData = GetFileTransferParameters((TransferFileType) fileType, parameters);

                if (!(_configTransport is LocalConnect))
                {
                    // On server transports the parent is found by serial id, replacing the device
                    // from GetCurrentDevice.
                    parent = DevicesInformation.FindParentDeviceBySerialId(TerminalId.SerialId);

                    // Request layout: the fragment size as converted by ToByteArray, then the file
                    // type byte, then a literal 1, then the parameter bytes from
                    // GetFileTransferParameters.
                    var buf = ScoutConfig.Common.ExtensionsClass.ToByteArray(fileTransferFragmentSize).ToList();
                    buf.Add(fileType);
                    buf.Add(1);
                    buf.AddRange(dumpData);

                    ScoutDevice itemDevice = null;
                    ScoutDevice parentDevice = null;

                    if (this._configTransport is ScoutAppServerConnect)
                    {
                        var configurationIdentificator = this.TerminalId;
                        var terminalIdentificator = this.TerminalId;

                        // Picks which identifiers address the request and which devices'
                        // FilesInMemory are watched afterwards. itemDevice is the terminal's own
                        // node and parentDevice is the node with net number 8.
                        if (parent != null)
                        {
                            // Under a net number 8 parent, the configuration id is the parent's.
                            // The terminal id is the child with the terminal's net number, or,
                            // failing that, the first child whose net number is not 8.
                            if (parent.NetNumber == 8)
                            {
                                configurationIdentificator = parent.Identificator;
                                itemDevice = parent.Nodes.FirstOrDefault(x => x.NetNumber == this.TerminalId.NetNumber);

                                if (itemDevice == null)
                                {
                                    ScoutDevice sdev = parent.Nodes.FirstOrDefault(x => x.NetNumber != 8);
                                    if (sdev != null)
                                    {
                                        itemDevice = sdev;
                                        terminalIdentificator = sdev.Identificator;
                                    }
                                }
                                else
                                {
                                    terminalIdentificator = itemDevice.Identificator;
                                }

                                parentDevice = parent.Nodes.FirstOrDefault(x => x.NetNumber == 8);
                            }
                            else
                            {
                                // Otherwise the parent itself is the terminal, and the
                                // configuration id moves to its own parent when
                                // FindParentDeviceByIdAndNetNumber finds one.
                                itemDevice = parent as ScoutDevice;
                                terminalIdentificator = parent.Identificator;
                                var currentParent = this.DevicesInformation.FindParentDeviceByIdAndNetNumber(terminalIdentificator, parent.NetNumber);
                                if (currentParent != null)
                                {
                                    configurationIdentificator = currentParent.Identificator;
                                }

                                parentDevice = parent as ScoutDevice;
                            }
                        }

                        // Both identifiers must carry the same protocol id before they are paired
                        // in the transfer request.
                        terminalIdentificator.ProtocolId = configurationIdentificator.ProtocolId;
                        if (this.TerminalId.NetNumber == 8)
                        {
                            // не указываем идентификатор дочернего устройства, чтобы узнать файл по юсб2 от ядра АМТС
                            ((ScoutAppServerConnect)_configTransport).TransferFile(
                                                                                   new[]
                                                                                   {
                                                                                       new Tuple<UniqueTerminalId, UniqueTerminalId>(
                                                                                                                                     configurationIdentificator,
                                                                                                                                     configurationIdentificator)
                                                                                   },
                                                                                   buf.ToArray());
                        }
                        else
                        {
                            ((ScoutAppServerConnect)_configTransport).TransferFile(
                                                                                   new[]
                                                                                   {
                                                                                       new Tuple<UniqueTerminalId, UniqueTerminalId>(configurationIdentificator,
                                                                                                                                     terminalIdentificator)
                                                                                   },
                                                                                   buf.ToArray());
                        }
                    }
                    else
                    {
                        itemDevice = parent as ScoutDevice;
                        this._configTransport.TransferFile(new[] {this.TerminalId}, buf.ToArray());
                    }

                    // The file counts as received only when the transfer task succeeds and a
                    // parent was resolved. The server response then has to show up in
                    // FilesInMemory.
                    if (EnterTask(ConfigurationTasksType.TransferFile, "Не удалось получить файл", "Файл успешно получен!", timeout) &&
                        parent != null)
                    {
                        // Polls up to 200 times with 100 ms sleeps, so it waits about 20 seconds
                        // for the file to appear on either watched device.
                        var count = 200;
                        do
                        {
                            if ((itemDevice != null && itemDevice.FilesInMemory.ContainsKey((TransferFileType) fileType)) ||
                                (parentDevice != null && parentDevice.FilesInMemory.ContainsKey((TransferFileType) fileType)))
                            {
                                break;
                            }

                            Thread.Sleep(100);
                            count--;
                        } while (count != 0);

                        // The terminal's own node is preferred; the net number 8 node is only the
                        // fallback source.
                        if (itemDevice != null && itemDevice.FilesInMemory.ContainsKey((TransferFileType) fileType))
                        {
                            var f = itemDevice.FilesInMemory[(TransferFileType) fileType];
                            try
                            {
                                response.FileData = f.GetFileData();
                                response.IsOk = true;
                                return response;
                            }
                            catch (Exception ex)
                            {
                                response.IsOk = false;
                            }
                        }
                        else if (parentDevice != null && parentDevice.FilesInMemory.ContainsKey((TransferFileType) fileType))
                        {
                            var f = parentDevice.FilesInMemory[(TransferFileType) fileType];
                            try
                            {
                                response.FileData = f.GetFileData();
                                response.IsOk = true;
                                return response;
                            }
                            catch (Exception ex)
                            {
                                response.IsOk = false;
                            }
                        }
                        else
                        {
                            response.IsOk = false;
                        }
                    }
                    else
                    {
                        response.IsOk = false;
                    }
                }
                else
                {
                    // Work-mode commands on the local path go to the device with net number 8, not
                    // to TerminalId.
                    var terminal = DevicesInformation.FindByNetNumber(8);

                    // The terminal's data events are switched off during the fragment loop. The
                    // finally below turns them back on even after an exception.
                    ConfigTransport.UnsubscribeTerminalToDataEvents(TerminalId);
                    try
                    {

                    int tryCount = 0;
                    bool isAborted = false;
                    FileTransferPack ftp;

                    while (true)
                    {
                        // Work mode Default (normal work) is set on the net number 8 device before
                        // the first request and again after every 15 requests, with a 1 s pause
                        // each time.
                        if (tryCount == 0)
                        {
                            _configTransport.SetWorkMode(terminal.Identificator, (byte) WorkModes.Default);
                            Thread.Sleep(1000);

                            // With tryCount reset to 15 and decremented once per request,
                            // SetWorkMode runs before requests 1, 16, 31 and so on.
                            tryCount = 15;
                        }

                        tryCount--;
                        ftp = null;
                        // A null here means the factory did not produce a FileTransferPack, which
                        // aborts the read with IsOk = false.
                        FileTransferPack request =
                            PacksFactory.Instance.CreatePack((PackType) 0x7FE6) as FileTransferPack;
                        if (request == null)
                        {
                            response.IsOk = false;
                            isAborted = true;
                            break;
                        }

                        request.IsRequest = true;
                        request.FileType = (TransferFileType) fileType;
                        // Each request asks for the next fragment at the running byte count. With
                        // 251-byte fragments the offsets go 0, 251, 502 until an empty dump
                        // arrives.
                        request.Offset = readedDataLength;
                        request.RequestFileSize = fileTransferFragmentSize;
                        request.Dump = dumpData;

                        _lastTasks.Clear();
                        // _lastFileTransferPack is reset so the wait below can only see a reply to
                        // this request.
                        _lastFileTransferPack = null;

                        if (!_configTransport.SendCommand(TerminalId, (ushort) 0xFFE6, request.GetDataBytes().ToArray()))
                        {
                            response.IsOk = false;
                            isAborted = true;
                            break;
                        }

                        if (!(_configTransport is LocalConnect))
                        {
                            response.IsOk = true;
                            return response;
                        }

                        // Waits up to 30 s for the command task. An unsuccessful result aborts the
                        // whole read.
                        if (!EnterTask(ConfigurationTasksType.SendCommand, "Не удалось получить файл!", "Файл получен!", 30000))
                        {
                            response.IsOk = false;
                            isAborted = true;
                            break;
                        }

                        // After the task completes, the reply pack gets three more 100 ms checks,
                        // about 300 ms in all, to arrive.
                        int waitCount = 3;
                        do
                        {
                            Thread.Sleep(100);
                            waitCount--;
                        } while (_lastFileTransferPack == null && waitCount != 0);

                        ftp = _lastFileTransferPack;
                        // A missing reply or an empty dump ends the loop. Only the empty dump
                        // counts as a normal end of file.
                        if (ftp == null || ftp.Dump.Length == 0)
                        {
                            break;
                        }

                        // Fragments are stored at the offset the device reports. The local counter
                        // only advances by the length received.
                        file.AddFileInfo(ftp.Offset, ftp.Dump);
                        readedDataLength += (uint) ftp.Dump.Length;
                    }

                    // When the loop was aborted, IsOk is already false. Otherwise, a null last
                    // reply means the device stopped answering, and a non-null one means the empty
                    // end-of-file fragment arrived.
                    if (!isAborted)
                    {
                        if (ftp == null)
                        {
                            PrintErrorToLog("Ответ на запрос fileTransferPack не пришел");
                            response.IsOk = false;
                        }
                        else
                        {
                            response.IsOk = true;
                        }
                    }

                    }
                    finally
                    {
                        ConfigTransport.SubscribeTerminalToDataEvents(TerminalId);
                    }
                }

                // Reached by the local path and by remote failures. On remote failures no
                // fragments were ever added to file.
                response.FileData = file.GetFileData();
                return response;
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                response.IsOk = false;
                return response;
            }
        }

        /// <summary>
        /// Returns the extra request bytes for file types that take parameters, and an empty array
        /// for every other type or when parameters is null.
        /// </summary>
        private byte[] GetFileTransferParameters(TransferFileType fileType, LuaTable parameters)
        {
            switch (fileType)
            {
                case TransferFileType.FactorySettings:
                    if (parameters != null)
                    {
                        // DayDate is parsed with the current culture. The value sent is whole
                        // seconds since DataPack.PosixNullDate: ticks are divided by 10,000,000,
                        // so a date exactly one day after it gives 86400, written as a uint.
                        var dt = DateTime.Parse(parameters["DayDate"].ToString());
                        return ((uint) ((dt.Ticks - DataPack.PosixNullDate)/10000000)).ToByteArray();
                    }

                    return new byte[0];
                case TransferFileType.UserCertificate:
                    if (parameters != null)
                    {
                        // The key scan only checks whether an Id entry exists. With Id, the
                        // certificate is selected by identifier; otherwise it is selected by Slot.
                        bool isId = false;
                        foreach (var p in parameters.Keys)
                        {
                            if (p.ToString() == "Id")
                            {
                                isId = true;
                                break;
                            }
                        }

                        if (isId == true)
                        {
                            // Id is a hex string, and more than 16 decoded bytes raises an
                            // exception that GetFile catches and logs.
                            var id = HexStringConverter.FromHexString((string) parameters["Id"]);
                            if (id.Length > 16)
                            {
                                throw new ArgumentOutOfRangeException("Длина идентификатора должна быть меньше 16 байт.");
                            }

                            // Id form: marker 0x01 followed by the id left-aligned in 16 bytes.
                            // For Id "0A0B" the result is 01 0A 0B and then 14 zero bytes, 17 in
                            // all.
                            var dumpData = new byte[17];
                            dumpData[0] = 0x01;
                            Array.Copy(id, 0, dumpData, 1, Math.Min(id.Length, 16));
                            return dumpData;
                        }
                        else
                        {
                            // Slot form: marker 0x00 and the slot number as one byte. Slot "3"
                            // gives 00 03, and values outside 0..255 fail in byte.Parse.
                            var slot = byte.Parse(parameters["Slot"].ToString());
                            var dumpData = new byte[2];
                            dumpData[0] = 0x00;
                            dumpData[1] = slot;
                            return dumpData;
                        }
                    }

                    return new byte[0];
                default:
                    return new byte[0];
            }
        }

        /// <summary>
        /// Сохранить строковые данные в файл
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileDefaultNameName"></param>
        public void LuaSaveStringDataToFile(string data, string fileDefaultNameName, bool showDialog = true)
        {
            // The text is encoded with Windows code page 1251 before it is written, so the file
            // holds one byte per character.
            var bytes = Encoding.GetEncoding(1251).GetBytes(data);
            LuaSaveDataToFile(bytes,fileDefaultNameName,showDialog);
        }

        /// <summary>
        /// Сохранить данные в файл
        /// </summary>
        /// <param name="data"></param>
        /// <param name="fileDefaultNameName"></param>
        public void LuaSaveDataToFile(byte[] data, string fileDefaultNameName, bool showDialog = true)
        {
            // Unless showDialog is false, the user picks the path, and cancelling the dialog
            // returns without writing anything. Errors are logged, not thrown to the script.
            DispatchState();
            try
            {
                string fileName = fileDefaultNameName;
                if (showDialog)
                {
                    var saveFileDialog = new SaveFileDialog
                                             {
                                                 Title = "",
                                                 FileName = string.Format(fileDefaultNameName)
                                             };

                    if (saveFileDialog.ShowDialog() != true)
                    {
                        return;
                    }

                    fileName = saveFileDialog.FileName;
                }

                //проверка нет ли файла с таким именем
                if (File.Exists(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile + ex);
                        return;
                    }
                }

                using (FileStream fileStream = File.Create(fileName))
                {
                    using (var writer = new BinaryWriter(fileStream))
                    {
                        // BinaryWriter.Write with a byte array writes the raw bytes only, without
                        // any length prefix.
                        writer.Write(data);
                        writer.Close();
                    }

                    fileStream.Close();
                }

                MessageBox.Show("Файл сохранен", "Сохранение файла", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                PrintErrorToLog("Не удалось сохранить отчет в файл" + ex);
            }
        }

        /// <summary>
        /// Выставление уровня топлива на пустой бак
        /// </summary>
        /// <returns></returns>
        public bool LuaSetFuelLevelEmpty()
        {
            // Calibration parameter 0 is the empty tank point.
            return LuaCalibrateParameter(0);
        }

        /// <summary>
        /// Выставление уровня топлива на полный бак
        /// </summary>
        /// <returns></returns>
        public bool LuaSetFuelLevelFull()
        {
            // Calibration parameter 1 is the full tank point.
            return LuaCalibrateParameter(1);
        }

        /// <summary>
        /// Калибрует указанный параметр
        /// </summary>
        /// <param name="parameterType"></param>
        /// <returns></returns>
        public bool LuaCalibrateParameter(byte parameterType)
        {
            DispatchState();
            var pack = PacksFactory.Instance.CreatePack((PackType) 0x7FE5) as CalibrateParameterPack;
            if (pack == null)
            {
                return false;
            }

            pack.IsClearPack = false;
            pack.CalibrationParameter = parameterType;
            var buf = new List<byte>();
            buf.AddRange(BitConverter.GetBytes((ushort) pack.Type));
            buf.AddRange(pack.GetDataBytes());

            _lastTasks.Clear();
            // The pack's own Type is used as the command code. Success is judged only by
            // EnterTask, not by SendCommand's return value.
            _configTransport.SendCommand(TerminalId, (ushort) pack.Type, pack.GetDataBytes().ToArray());

            return EnterTask(ConfigurationTasksType.SendCommand, "Не удалось откалибровать параметр", "Калибровка параметра");
        }

        /// <summary>
        /// Показывает окно выбора файла для встраивания в LUA
        /// </summary>
        public void LuaShowFileWindow()
        {
            try
            {
                // The dialog is built and shown on the dispatcher thread. ShowDialog is modal, so
                // the call blocks until the window closes.
                DispatcherInvoke(() =>
                                 {
                                     IdentityFileViewModel viewModel = new IdentityFileViewModel(this);
                                     IdentityFileView view = new IdentityFileView() {ViewModel = viewModel};
                                     Window window = new Window() {Content = view, Title = viewModel.Title};
                                     window.ShowDialog();
                                 });
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Получает тип подключения
        /// </summary>
        /// <returns></returns>
        public byte LuaGetConectionType()
        {
            DispatchState();
            if (ConfigTransport is LocalConnect)
            {
                return 0;
            }

            if (ConfigTransport is ServerConnect)
            {
                return 1;
            }

            if (ConfigTransport is ScoutAppServerConnect)
            {
                return 2;
            }

            if (ConfigTransport is EmulatorConnect)
            {
                return 3;
            }

            return 4;
        }

        /// <summary>
        /// Способ работы с пробегом - когда заполнен EID и не заполнен Gid. Спецификация - Milage.csv.
        /// </summary>
        public void LuaCreateMilageInfo()
        {
            // Mileage documents need the ScoutAppServerConnect transport. Other transports only
            // show a message.
            if (!(this._configTransport is ScoutAppServerConnect))
            {
                this.LuaMessagebox("Работа с пробегом возможна только при подключении к Платформе", false, null, " ", "");
                return;
            }
            string milageCSVFile = this.LuaOpenFileDialog("Выберите файл с данными по объектам", "Milage csv, *.csv|*.csv");
            // A cancelled or nonexistent file selection ends the method silently.
            if (!File.Exists(milageCSVFile))
            {
                return;
            }

            MilageInfoHelper milageInfoHelper = new MilageInfoHelper((ScoutAppServerConnect) this._configTransport, this.Print);
            // The helper returns the saved document path, or null or empty on failure. On success
            // the path is passed to Process.Start to open it.
            string mileageDocument = milageInfoHelper.CreateMilageDocument(milageCSVFile);

            if (!string.IsNullOrEmpty(mileageDocument))
            {
                this.PrintSuccessToLog("Файл сохранен: " + mileageDocument);
                Process.Start(mileageDocument);
            }
            else
            {
                this.PrintErrorToLog("Не удалось сохранить файл");
            }
        }

        public void LuaSetDefaultTaskTimeOut(int timeout)
        {
            // Stored as given, with no range check.
            _defaultTaskTimeOut = timeout;
        }

        /// <summary>
        /// Asks for the terminal password in a message box with one OK button, defined in the Lua
        /// table _wbuttons_. It then clears the measure log and the event log, and restarts the
        /// terminal only when both clears succeeded.
        /// </summary>
        public void LuaClearLog()
        {
            const string text = "   Если на МТ установлен пароль - введите его в поле ниже\n   Если пароль отсутствует - оставьте поле пустым";
            const bool mask = true;
            Lua.NewTable("_wbuttons_");
            Lua["_wbuttons_.button"] = "OK";

            var result = LuaMessagebox(text, mask, Lua.GetTable("_wbuttons_"), " ", "");

            Print(Color.Yellow, "Запущена очистка журналов");

            // A missing input is sent as an empty password.
            string pass = (string) result["input"] ?? "";

            var witemType = (byte) MemoryClearPack.MemoryClearType.ClearMeasureLog;
            var evitemType = (byte) MemoryClearPack.MemoryClearType.ClearEventLog;

            var resultTrans = LuaClearMemory(witemType, pass);
            var resultEvents = LuaClearMemory(evitemType, pass);

            // The && order means LuaResetTerminal runs only after both clears succeed. When the
            // reset itself fails, the second branch asks for a manual restart.
            if (resultTrans && resultEvents && LuaResetTerminal())
            {
                Print(Color.Yellow, "Очистка журналов проведена успешно!\nТерминал был автоматически перезапущен.\nНе отключайте питание терминала! Перезапуск может занять до 10 минут!");
            }
            else if (resultTrans && resultEvents)
            {
                Print(Color.Yellow, "Журналы очищены, но что-то пошло не так.\nПерезапустите терминал вручную и дождитесь запуска, это может занять до 10 минут!");
            }
            else
            {
                Print(Color.Red, "Не удалось очистить журналы");
            }
        }

        /// <summary>
        /// Отправка TCP-команды, которая задана на сервере
        /// </summary>
        /// <param name="command">Текст команды</param>
        /// <returns>Таблица из сообщений</returns>
        public LuaTable LuaSendTcpCommand(string command, int timeout = 60)
        {
            var parentDevice = GetCurrentDevice() as ScoutDevice;
            var guid = Guid.NewGuid().ToString();

            if (parentDevice == null)
            {
                PrintErrorToLog("Устройство не найдено");
                return this.StringListToLuaTable(new List<string>());
            }

            var pack = PacksFactory.Instance.CreatePack((PackType) 0x7FC1) as SmsViaTcpPack;
            pack.Guid = guid;
            pack.Message = command;

            var buf = new List<byte>();
            buf.AddRange(BitConverter.GetBytes((ushort) pack.Type));
            buf.AddRange(pack.GetDataBytes());

            _lastTasks.Clear();
            var data = pack.GetDataBytes().ToArray();

            _configTransport.SendCommand(TerminalId, (ushort) pack.Type, data);

            EnterTask(ConfigurationTasksType.SendCommand, "Не удалось отправить команду", "Команда успешно отправлена");

            CancellationTokenSource countingCancellationTokenSource = new CancellationTokenSource();
            // Integer division: a timeout below 3 gives a zero-second first phase that ends almost
            // at once.
            Task timer = this.StartTimer(timeout / 3);
            SmsViaTcpResponsePack smsResponsePack = null;
            SmsViaTcpResponsePack currentSmsResponsePack = null;

            // AwaitPack may return the same non-matching pack again and again, so the loop runs
            // until a Guid match or the deadline.
            while (!timer.IsCompleted)
            {
                currentSmsResponsePack = this.AwaitPack<SmsViaTcpResponsePack>(timer) as SmsViaTcpResponsePack;

                if (currentSmsResponsePack != null && currentSmsResponsePack.Guid == guid)
                {
                    smsResponsePack = currentSmsResponsePack;
                    break;
                }
            }

            if (smsResponsePack == null)
            {
                PrintErrorToLog("Не удалось дождаться ответа от устройства");
                countingCancellationTokenSource.Cancel();
                return this.StringListToLuaTable(new List<string>());
            }

            var count = smsResponsePack.SmsQuantity;
            countingCancellationTokenSource?.Cancel();

            var smsViaTcpPacks = new List<SmsViaTcpPack>(count);
            countingCancellationTokenSource = new CancellationTokenSource();
            Task workTimer = this.StartTimer(timeout);

            // Every poll returns all matching packs received so far, including ones from earlier
            // commands. The Guid filter and the Contains check keep only new packs for this
            // command.
            while (smsViaTcpPacks.Count() < count && !workTimer.IsCompleted)
            {
                IEnumerable<SmsViaTcpPack> packList = this.AwaitPackList<SmsViaTcpPack>();

                foreach (SmsViaTcpPack item in packList)
                {
                    if (item.Guid == guid && !smsViaTcpPacks.Contains(item))
                    {
                        smsViaTcpPacks.Add(item);
                    }

                    if (smsViaTcpPacks.Count() >= count)
                    {
                        break;
                    }
                }
            }

            // Messages are ordered by their Created time, not by arrival order in the list.
            var orderedPackList = smsViaTcpPacks.OrderBy(ipack => ipack.Created).ToList();
            var resultList = new List<string>();

            foreach (var item in orderedPackList)
            {
                resultList.Add(item.Message);
            }

            // A short count is logged but still returned, so the script gets whatever arrived.
            if (resultList.Count != count)
            {
                PrintErrorToLog($"Количество полученных сообщений({resultList.Count}) не совпадает с ожидаемым({count})");
            }

            return StringListToLuaTable(resultList);
        }

        /// <summary>
        /// Смена пароля на терминале.
        /// </summary>
        /// <param name="oldPassword">Старый пароль. Если его нет - указать null.</param>
        /// <param name="newPassword">Новый пароль. Если его нет - указать null.</param>
        /// <returns>Успех отправки</returns>
        public bool LuaChangeTerminalPassword(string oldPassword, string newPassword)
        {
            if ((oldPassword?.Length > 16) || (newPassword?.Length > 16))
            {
                this.PrintErrorToLog("Длина одного из паролей превышает допустимую!");
                return false;
            }

            if (!uint.TryParse(this.TerminalId.SerialId, out uint serialId))
            {
                this.PrintErrorToLog("Не удалось получить SerialID терминала!");
                return false;
            }

            // Both passwords are padded to 16 characters with NUL. For example, "1234" becomes
            // "1234" followed by twelve '\0'.
            string oldPass = (oldPassword ?? string.Empty).PadRight(0x10, '\0');
            string newPass = (newPassword ?? string.Empty).PadRight(0x10, '\0');

            byte[] passwordHash = CryptoHelper.CreateDevicePasswordHash(oldPass, serialId);

            byte[] salt = new byte[0x10];
            byte[] key = oldPass.ToByteArray();
            byte[] vector = newPass.ToByteArray();
            // The padded old password is the key argument and the padded new password the vector
            // argument of the AES call, with a fresh 16-byte array as salt. The result is sent as
            // the password dump next to the hash of the old password.
            byte[] passwordDump = CryptoHelper.EncryptBytesWithAes(salt, key, vector);

            this._lastTasks.Clear();
            this._configTransport.SetPassword(this.TerminalId, passwordHash, passwordDump);
            return this.EnterTask(ConfigurationTasksType.SetPassword, "Не удалось изменить пароль!", "Пароль успешно изменен!");
        }

        /// <summary>
        /// Copies the strings into a Lua table under 1-based integer keys, so ["a","b"] becomes
        /// [1]="a", [2]="b". Each call recreates the global named ResultTable.
        /// </summary>
        private LuaTable StringListToLuaTable(List<string> list)
        {
            string resultTableName = "ResultTable";
            this.Lua.NewTable(resultTableName);
            LuaTable resultTable = this.Lua.GetTable(resultTableName);

            if (list.Count() > 0)
            {
                int index = 0;

                for (int i = 1; index < list.Count(); i++)
                {
                    resultTable[i] = list[index];
                    index++;
                }
            }

            return resultTable;
        }


        /// <summary>
        /// Returns an already started task that finishes after the given number of seconds by
        /// sleeping in 100 ms steps. Callers use its completion as a deadline; it cannot be
        /// cancelled, and 0 seconds completes at once.
        /// </summary>
        private Task StartTimer(int seconds)
        {
            Task timer = new Task(() =>
                                  {
                                      TimeSpan maxTime = new TimeSpan(0, 0, seconds);
                                      Stopwatch stopwatch = Stopwatch.StartNew();

                                      while (stopwatch.Elapsed < maxTime)
                                      {
                                          Thread.Sleep(100);
                                      }
                                  });

            timer.Start();
            return timer;
        }

        /// <summary>
        /// Polls every 100 ms until the timer completes, then returns null. Each pass scans
        /// _allDataPacks from the newest entry down through the indexes above Count/2 and returns
        /// the first TPackType pack with LocalSender below 9. With 10 packs it checks indexes 9
        /// down to 6, and with one pack it checks none.
        /// </summary>
        private BasePack AwaitPack<TPackType>(Task timer)
        {
            while (!timer.IsCompleted)
            {
                // The live list is read without copying, unlike AwaitPackList, which copies it
                // first.
                List<BasePack> localList = this._allDataPacks;
                for (var index = localList.Count() - 1; index > localList.Count() / 2; index--)
                {
                    if (localList[index] is TPackType && localList[index].LocalSender < 9)
                    {
                        return localList[index];
                    }
                }
                System.Threading.Thread.Sleep(100);
            }

            return null;
        }

        /// <summary>
        /// Waits one 100 ms poll step and returns every received pack of the given type with
        /// LocalSender below 9, oldest first, as a new list. The same packs come back on every
        /// call, so the caller has to filter, for example by Guid, and loops on its own timer.
        /// </summary>
        private IEnumerable<TPackType> AwaitPackList<TPackType>() where TPackType : BasePack
        {
            System.Threading.Thread.Sleep(100);

            List<BasePack> localList = new List<BasePack>(this._allDataPacks);
            return localList.OfType<TPackType>().Where(pack => pack.LocalSender < 9).ToList();
        }

        /// <summary>
        /// Runs the action inline when there is no dispatcher or the caller is already on its
        /// thread. Otherwise Dispatcher.Invoke runs it synchronously, so any exception it throws
        /// reaches the caller.
        /// </summary>
        private void DispatcherInvoke(Action action)
        {
            if (Dispatcher == null || Dispatcher.Thread == Thread.CurrentThread)
            {
                action.Invoke();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Opens a non-modal service window and returns its view model Id. The script passes that
        /// id to LuaSetServiceWindowText and LuaCloseServiceWindow. id is filled inside the lambda,
        /// which is safe because DispatcherInvoke does not return before the lambda has run.
        /// </summary>
        public string LuaOpenServiceWindow(string caption, LuaTable items, string stepCaption = "", string textHeader = "" , string text = "", object timeout = null, object imageNumber = null, string comment = "")
        {
            DispatchState();

            string id = "";
            DispatcherInvoke((Action)(() =>
            {
                // Titles are stored in reverse order of the index read. With three values,
                // the first item goes to the last slot and the third to the first.
                string[] buttonTitles = new string[items.Values.Count];
                // Accepts both 0-based and 1-based Lua arrays. A script table {"Yes","No"} has
                // keys 1 and 2, so firstKey becomes 1.
                int firstKey = items[0] != null ? 0 : 1;
                for (int i = 0; i < items.Values.Count; ++i)
                {
                    buttonTitles[items.Values.Count - 1 - i] = items[i + firstKey].ToString();
                }

                var viewModel = new LuaOnlineCheckMessageBoxViewModel()
                {
                    ImageId = imageNumber != null ? imageNumber.ToString() : string.Empty
                };

                id = viewModel.Id;

                viewModel.Caption = caption;
                viewModel.StepCaption = stepCaption;
                viewModel.TextHeader = textHeader;
                viewModel.Text = text;
                viewModel.Comment = comment;

                // The timer starts only when timeout parses as an integer. A failed parse leaves
                // no timeout at all, not the value 20.
                int sanityTimeout = 20;
                if (timeout != null && int.TryParse(timeout.ToString(), out sanityTimeout))
                {
                    viewModel.Timeout = sanityTimeout;
                    viewModel.StartTimer();
                }

                // When the window closes by itself, ViewModel_CloseWindow drops its entry from the
                // registry.
                viewModel.CloseWindow += ViewModel_CloseWindow;

                _onlineCheckMessageBoxViewModels.GetOrAdd(viewModel.Id, viewModel);

                LuaOnlineChechMessageBoxView view = new LuaOnlineChechMessageBoxView
                {
                    Height = 150
                };

                // Titles are assigned only to buttons btnMessage1, btnMessage2 and so on that
                // exist in the view. Extra titles beyond those buttons stay hidden.
                for (int i = 0; i < buttonTitles.Length; i++)
                {
                    if (view.FindName($"btnMessage{i + 1}") is Button button)
                    {
                        button.Visibility = Visibility.Visible;
                        viewModel.ButtonTitle[i] = buttonTitles[i];
                    }
                }

                viewModel.CountButtons = (byte)buttonTitles.Length;
                // Set after the titles, so the buttons' bindings read them.
                view.ViewModel = viewModel;

                // The window is centered over OwnerWindow using the fixed Height of 150. Without
                // an owner, no position is set.
                view.WindowStartupLocation = WindowStartupLocation.Manual;
                if (OwnerWindow != null)
                {
                    view.Top = OwnerWindow.Top + ((OwnerWindow.Height > view.Height) ? (OwnerWindow.Height - view.Height) / 2.0 : 0.0);
                    view.Left = OwnerWindow.Left + ((OwnerWindow.Width > view.Width) ? (OwnerWindow.Width - view.Width) / 2.0 : 0.0);
                }

                // Show, not ShowDialog, so the script keeps running while the window stays open.
                view.Show();
            }));

            return id;
        }

        /// <summary>
        /// Removes a closed window's view model from the registry on the UI thread. An id that is
        /// no longer registered is ignored.
        /// </summary>
        private void ViewModel_CloseWindow(string id)
        {
            this.DispatcherInvoke(() =>
            {
                if (_onlineCheckMessageBoxViewModels.TryGetValue(id, out LuaOnlineCheckMessageBoxViewModel viewModel))
                {
                    _onlineCheckMessageBoxViewModels.TryRemove(id, out viewModel);
                }
            });
        }

        /// <summary>
        /// The text must parse as a Guid, or an ArgumentException reaches the script. The lookup
        /// uses the string exactly as given, so it must match the returned Id text, and an unknown
        /// id does nothing.
        /// </summary>
        public void LuaCloseServiceWindow(string guid)
        {
            DispatcherInvoke((Action)(() =>
            {
                if (!Guid.TryParse(guid, out Guid windowId))
                {
                    throw new ArgumentException("Не валидный guid");
                }

                LuaOnlineCheckMessageBoxViewModel viewModel;
                if (_onlineCheckMessageBoxViewModels.TryGetValue(guid, out viewModel))
                {
                    viewModel.Close();
                    _onlineCheckMessageBoxViewModels.TryRemove(guid, out viewModel);
                }
            }));

        }
        /// <summary>
        /// Updates a registered service window in place. Null or empty caption or text leaves that
        /// field unchanged, and the same Guid check and exact-string lookup apply as when closing.
        /// </summary>
        public void LuaSetServiceWindowText(string guid, string caption, string text)
        {
            DispatcherInvoke(new Action(() => { 
                if (!Guid.TryParse(guid, out Guid windowId))
                {
                    throw new ArgumentException("Не валидный guid");
                }

                LuaOnlineCheckMessageBoxViewModel viewModel;
                if (_onlineCheckMessageBoxViewModels.TryGetValue(guid, out viewModel))
                {
                    if (!string.IsNullOrEmpty(caption))
                    {
                        viewModel.Caption = caption;
                    }

                    if (!string.IsNullOrEmpty(text))
                    {
                        viewModel.Text = text;
                    }
                }
            }));
        }

        #endregion Methods
    }
}
