/*
 * Sends files to terminals and fetches files from them for Lua scripts. Outgoing data is given a
 * header of block size, file-type byte and a zero byte, either inline or through
 * PrepareFileDataToSend, and is then handed to _configTransport.TransferFile. The Lua-facing
 * methods wait on EnterTask for a result; the white-list senders instead queue a terminal reset
 * for each transfer task that finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Microsoft.Win32;
using NLua;

using Scout.Common.Libraries.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;

using ScoutConfig.Common;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport;




namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Reads the whole file into memory and passes it to LuaTransferFileData. A missing file, a
        /// failure to open it and any later exception are all logged and return false.
        /// </summary>
        public bool LuaTransferFile(string fileName, byte fileType = 4)
        {
            DispatchState();

            if (!File.Exists(fileName))
            {
                PrintErrorToLog("Файл не существует!");
                return false;
            }

            try
            {
                PrintInfoToLog("Запись файла в устройство");

                FileStream fileData;
                byte[] data;
                
                try
                {
                    fileData = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                }
                catch (Exception ex)
                {
                    PrintErrorToLog(ex);
                    return false;
                }

                using (fileData)
                {
                    data = new byte[fileData.Length];
                    fileData.Read(data, 0, (int) fileData.Length);
                }



                return LuaTransferFileData(data, fileType);
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }

        public bool LuaTransferFileData(byte[] data, byte fileType = 4)
        {
            try
            {
                // 1024 is the block size used when the current device is not a ScoutDevice.
                // Otherwise the device's FwBlockSize is used, narrowed to ushort.
                ushort blockSize = 1024;

                var curDevice = GetCurrentDevice() as ScoutDevice;
                if (null != curDevice)
                    blockSize = (ushort) curDevice.FwBlockSize;

                var buf = blockSize.ToByteArray().ToList();
                buf.Add(fileType);

                //Добавляем PackCount= 0 для совместимости со старым форматом(0xFF в этом байте может считаться старой версией отправки)
                buf.Add(0);
                
                buf.AddRange(data);

                // On a local connection the terminal-list refresh that would follow an update is
                // cancelled before the transfer starts.
                if (_configTransport is LocalConnect)
                    (_configTransport as LocalConnect).CancelGetTerminalListAfterUpdate();

                _lastTasks.Clear();
                _configTransport.TransferFile(new[] { TerminalId }, buf.ToArray());

                // The result reflects EnterTask for the TransferFile task, after _lastTasks was
                // cleared just before sending.
                return EnterTask(ConfigurationTasksType.TransferFile, "Не удалось записать файл!", "Файл записан!");
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }
        
        /// <summary>
        /// Sends the same framed data as LuaTransferFileData but does not call EnterTask. The
        /// caller gets no result, and exceptions are only logged.
        /// </summary>
        public void TransferFileData(byte[] data, byte fileType = 4)
        {
            try
            {
                var buf = PrepareFileDataToSend(data, fileType);

                if (_configTransport is LocalConnect)
                    (_configTransport as LocalConnect).CancelGetTerminalListAfterUpdate();

                _lastTasks.Clear();
                _configTransport.TransferFile(new[] { TerminalId }, buf);
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
            }
        }

        /// <summary>
        /// Header layout: block size as produced by ToByteArray, then fileType, then a zero byte,
        /// then the payload unchanged.
        /// </summary>
        private byte[] PrepareFileDataToSend(byte[] data, byte fileType = 4)
        {
            ushort blockSize = 1024;

            var curDevice = GetCurrentDevice() as ScoutDevice;
            if (null != curDevice)
                blockSize = (ushort)curDevice.FwBlockSize;

            var buf = blockSize.ToByteArray().ToList();
            buf.Add(fileType);

            //Добавляем PackCount= 0 для совместимости со старым форматом(0xFF в этом байте может считаться старой версией отправки)
            buf.Add(0);

            buf.AddRange(data);

            return buf.ToArray();
        }

        //Перегрузка для отправки одного определенного устройства
        public void SendWhiteListToCurrentDevice(byte[] fileData, byte fileType = 4)
        {
            try
            {
                // TerminalId is copied once, so the queued reset targets the terminal that
                // received the file even if TerminalId changes before the task finishes.
                var terminalId = TerminalId;

                // Добавляем префиксы для белого списка
                var buf = PrepareFileDataToSend(fileData, fileType);

                Dictionary<UniqueTerminalId, ConfigurationTasksSignature> outTasks;
                _configTransport.TransferFile(new[] { terminalId }, buf, out outTasks);

                // No reset is queued when the transport returns no task for this terminal.
                if (outTasks == null || outTasks.Count == 0)
                    return;

                ConfigurationTasksSignature curSignature;
                if (!outTasks.TryGetValue(terminalId, out curSignature))
                    return;

                // The reset is registered to run when ConfigurationClientService reports this task
                // finished, not right after the send.
                ConnectClasses.ConfigurationClientService.Instance.EnqueueOnTaskFinished(curSignature, () =>
                {
                    _configTransport.TerminalReset(terminalId);
                });
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
            }
        }

        //Обычная перезагрузка
        public void SendWhiteListToDevice(UniqueTerminalId[] terminalIds, byte[] fileData, byte fileType = 4)
        {
            try
            {
                // Добавляем префиксы для белого списка
                var buf = PrepareFileDataToSend(fileData, fileType);

                Dictionary<UniqueTerminalId, ConfigurationTasksSignature> outTasks;
                _configTransport.TransferFile(terminalIds, buf, out outTasks);

                if (outTasks == null || outTasks.Count == 0)
                    return;

                // Each terminal that received a task gets its own queued reset; ids without a task
                // signature are skipped. The foreach variable is a new binding per iteration, so
                // each lambda resets its own terminal.
                foreach (var terminalId in terminalIds)
                {
                    ConfigurationTasksSignature curSignature;
                    if (!outTasks.TryGetValue(terminalId, out curSignature))
                        continue;

                    ConnectClasses.ConfigurationClientService.Instance.EnqueueOnTaskFinished(curSignature, () =>
                    {
                        _configTransport.TerminalReset(terminalId);
                    });
                }
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
            }
        }
        //Конец перегрузки


        public string LuaOpenFileDialog(string title, string filter = "")
        {
            DispatchState();

            string resultValue = "";

            // The dialog is built and shown through DispatcherInvoke. resultValue stays an empty
            // string when the user cancels or closes it.
            DispatcherInvoke(() =>
            {
                var dlg = new OpenFileDialog
                {
                    Title = title,
                    Filter = filter,
                    FileName = null
                };

                var dialogResult = dlg.ShowDialog();

                if (dialogResult == null || dialogResult != true)
                    return;

                resultValue = dlg.FileName;
            } );

            return resultValue;
        }

        /// <summary>
        /// Wraps GetFile's response in a Lua table with keys IsOk and TransferFile. The table is
        /// recreated under the global name LuaGetWiresConfig on each call, so an earlier result
        /// held by a script is not reused.
        /// </summary>
        public LuaTable LuaGetFile(byte fileType, LuaTable parameters, int timeout = 900000)
        {
            DispatchState();

            var reponse = GetFile(fileType, parameters, timeout);

            Lua.NewTable("LuaGetWiresConfig");
            var result = Lua.GetTable("LuaGetWiresConfig");

            result["IsOk"] = reponse.IsOk;
            result["TransferFile"] = reponse.FileData;

            return result;
        }

        private void GetImage()
        {
            try
            {
                var fileName = "0__C0_180906_083022.jpg";

                var parameters = new GetFileByNamePack();
                parameters.FileName = fileName;

                _lastTasks.Clear();
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
            }
        }
    }
}
