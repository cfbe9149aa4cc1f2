using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using Microsoft.Win32;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Crc;
using Scout.MT600.Packs.Enums;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Main.Properties;
using ScoutConfig.StandManagerPanel;
using System.IO;

namespace ScoutConfig.LogicScriptPanel
{
    public class LogicScriptViewModel : ViewModelBase
    {
        /// <summary>
        /// 4091 text bytes plus the 5-byte header written by WriteToData gives 4096 bytes in all.
        /// </summary>
        private const int MaxScriptLength = 4091;
        private const int MaxConditionTokenLength = 32;

        public LuaAdapter _luaAdapter;
        /// <summary>
        /// Sent as header byte 4 and included in the CRC.
        /// </summary>
        private readonly byte _scriptVersion = 1;

        /// <summary>
        /// The dispatcher of the thread that made this view model (the UI thread), as a
        /// DependencyObject has it; work from other threads reaches the view through it.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher { get; } = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        public LogicScriptViewModel()
        {
            _luaAdapter = LuaAdapter.Instance;

            ReadFromDeviceCommand = new DelegateCommand(ReadFromDeviceExecute, CanReadFromDeviceExecute);
            WriteToDeviceCommand = new DelegateCommand(WriteToDeviceExecute, CanWriteToDeviceExecute);
            SaveToFileCommand = new DelegateCommand(SaveToFileExecute, CanSaveToFileExecute);
            RestoreFromFileCommand = new DelegateCommand(RestoreFromFileExecute, CanRestoreFromFileExecute);
            ValidateCommand = new DelegateCommand(ValidateExecute, CanValidateExecute);
        }


