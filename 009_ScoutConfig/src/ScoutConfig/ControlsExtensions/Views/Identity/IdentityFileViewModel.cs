using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using ScoutConfig.Common.MVVM;
using ScoutConfig.StandManagerPanel;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using Scout.Common.Libraries.Data;
using System.Threading;
using ScoutConfig.Terminal;
using NLua;
using System.Collections;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Main.Properties;
using System.Threading.Tasks;
using ScoutConfig.ControlsExtensions.Views.Identity.TerminalList;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    /// <summary>
    /// Holds the editable card list for the selected list type and moves it between the grid, files
    /// and terminals. Slow transfers run on worker threads and return to the UI through
    /// Dispatcher.Invoke.
    /// </summary>
    public class IdentityFileViewModel : ViewModelBase
    {
        /// <summary>
        /// Only Add checks this cap. Lists read from a file or a terminal are limited only by the
        /// 32768-byte size check.
        /// </summary>
        private const int MaxIdentityCount = 2000;

        /// <summary>
        /// The dispatcher of the thread that made this view model (the UI thread), as a
        /// DependencyObject has it; work from other threads reaches the view through it.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher { get; } = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        #region commands

        public DelegateCommand AddCommand { get; set; }
        public DelegateCommand RemoveCommand { get; set; }
        public DelegateCommand WriteToDeviceCommand { get; set; }
        public DelegateCommand WriteToManyDevicesCommand { get; set; }
        public DelegateCommand SaveToFileCommand { get; set; }
        public DelegateCommand RestoreFromFileCommand { get; set; }
        public DelegateCommand FindCommand { get; set; }
        public DelegateCommand ReadFromDeviceCommand { get; set; }

        #endregion

        public List<IdentityFileTypeViewModel> FileTypes { get; private set; }

        private string _searchText;
        private string _lastSearchedText;
        private ScoutDevice _currentDevice;
        private LuaAdapter _luaAdapter;
        private ObservableCollection<IdentificatorViewModel> _identities;
        private IdentificatorViewModel _selectedIdentity;

        private IdentityFileTypeViewModel _selectedFileType;
        public IdentityFileTypeViewModel SelectedFileType
        {
            get { return _selectedFileType; }
            set
            {
                _selectedFileType = value;
                OnPropertyChanged("SelectedFileType");
                // Switching the list type reloads the list from the current device's in-memory
                // copy of that file, if it has one.
                FillIdentifikatorsFromDevice();
            }
        }

        private void FillIdentifikatorsFromDevice()
        {
            if (_selectedFileType == null)
            {
                return;
            }
            ScoutDevice currentDevice = _luaAdapter.GetCurrentDevice() as ScoutDevice;
            if (currentDevice != null
                && currentDevice.FilesInMemory.ContainsKey(_selectedFileType.FileType))
            {
                var file = currentDevice.FilesInMemory[_selectedFileType.FileType];
                // Parse errors are swallowed, so a broken copy leaves the current list as it was.
                try
                {
                    FillIdentitiesFromData(file.GetFileData());
                }
                catch (Exception)
                {}                
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            // Find is enabled only for non-empty text, so its state has to follow each edit.
            set { _searchText = value; OnPropertyChanged("SearchText"); FindCommand.RaiseCanExecuteChanged(); }
        }


        public ObservableCollection<IdentificatorViewModel> Identities
        {
            get { return _identities; }
            set
            {
                _identities = value;
                OnPropertyChanged("Identities");
            }
        }

        public IdentificatorViewModel SelectedIdentity
        {
            get
            {
                return _selectedIdentity;
            }
            set
            {
                _selectedIdentity = value;
                OnPropertyChanged("SelectedIdentity");
                // Remove is enabled only while something is selected.
                RemoveCommand.RaiseCanExecuteChanged();
            }
        }

        public IdentityFileViewModel(LuaAdapter luaAdapter)
        {
            // The white list comes first, so it is the type selected by default.
            FileTypes = new List<IdentityFileTypeViewModel>
                            {
                                new IdentityFileTypeViewModel(TransferFileType.WhiteList),
                                new IdentityFileTypeViewModel(TransferFileType.BlackList)
                            };
            _luaAdapter = luaAdapter;
            Identities = new ObservableCollection<IdentificatorViewModel>();
            SaveToFileCommand = new DelegateCommand(SaveToFileExecute, SaveToFileCanExecute);
            RestoreFromFileCommand = new DelegateCommand(RestoreFromFileExecute, RestoreFromFileCanExecute);
            WriteToDeviceCommand = new DelegateCommand(WriteToDeviceExecute, WriteToDeviceCanExecute);
            WriteToManyDevicesCommand = new DelegateCommand(WriteToManyDevicesExecute, WriteToManyDevicesCanExecute);
            FindCommand = new DelegateCommand(FindExecute, FindCanExecute);
            RemoveCommand = new DelegateCommand(RemoveExecute, RemoveCanExecute);
            AddCommand = new DelegateCommand(AddExecute, AddCanExecute);
            ReadFromDeviceCommand = new DelegateCommand(ReadFromDeviceExecute, ReadFromDeviceCanExecute);
            // Keep this step after the adapter, Identities and every command exist. The setter
            // reads the adapter and ends in AddCommand.RaiseCanExecuteChanged.
            SelectedFileType = FileTypes[0];
            Title = Resources.IdentityFileViewModel_IdentityFileViewModel_WiteListCaption;
        }

        private void ReadFromDeviceExecute()
        {
            // The transfer blocks, so it runs off the UI thread. Changes to the grid and to
            // command state are sent back through the Dispatcher.
            Thread thread = new Thread(() =>
            {
                try
                {
                    if (_luaAdapter.ConfigTransport is LocalConnect)
                    {
                        var data = (byte[])_luaAdapter.LuaGetFile((byte)SelectedFileType.FileType, null, 900000)["TransferFile"];
                        Dispatcher.Invoke(new Action(() => FillIdentitiesFromData(data)));
                    }
                    else
                    {
                        // Over a server connection IsOk is checked before TransferFile is used. A
                        // failed read leaves the list unchanged.
                        var result = _luaAdapter.LuaGetFile((byte)SelectedFileType.FileType, null, 900000);
                        if (result != null && (bool)result["IsOk"])
                        {
                            var data = (byte[])result["TransferFile"];
                            Dispatcher.Invoke(new Action(() => FillIdentitiesFromData(data)));
                        }
                    }
                    Dispatcher.Invoke(new Action(() => AddCommand.RaiseCanExecuteChanged()));
                }
                catch
                {
                    Dispatcher.Invoke(new Action(() => MessageBox.Show("Ошибка получения данных", "Чтение файла идентификаторов", 
                        MessageBoxButton.OK, MessageBoxImage.Exclamation)));                    
                }               
            });
            thread.Start();
        }

        private bool ReadFromDeviceCanExecute()
        {
            return true;
        }

        private bool AddCanExecute()
        {
            if (Identities.Count >= MaxIdentityCount)
            {
                return false;
            }
            return true;
        }

        private void AddExecute()
        {
            // A new card starts with permission byte 2 (only bit 1 set) and a seven-byte id.
            Identities.Add(new IdentificatorViewModel(new Identificator(2, new byte[7])));
            AddCommand.RaiseCanExecuteChanged();
        }
        private void RemoveExecute()
        {
            Identities.Remove(SelectedIdentity);
            // After a removal the first row is selected, or nothing if the list is now empty.
            if (Identities.Count != 0)
            {
                SelectedIdentity = Identities[0];
            }
            else
            {
                SelectedIdentity = null;
            }
            AddCommand.RaiseCanExecuteChanged();
        }

        private bool RemoveCanExecute()
        {
            return SelectedIdentity != null;
        }

        public void FindExecute()
        {
            int i = 0;
            // The search resumes after the current selection, and a changed search text restarts
            // it at the top. With no further match the selection becomes null, so the next Find
            // starts again at the first row. Example: with matches at rows 2 and 5, Find selects
            // 2, then 5, then nothing, then 2.
            if (SelectedIdentity != null && Identities.Contains(SelectedIdentity))
            {
                i = Identities.IndexOf(SelectedIdentity) + 1;
            }
            SelectedIdentity = null;
            if (Identities == null)
            {
                return;
            }

            if (_lastSearchedText != SearchText.ToLower())
            {
                _lastSearchedText = SearchText.ToLower();
                i = 0;
            }

            for (int j = i; j < Identities.Count; j++)
            {
                var identificatorViewModel = Identities[j];
                if (identificatorViewModel.IdentityText.ToLower().Contains(_lastSearchedText))
                {
                    SelectedIdentity = identificatorViewModel;
                    break;
                }
            }
        }

        public bool FindCanExecute()
        {
            return !string.IsNullOrEmpty(SearchText);
        }
        private void WriteToDeviceExecute()
        {
            // The list is copied on the UI thread, so the worker never enumerates the bound
            // collection.
            var identificators = new List<Identificator>();
            foreach (var identificatorViewModel in Identities)
            {
                identificators.Add(identificatorViewModel.GetIdentitifikator());
            }
            bool result = false;
            Thread thread = new Thread(() =>
            {
                try
                {
                var data = IdentityFile.GetFileData(identificators);                
                if (_luaAdapter.ConfigTransport is LocalConnect)
                {                    
                    // Local transfers need one of the two transmit work modes. The terminal's
                    // previous mode is set back after the transfer. The transmit modes belong to
                    // another version of the protocol; here a file is written in the command
                    // mode, PackTransportMode.
                    var currentMode = (WorkModes) _luaAdapter.LuaGetWorkMode();
#if OTHER_VERSION
                    if (currentMode != WorkModes.TransmitDriverToDevice && currentMode != WorkModes.TransmitUnknownToDevice)
                    {
                        _luaAdapter.LuaSetWorkMode((int)(WorkModes.TransmitUnknownToDevice));                        
                    }
#else
                    if (currentMode != WorkModes.PackTransportMode)
                    {
                        _luaAdapter.LuaSetWorkMode((int)(WorkModes.PackTransportMode));
                    }
#endif
                    
                    try
                    {
                        result = _luaAdapter.LuaTransferFileData(data, (byte) SelectedFileType.FileType);
                    }
                    finally
                    {
                        _luaAdapter.LuaSetWorkMode((int)currentMode);
                    }
                    Dispatcher.Invoke(new Action(() => MessageBox.Show(result ? "Файл записан" : "Не удалось записать файл", 
                        "Запись файла")));
                }
                else
                {
                    // Over a server the write is only queued as a task, which is why the message
                    // differs.
                    _luaAdapter.SendWhiteListToCurrentDevice(data, (byte)SelectedFileType.FileType);
                    Dispatcher.Invoke(new Action(()=>MessageBox.Show("Установлена задача на запись файла", "Запись файла")));
                }
                }
                catch
                {
                    Dispatcher.Invoke(new Action(() => MessageBox.Show("Не удалось записать файл", "Запись файла")));
                }
            });
            thread.Start();
        }

        private void WriteToManyDevicesExecute()
        {            
            UniqueTerminalId[] selectedUniqueTerminalIds = null;
            // Shows the terminal picker. selectedUniqueTerminalIds stays null when the dialog is
            // cancelled or closed, and nothing is sent.
            Dispatcher.Invoke(new Action(() =>
            {
                var vm = new TerminalListViewModel();
                vm.Init(_luaAdapter);
                var tl = new TerminalListView { ViewModel = vm };
                var result = tl.ShowDialog();
                if (result.HasValue && result.Value == true)
                {
                    selectedUniqueTerminalIds = tl.SelectedIds;
                }
            }));
            if (selectedUniqueTerminalIds == null)
            {
                return;
            }
                                    
            var identificators = new List<Identificator>();
            foreach (var identificatorViewModel in Identities)
            {
                identificators.Add(identificatorViewModel.GetIdentitifikator());
            }
            var data = IdentityFile.GetFileData(identificators);
            // Sends only over the two server transports, the same test as
            // WriteToManyDevicesCanExecute.
            if (_luaAdapter.ConfigTransport is ScoutAppServerConnect
                            || _luaAdapter.ConfigTransport is ServerConnect)
            {
                _luaAdapter.SendWhiteListToDevice(selectedUniqueTerminalIds, data, (byte)SelectedFileType.FileType);
            }
        }

        private static Task Delay(int milliseconds)
        {
            var tcs = new TaskCompletionSource<object>();
            new Timer(_ => tcs.SetResult(null)).Change(milliseconds, -1);
            return tcs.Task;
        }
        private bool WriteToDeviceCanExecute()
        {
            return true;
        }

        private bool WriteToManyDevicesCanExecute()
        {
            return _luaAdapter.ConfigTransport is ScoutAppServerConnect 
                || _luaAdapter.ConfigTransport is ServerConnect;
        }

        private void RestoreFromFileExecute()
        {
            var dlg = new OpenFileDialog
            {
                Title = "Выберите файл с идентификаторами",
                Filter = "Identity file, *.idf|*.idf",
                FileName = null
            };
            var resultd = dlg.ShowDialog();
            if (resultd != true)
            {
                return;
            }

            if (!File.Exists(dlg.FileName))
            {
                MessageBox.Show(Resources.MainWindow_FileNotFound, "Чтение файла идентификаторов", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            try
            {
                var data = File.ReadAllBytes(dlg.FileName);
                FillIdentitiesFromData(data);
            }
            catch
            {
                MessageBox.Show(Resources.MainWindow_FileReadError, "Чтение файла идентификаторов", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void FillIdentitiesFromData(byte[] data)
        {
            var ids = IdentityFile.ReadFromData(data);
            // Data over 32768 bytes is refused and the current list stays. Otherwise a new
            // collection replaces the list, and the grid rebinds through the Identities
            // notification.
            if (data.Length > 32768)
            {
                MessageBox.Show("Превышен максимальный размер файла (32768 байт). Чтение файла прервано.", "Чтение файла идентификаторов", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                var identificatorViewModels = new List<IdentificatorViewModel>();
                foreach (var identificator in ids)
                {
                    identificatorViewModels.Add(new IdentificatorViewModel(identificator));
                }

                Identities = new ObservableCollection<IdentificatorViewModel>(identificatorViewModels);
            }            
            AddCommand.RaiseCanExecuteChanged();
        }

        private bool RestoreFromFileCanExecute()
        {
            return true;
        }

        private bool SaveToFileCanExecute()
        {
            return true;
        }

        private void SaveToFileExecute()
        {
            // The binary data is built before the dialog opens. The CSV path does not use it and
            // reads Identities directly.
            var data = IdentityFile.GetFileData(Identities.Select(i => i.GetIdentitifikator()).ToList());
            var dialog = new SaveFileDialog
                             {
                                 Filter = "Identity file, *.idf|*.idf|Identity file, *.csv|*.csv", 
                                 FileName = string.Format("Identity file"),                                 
                             };
            var result = dialog.ShowDialog();
            if (result != true)
            {
                return;
            }
            try
            {
                // The delete is needed because the CSV writer opens the file in append mode, so an
                // existing file would keep its old rows.
                if (File.Exists(dialog.FileName))
                {
                    File.Delete(dialog.FileName);
                }

                SaveDataToFile(dialog.FileName, data);
                MessageBox.Show("Файл сохранен", "Сохранение файла идентификаторов", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception exception)
            {
                MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile + exception);
            }
        }

        private void SaveDataToFile(string fileName, byte[] data)
        {
            // The extension picks the format: .csv gives text, any other name gives the raw binary
            // data.
            if (fileName.EndsWith(".csv"))
            {
                SaveDataToCsvFile(fileName, Identities);
                return;
            }
            SaveDataToBinaryFile(fileName, data);            
        }
        private void SaveDataToCsvFile(string fileName, IEnumerable<IdentificatorViewModel> identities)
        {
            string splitter = ";";
            using (var streamWriter = new StreamWriter(fileName, true, Encoding.UTF8))
            {
                // The header and every row have nine fields in the same order. Each separator has
                // a space on both sides.
                streamWriter.WriteLine(string.Format("{0} {1} {2} {3}", Resources.IdentityFileView_Identity, splitter, Resources.IdentityFileView_IdentityCaption, splitter) +
                                       string.Format("{0} {1} {2} {3}", Resources.IdentityFileView_IdentityOnFueler, splitter, Resources.IdentityFileView_Output1, splitter) +
                                       string.Format("{0} {1} {2} {3}", Resources.IdentityFileView_Output2, splitter, Resources.IdentityFileView_Output3, splitter) +
                                       string.Format("{0} {1} {2} {3}", Resources.IdentityFileView_Output4, splitter, Resources.IdentityFileView_Attachments, splitter) +
                                       string.Format("{0}", Resources.IdentityFileView_MasterCard));
                foreach (var identificatorViewModel in identities)
                {
                    streamWriter.WriteLine(string.Format("{0} {1} {2} {3} {4} {5}", identificatorViewModel.IdentityText, splitter, identificatorViewModel.IsDriver, splitter, identificatorViewModel.IsFueler, splitter) +
                                           string.Format("{0} {1} {2} {3} {4} {5}", identificatorViewModel.IsOutput1, splitter, identificatorViewModel.IsOutput2, splitter, identificatorViewModel.IsOutput3, splitter) +
                                           string.Format("{0} {1} {2} {3} {4}", identificatorViewModel.IsOutput4, splitter, identificatorViewModel.IsAttachments, splitter, identificatorViewModel.IsMasterCard));                    
                    streamWriter.Flush();
                }                
            }
        }            
        private void SaveDataToBinaryFile(string fileName, byte[] data)
        {
            using (FileStream fileStream = File.Create(fileName))
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
                {
                    binaryWriter.Write(data);
                }
            }
        }

    }
}
