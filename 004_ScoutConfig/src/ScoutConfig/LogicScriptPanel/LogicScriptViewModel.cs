/*
 * Backs a panel for editing a device logic script as text. Validate parses the text with the ANTLR
 * terminal_grammar lexer and parser, then sets HasErrors and ErrorText; these, together with
 * IsTerminalConnected, decide whether the write command is enabled. Scripts move between the
 * editor and .script files as plain text. They move between the editor and the device through the
 * shared LuaAdapter singleton on background threads, wrapped in a five-byte header that holds a
 * length and a CRC-16. Results reach the user through Dispatcher.Invoke and message boxes.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Antlr4.Runtime;
using NLua;
using Microsoft.Win32;
using Scout.Common;
using Scout.Common.Converting.Bytes;
using Scout.MT600;
using Scout.MT600.Crc;
using Scout.MT600.Packs.Enums;

#endregion

namespace ScoutConfig.LogicScriptPanel {
    public class LogicScriptViewModel : MVVM.ViewModelBase {
        #region Fields

        /// <summary>
        /// Shared adapter taken from LuaAdapter.Instance in the constructor; every device read,
        /// write and work-mode change goes through it.
        /// </summary>
        public StandManagerPanel.LuaAdapter _luaAdapter;
        /// <summary>
        /// Byte placed after the length and CRC in the encoded message; the CRC covers it along
        /// with the script bytes.
        /// </summary>
        private readonly byte _startByte = 1;
        private string _scriptText;
        private string _errorText;
        private bool _hasErrors;
        private bool _isTerminalConnected;

        #endregion

        #region Properties

        public string ScriptText {
            get { return _scriptText; }
            set {
                _scriptText = value;
                OnPropertyChanged("ScriptText");
            }
        }

        public string ErrorText {
            get { return _errorText; }
            set {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        public bool HasErrors {
            get { return _hasErrors; }
            set {
                _hasErrors = value;
                OnPropertyChanged("HasErrors");
            }
        }

        public bool IsTerminalConnected {
            get { return _isTerminalConnected; }
            set {
                _isTerminalConnected = value;

                // Only the two device commands depend on connection state, so they are told to
                // query CanReadCommand and CanWriteCommand again.
                ReadFromDeviceCommand.RaiseCanExecuteChanged();
                WriteToDeviceCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Commands

        public MVVM.DelegateCommand ReadFromDeviceCommand { get; set; }
        public MVVM.DelegateCommand WriteToDeviceCommand { get; set; }
        public MVVM.DelegateCommand SaveToFileCommand { get; set; }
        public MVVM.DelegateCommand RestoreFromFileCommand { get; set; }
        public MVVM.DelegateCommand ValidateCommand { get; set; }

        #endregion

        /// <summary>
        /// Each command is bound to its action and a CanExecute predicate; only the read and write
        /// commands have real conditions.
        /// </summary>
        public LogicScriptViewModel() {
            _luaAdapter = StandManagerPanel.LuaAdapter.Instance;
            ReadFromDeviceCommand = new MVVM.DelegateCommand(ReadFromDevice, CanReadCommand);
            WriteToDeviceCommand = new MVVM.DelegateCommand(WriteToDevice, CanWriteCommand);
            SaveToFileCommand = new MVVM.DelegateCommand(SaveToFile, CanSaveToFile);
            RestoreFromFileCommand = new MVVM.DelegateCommand(RestoreFromFile, CanRestoreFromFileCommand);
            ValidateCommand = new MVVM.DelegateCommand(Validate, CanValidateCommand);
        }


        /// <summary>
        /// Runs three checks in order and appends every message to one StringBuilder: grammar
        /// errors from the lexer and parser, the UTF-8 size, and a per-condition complexity limit.
        /// A later check can set HasErrors, but none clears it once it has been set in the same
        /// run.
        /// </summary>
        private void Validate() {
            // A null or empty script counts as valid and refreshes the write command without
            // parsing.
            if (string.IsNullOrEmpty(ScriptText)) {
                HasErrors = false;
                ErrorText = string.Empty;
                WriteToDeviceCommand.RaiseCanExecuteChanged();
                return;
            }

            var sb = new StringBuilder();
            var inputStream = new AntlrInputStream(ScriptText);
            var errListener = new Antlr.CustomErrorListener();
            errListener.ErrorEventHandler += (sender, args) => {
                if (args == null || args.Message == null) return;
                sb.AppendLine(args.Message);
            };
            var myLexer = new terminal_grammarLexer(inputStream);
            // The default listeners are removed so that lexer and parser errors are collected into
            // sb only, through the custom listener.
            myLexer.RemoveErrorListeners();
            myLexer.AddErrorListener(errListener);
            var commonTokenStream = new CommonTokenStream(myLexer);
            var parser = new terminal_grammarParser(commonTokenStream);
            parser.RemoveErrorListeners();
            parser.AddErrorListener(errListener);
            // Parsing from the prog rule also drives the lexer, so errors from both accumulate
            // through the handler while the tree is built.
            var prog = parser.prog();
            if (sb.Length > 0) {
                HasErrors = true;
                ErrorText = sb.ToString();
            }
            else {
                HasErrors = false;
                ErrorText = string.Empty;
            }

            // Size is measured in UTF-8 bytes because EncodeData sends UTF-8; at exactly 4091
            // bytes the encoded buffer becomes 4091 + 5 = 4096 bytes.
            var taskByteCount = Encoding.UTF8.GetByteCount(ScriptText);
            if (taskByteCount > 4091) {
                HasErrors = true;
                sb.Append("Task size exceeded " + 4091 + " bytes");
                ErrorText = sb.ToString();
            }

            // Every ConditionContext in the tree is gathered. For each one, its terminal-token
            // count minus the number of conditions plus one must not exceed 32. With 3 conditions,
            // a condition holding 34 tokens gives 34 - 3 + 1 = 32 and passes, while 35 tokens
            // gives 33 and fails.
            var conditionRules = FlattenTree(prog).Where(b => b is terminal_grammarParser.ConditionContext).ToArray();
            if (conditionRules.Any(rule => ChildNodeCount(rule) - conditionRules.Length + 1 > 32)) {
                HasErrors = true;
                sb.Append("Exceeded cyclomatic complexity" + ". The limit is " + 32);
                ErrorText = sb.ToString();
            }

            // CanWriteCommand reads HasErrors, so the write command is re-evaluated after every
            // validation.
            WriteToDeviceCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Counts the terminal tokens in the whole subtree. A terminal child becomes null after the
        /// cast, contributes 0 in the recursion, and is counted at this level instead. A null root
        /// gives 0.
        /// </summary>
        public int ChildNodeCount(ParserRuleContext root) {
            var count = 0;
            if (root != null && root.children != null) {
                foreach (var child in root.children)
                    count += ChildNodeCount(child as ParserRuleContext);
                count += root.children.Count(b => b is Antlr4.Runtime.Tree.TerminalNodeImpl);
            }
            return count;
        }

        /// <summary>
        /// Returns the root and all its rule-context descendants in pre-order, each parent before
        /// its children. Terminal nodes become null after the cast and yield empty sequences, so
        /// only rule contexts appear.
        /// </summary>
        public IEnumerable<ParserRuleContext> FlattenTree(ParserRuleContext root) {
            if (root == null) {
                return Enumerable.Empty<ParserRuleContext>();
            }

            var list = new List<ParserRuleContext> {
                root
            };

            if (root.children == null || root.children.Count == 0) {
                return list;
            }

            list.AddRange(root.children.SelectMany(b => FlattenTree(b as ParserRuleContext)));

            return list;
        }

        #region Restore File Functions

        /// <summary>
        /// Loads the chosen file's whole text into ScriptText. A cancelled dialog does nothing, and
        /// a missing file or a read failure only shows a message. The loaded text is not validated
        /// here.
        /// </summary>
        private void RestoreFromFile() {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog {
                Title = "Şəkicil faylı seçin",
                Filter = "Şəkicil faylı | *.script",
                FileName = default(string)
            };
            var dlgResult = openFileDialog.ShowDialog();
            if (!dlgResult.HasValue || !dlgResult.Value) return;

            if (!File.Exists(openFileDialog.FileName)) {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_FileNotFound, "Serialization",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            try {
                var returnedData = File.ReadAllText(openFileDialog.FileName);
                ScriptText = returnedData;
            }
            catch {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_FileReadError, "Serialization",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion

        #region Save to File functions

        private void SaveToFile() {
            var data = ScriptText;
            var sfd = new Microsoft.Win32.SaveFileDialog {
                Title = "",
                Filter = "Şəkicil faylı | *.script",
                FileName = "faksofonv2.script",
            };
            var dlgResult = sfd.ShowDialog();
            if (!dlgResult.HasValue || !dlgResult.Value) {
                return;
            }
            // The script is first written to a temporary file beside the target. An existing file is
            // then deleted. If either step fails, the save is abandoned with a message and the
            // target file is left as it was.
            var tempFileName = sfd.FileName + ".tmp";
            try {
                File.WriteAllText(tempFileName, data);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "LogicScriptPanel", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (File.Exists(sfd.FileName)) {
                try {
                    File.Delete(sfd.FileName);
                }
                catch (Exception ex) {
                    MessageBox.Show(ScoutConfig.Properties.Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile +
                                    ex);
                    return;
                }
            }

            try {
                // File.Move throws when the destination exists, which is why the old target is
                // deleted first.
                File.Move(tempFileName, sfd.FileName);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, "LogicScriptPanel", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            MessageBox.Show(ScoutConfig.Properties.Resources.Common_Ready, "LogicScriptPanel", MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        #endregion

        #region Write to Device functions

        /// <summary>
        /// Runs on a new thread so the device transfer does not block the UI. If the device is in a
        /// work mode other than Normal or Debug, it is switched to Normal for the transfer.
        /// Afterwards it is set back to the mode it had before, whatever the transfer result.
        /// </summary>
        private void WriteToDevice() {
            var mainWindowEnable = new Thread(() => {
                var data = EncodeData(ScriptText);
                var prevWorkMode = (WorkModes)_luaAdapter.LuaGetWorkMode();
                if (prevWorkMode != WorkModes.Normal && prevWorkMode != WorkModes.Debug) {
                    _luaAdapter.LuaSetWorkMode((int)WorkModes.Normal);
                }

                var writeRes = _luaAdapter.LuaTransferFileData(data, (int)DeviceFileTypes.Fop);
                _luaAdapter.LuaSetWorkMode((int)prevWorkMode);
                // The message box is shown through Dispatcher.Invoke because this code runs off
                // the UI thread.
                Dispatcher.Invoke(new Action(() => MessageBox.Show((writeRes) ? "Wrote To Device" : "Write Error", "LogicScriptPanel")));
            });
            mainWindowEnable.Start();
        }

        #endregion

        #region Read from Device functions

        /// <summary>
        /// Fetches the Fop file from the device on a new thread, takes its File entry as bytes and
        /// sets ScriptText on the UI thread. Any exception along the way, including a failed cast,
        /// ends in a warning message.
        /// </summary>
        private void ReadFromDevice() {
            var mainWindowEnable = new Thread(() => {
                try {
                    var tempFile = _luaAdapter.LuaGetFile((int)DeviceFileTypes.Fop, null);
                    var data = (byte[])tempFile["File"];
                    Dispatcher.Invoke(new Action(() => { ScriptText = DecodeData(data); }));
                }
                catch {
                    Dispatcher.Invoke(new Action(() =>
                        MessageBox.Show("Error reading file from device", "Serialization", MessageBoxButton.OK,
                            MessageBoxImage.Warning)));
                }
            });
            mainWindowEnable.Start();
        }

        /// <summary>
        /// Strips the five header bytes that EncodeData writes (two for length, two for CRC, one
        /// start byte) and decodes the rest as UTF-8. Input shorter than 5 bytes gives an empty
        /// string, and an 8-byte input yields 3 content bytes.
        /// </summary>
        private string DecodeData(byte[] raw) {
            string decoded = string.Empty;
            if (raw.Length < 5) return decoded;
            var content = new byte[raw.Length - 5];
            Buffer.BlockCopy(raw, 5, content, 0, raw.Length - 5);
            using (var ms = new MemoryStream(raw))
            using (var reader = new BinaryReader(ms)) {
                var length = reader.ReadUInt16();
                var crc = reader.ReadUInt16();
                var type = reader.ReadByte();
            }
            decoded = Encoding.UTF8.GetString(content);
            return decoded;
        }

        /// <summary>
        /// Builds length LoByte, length HiByte, CRC LoByte, CRC HiByte, start byte, then the UTF-8
        /// script bytes. The length counts the whole buffer including itself: a 10-byte script
        /// gives 2 + 2 + 1 + 10 = 15. The CRC-16 covers only the start byte and the script bytes.
        /// </summary>
        private byte[] EncodeData(string decoded) {
            byte[] contentBytes = Encoding.UTF8.GetBytes(decoded);
            int messageSize = 2 /*len*/ + 2 /*crc*/ + 1 /*type*/ + contentBytes.Length;
            var buffer = new byte[messageSize];


            var sendingMessage = new byte[contentBytes.Length + 1];
            sendingMessage[0] = _startByte;
            contentBytes.CopyTo(sendingMessage, 1);
            var crc = Crc16.Calculate(sendingMessage);

            buffer[0] = ByteSwap.LoByte((ushort)messageSize);
            buffer[1] = ByteSwap.HiByte((ushort)messageSize);
            buffer[2] = ByteSwap.LoByte(crc);
            buffer[3] = ByteSwap.HiByte(crc);
            // The start byte lands at index 4, the slot counted as type in messageSize, and the
            // script follows from index 5.
            sendingMessage.CopyTo(buffer, 4);

            return buffer;
        }

        #endregion

        #region Check CanExecute functions

        private bool CanValidateCommand() {
            return true;
        }

        private bool CanRestoreFromFileCommand() {
            return true;
        }

        private bool CanSaveToFile() {
            return true;
        }

        /// <summary>
        /// Writing needs a connection and a script that passed the last validation.
        /// </summary>
        private bool CanWriteCommand() {
            return IsTerminalConnected && !HasErrors;
        }

        private bool CanReadCommand() {
            return IsTerminalConnected;
        }

        #endregion
    }
}