        private void ValidateExecute()
        {
            // An empty script clears any earlier error. The write command is still refreshed,
            // because its CanExecute reads HasErrors.
            if (string.IsNullOrEmpty(ScriptText))
            {
                HasErrors = false;
                ErrorText = string.Empty;
                WriteToDeviceCommand.RaiseCanExecuteChanged();
                return;
            }
            StringBuilder resultString = new StringBuilder();
            AntlrInputStream testInputStream = new AntlrInputStream(ScriptText);
            // The lexer's and the parser's syntax errors go to resultString instead of the console.
            var errorListener = new Antlr.CustomErrorListener();
            errorListener.ErrorEventHandler += (sender, args) => resultString.AppendLine(args.Message);
            var lexer = new terminal_grammarLexer(testInputStream);
            lexer.RemoveErrorListeners();
            lexer.AddErrorListener(errorListener);
            var parser = new terminal_grammarParser(new CommonTokenStream(lexer));
            parser.RemoveErrorListeners();
            parser.AddErrorListener(errorListener);
            var prog = parser.prog();

            if (resultString.Length > 0)
            {
                HasErrors = true;
                ErrorText = resultString.ToString();
            }
            else
            {
                HasErrors = false;
                ErrorText = string.Empty;
            }

            
            // Counted in windows-1251 because that is the encoding WriteToData sends to the
            // terminal. A character's length in this encoding can differ from its length in the
            // file's encoding. This check runs after the reset above, so an oversized script
            // always ends with HasErrors set.
            if (Encoding.GetEncoding("windows-1251").GetByteCount(ScriptText) > MaxScriptLength)
            {
                HasErrors = true;
                resultString.Append("Превышена максимальная длина текста скрипта (максимум - " + MaxScriptLength + " байт)");
                ErrorText = resultString.ToString();
            }

            // Each condition of the tree may hold at most MaxConditionTokenLength nodes of its own.
            var conditionRules = FlattenTree(prog).Where(rule => rule is terminal_grammarParser.ConditionContext).ToArray();
            if (conditionRules.Any(rule => ChildNodeCount(rule) - conditionRules.Length + 1 > MaxConditionTokenLength))
            {
                HasErrors = true;
                resultString.Append("Превышена сложность условия (максимум - " + MaxConditionTokenLength + ")");
                ErrorText = resultString.ToString();
            }
            WriteToDeviceCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns 0 for a null root or a node without children.
        /// </summary>
        public int ChildNodeCount(ParserRuleContext root)
        {
            int res = 0;
            if (root != null)
            {
                if (root.children != null)
                {
                    foreach (IParseTree parseTree in root.children)
                    {
                        res += ChildNodeCount(parseTree as ParserRuleContext);
                    }
                    res += root.children.Count(x => x is TerminalNodeImpl);
                }
            }
            
            return res;
        }

        /// <summary>
        /// Pre-order: the root comes first, then each child's subtree in order. Terminal children
        /// cast to null and add nothing, so only rule contexts appear.
        /// </summary>
        public IEnumerable<ParserRuleContext> FlattenTree(ParserRuleContext root)
        {
            if (root == null)
            {
                return Enumerable.Empty<ParserRuleContext>();
            }
            List<ParserRuleContext> res = new List<ParserRuleContext> {root};
            if (root.children == null || root.children.Count == 0)
            {
                return res;
            }
            res.AddRange(from x in root.children from y in FlattenTree(x as ParserRuleContext) select y);
            return res;
        }

        private void RestoreFromFileExecute()
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "Выберите файл",
                Filter = "Logic script file, *.bls|*.bls",
                FileName = null
            };
            var res = dlg.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled.
            if (res == null || (bool) !res)
            {
                return;
            }
            if (!File.Exists(dlg.FileName))
            {
                MessageBox.Show(Resources.MainWindow_FileNotFound, "Чтение файла", MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                return;
            }
            try
            {
                // File.ReadAllText and File.WriteAllText use their default encoding, not the
                // windows-1251 used for the terminal.
                string loadedText = File.ReadAllText(dlg.FileName);
                ScriptText = loadedText;
            }
            catch
            {
                MessageBox.Show(Resources.MainWindow_FileReadError, "Чтение файла", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }
        }

        private void SaveToFileExecute()
        {
            var res = ScriptText;
            SaveFileDialog dlg = new SaveFileDialog
            {
                Title = "",
                Filter = "Logic script file, *.bls|*.bls",
                FileName = "LogicScript.bls"
            };
            var dlgRes = dlg.ShowDialog();
            if (dlgRes == null || (bool) !dlgRes)
            {
                return;
            }
            // The script is first written to a temporary file beside the target, then an existing
            // file is deleted. If either step fails, the save is abandoned and the target is kept.
            var tempFileName = dlg.FileName + ".tmp";
            try
            {
                File.WriteAllText(tempFileName, res);
            }
            catch (Exception exx)
            {
                MessageBox.Show("Не удалось записать файл: " + exx.Message, "Запись файла", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            if (File.Exists(dlg.FileName))
            {
                try
                {
                    File.Delete(dlg.FileName);
                }
                catch (Exception exx)
                {
                    MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile + exx);
                    return;
                }
            }
            try
            {
                File.Move(tempFileName, dlg.FileName);
            }
            catch (Exception exx)
            {
                MessageBox.Show("Не удалось записать файл: " + exx.Message, "Запись файла", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            MessageBox.Show("Файл сохранен", "Запись файла", MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
        }

        private void WriteToDeviceExecute()
        {
            if (string.IsNullOrEmpty(ScriptText))
            {
                return;
            }
            // The transfer runs off the UI thread so the window stays responsive. The message box
            // is shown through the Dispatcher.
            Thread t = new Thread(() =>
            {
                byte[] data = WriteToData(ScriptText);
                // The previous mode is kept so it can be restored after the transfer, whatever the
                // transfer result.
                WorkModes workmode = (WorkModes) _luaAdapter.LuaGetWorkMode();
                // The transfer runs in Debug or Logic mode. Any other mode is switched to Debug
                // first. Debug and Logic are modes of another version of the protocol; here a
                // file is written in the command mode, PackTransportMode.
#if OTHER_VERSION
                if (workmode != WorkModes.Debug && workmode != WorkModes.Logic)
                {
                    _luaAdapter.LuaSetWorkMode((int) WorkModes.Debug);
                }
#else
                if (workmode != WorkModes.PackTransportMode)
                {
                    _luaAdapter.LuaSetWorkMode((int) WorkModes.PackTransportMode);
                }
#endif
                // File number 13 is the same one ReadFromDeviceExecute requests.
                var res = _luaAdapter.LuaTransferFileData(data, 13/* 0x0D */);
                _luaAdapter.LuaSetWorkMode((int)workmode);
                Dispatcher.Invoke(new Action(() =>
                {
                    MessageBox.Show(res ? "Файл записан" : "Не удалось записать файл", "Запись файла");
                }));
            });
            t.Start();
        }

        private void ReadFromDeviceExecute()
        {
            Thread t = new Thread(() =>
            {
                try
                {
                   // Any failure here shows the same generic message, including a missing
                   // "TransferFile" entry or a failed cast.
                   var fileTable = _luaAdapter.LuaGetFile(13/* 0x0D */, null, 900000); //Get the script file
                   byte[] file = (byte[]) fileTable["TransferFile"];
                    // ScriptText is bound to the view, so it is assigned on the UI thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        ScriptText = ReadFromData(file);
                    }));
                }
                catch
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        MessageBox.Show("Ошибка получения данных", "Чтение файла", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }));
                }
            });
            t.Start();
        }

        private string ReadFromData(byte[] file)
        {
            string result = string.Empty;
            // Shorter than the header yields an empty script. Exactly 5 bytes also decodes to an
            // empty string.
            if (file.Length < 5) //Nothing to decode, returning empty string;
            {
                return result;
            }
            byte[] bytesinQuestion = new byte[file.Length - 5];
            Buffer.BlockCopy(file, 5, bytesinQuestion, 0, file.Length - 5);

            using (MemoryStream stream = new MemoryStream(file))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                ushort len = reader.ReadUInt16();
                ushort crc = reader.ReadUInt16();
                byte version = reader.ReadByte();
            }
            

            // Only the bytes after the 5-byte header become text, using the same encoding as
            // WriteToData.
            result = Encoding.GetEncoding("windows-1251").GetString(bytesinQuestion);

            return result;
        }

        private byte[] WriteToData(string text)
        {
            byte[] txtBytes = Encoding.GetEncoding("windows-1251").GetBytes(text);
            // Header layout: bytes 0-1 total length including the header, bytes 2-3 CRC16, byte 4
            // the script version, then the windows-1251 text. For a 10-byte script bytesCount is
            // 15, so data[0] = 0x0F and data[1] = 0x00.
            int bytesCount = txtBytes.Length + 5; //+5 - размер заголовка из 5 байт
            byte[] data = new byte[bytesCount];
            // The CRC covers the version byte plus the text, not the length field. This buffer is
            // also copied whole into data at offset 4, so it supplies both the version byte and
            // the text.
            byte[] forCrcCalcution = new byte[txtBytes.Length + 1];
            forCrcCalcution[0] = _scriptVersion;
            txtBytes.CopyTo(forCrcCalcution, 1);
            ushort crc = Crc16.Calculate(forCrcCalcution);
            data[0] = ByteSwap.LoByte((ushort)bytesCount);
            data[1] = ByteSwap.HiByte((ushort)bytesCount);
            data[2] = ByteSwap.LoByte(crc);
            data[3] = ByteSwap.HiByte(crc);
            forCrcCalcution.CopyTo(data, 4);
            return data;
        }

        #region Bindings

        #region Commands

        public DelegateCommand ReadFromDeviceCommand { get; set; }

        public DelegateCommand WriteToDeviceCommand { get; set; }

        public DelegateCommand SaveToFileCommand { get; set; }

        public DelegateCommand RestoreFromFileCommand { get; set; }

        public DelegateCommand ValidateCommand { get; set; }
        #endregion Commands

        #region Вспомогательные переменные

        #region Текст скрипта
        private string _scriptText;

        public string ScriptText
        {
            get { return _scriptText; }
            set
            {
                _scriptText = value;
                OnPropertyChanged("ScriptText");
            }
        }
        #endregion Текст скрипта
        
        #region Сообщения об ошибках

        private string _errorText;

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }
        #endregion Сообщения об ошибках

        #region Наличие ошибок

        private bool _hasErrors;

        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                _hasErrors = value;
                OnPropertyChanged("HasErrors");
            }
        }

        #endregion Наличие ошибок
        #region Наличие подключения
        private bool _isTerminalConnected;

        public bool IsTerminalConnected
        {
            get { return _isTerminalConnected; }
            set
            {
                _isTerminalConnected = value;
                // Both device commands depend on the connection state, so they are re-evaluated
                // here.
                ReadFromDeviceCommand.RaiseCanExecuteChanged();
                WriteToDeviceCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion Наличие подключения

        #endregion Вспомогательные переменные
        #endregion Bindings
        #region Can Execute methods
        private bool CanValidateExecute()
        {
            return true;
        }

        private bool CanRestoreFromFileExecute()
        {
            return true;
        }

        private bool CanSaveToFileExecute()
        {
            return true;
        }

        private bool CanWriteToDeviceExecute()
        {
            // HasErrors is set by ValidateExecute, so writing is allowed only after a validation
            // without errors.
            return IsTerminalConnected && !HasErrors;
        }

        private bool CanReadFromDeviceExecute()
        {
            return IsTerminalConnected;
        }
        #endregion Can Execute methods
    }
}
