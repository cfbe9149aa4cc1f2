/*
 * A view model for editing a list of identity entries, one per selectable file type. The list can
 * be loaded from the current device's cached memory files, read from the device, or read from a
 * disk file, and it can be written back to disk, to the current device or to several terminals.
 * Every load path goes through FromBytes, which replaces the bound Identities collection and
 * re-evaluates AddCommand. Device reads and writes run on separate threads and send their UI work
 * (the list update and message boxes) back through Dispatcher.Invoke. Searching keeps its position
 * between calls by using the current selection together with the last search text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Scout.Common.Libraries.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using ScoutConfig.ControlsExtensions.Views.Identity.TerminalList;
using ScoutConfig.MVVM;
using ScoutConfig.Properties;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    public class IdentityFileViewModel : ViewModelBase
    {
        private string _searchText;

        /// <summary>
        /// Holds the lower-cased text of the previous search. FindExecute compares against it so it
        /// can tell a repeated search, which continues after the current hit, from a new search,
        /// which starts again at the first entry.
        /// </summary>
        private string _lastSearchText;
        private ScoutDevice _device;
        private LuaAdapter _luaAdapter;
        private ObservableCollection<IdentificatorViewModel> _identities;
        private IdentificatorViewModel _selectedIdentity;
        private IdentityFileTypeViewModel _selectedFileType;
        private string _title;

        public DelegateCommand AddCommand { get; set; }
        public DelegateCommand RemoveCommand { get; set; }
        public DelegateCommand WriteToDeviceCommand { get; set; }
        public DelegateCommand WriteToManyDevicesCommand { get; set; }
        public DelegateCommand SaveToFileCommand { get; set; }
        public DelegateCommand RestoreFromFileCommand { get; set; }
        public DelegateCommand FindCommand { get; set; }
        public DelegateCommand ReadFromDeviceCommand { get; set; }

        public List<IdentityFileTypeViewModel> FileTypes { get; private set; }
        public IdentityFileTypeViewModel SelectedFileType
        {
            get { return _selectedFileType; }
            set
            {
                _selectedFileType = value;
                OnPropertyChanged("SelectedFileType");
                // Changing the type immediately tries to reload the list from the device's cached
                // copy of that file. If there is no cached copy, the list is left as it was.
                RefreshFileType();
            }
        }

        /// <summary>
        /// Looks up the selected file type in the current device's FilesInMemory map and loads that
        /// data through FromBytes. It does nothing when no type is selected, when the current
        /// device is not a ScoutDevice, or when no file of that type is cached. Any failure while
        /// reading or parsing is swallowed, so the list stays unchanged.
        /// </summary>
        private void RefreshFileType()
        {
            if (_selectedFileType == null)
                return;

            var selectedDevice = _luaAdapter.GetCurrentDevice() as ScoutDevice;
            if (selectedDevice != null)
            {
                if (selectedDevice.FilesInMemory.ContainsKey(_selectedFileType.FileType))
                {
                    DeviceMemoryFile dmf = selectedDevice.FilesInMemory[_selectedFileType.FileType];
                    try
                    {
                        FromBytes(dmf.GetFileData());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                OnPropertyChanged("SearchText");
                // Find is enabled only for non-empty text, so its CanExecute must be re-queried on
                // every edit.
                FindCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<IdentificatorViewModel> Identities
        {
            get
            {
                return _identities;
            }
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
                // Remove depends on there being a selection, so its enabled state is refreshed
                // whenever the selection changes.
                RemoveCommand.RaiseCanExecuteChanged();
            }
        }


        public IdentityFileViewModel(LuaAdapter luaAdapter)
        {
            FileTypes = new List<IdentityFileTypeViewModel>
            {
                new IdentityFileTypeViewModel(TransferFileType.WHITE),
                new IdentityFileTypeViewModel(TransferFileType.DLP),
            };

            _luaAdapter = luaAdapter;
            Identities = new ObservableCollection<IdentificatorViewModel>();

            SaveToFileCommand = new DelegateCommand(SaveToFileExecute, SaveToFileCanExecute);
            RestoreFromFileCommand = new DelegateCommand(RestoreFromFileExecute, RestoreFromFileCanExecute);
            WriteToDeviceCommand = new DelegateCommand(WriteToDeviceExecute, WriteToDeviceCanExecute);
            WriteToManyDevicesCommand = new DelegateCommand(WriteToManyTerminalsExecute, WriteToManyTerminalsCanExecute);
            FindCommand = new DelegateCommand(FindExecute, FindCanExecute);
            RemoveCommand = new DelegateCommand(RemoveExecute, RemoveCanExecute);
            AddCommand = new DelegateCommand(AddExecute, AddCanExecute);
            ReadFromDeviceCommand = new DelegateCommand(DownloadWhiteList, ReadFromDeviceCanExecute);

            // This must run after Identities and all the commands exist. The setter calls
            // RefreshFileType, which can reach FromBytes and AddCommand.RaiseCanExecuteChanged.
            SelectedFileType = FileTypes[0];
            Title = Resources.IdentityFileViewModel_IdentityFileViewModel_WiteListCaption;
        }

        /// <summary>
        /// Reads the selected file from the device on a new thread, so the UI is not blocked while
        /// the transfer runs.
        /// </summary>
        private void DownloadWhiteList()
        {
            Thread t = new Thread(ExecuteDownloadWhiteList);
            t.Start();
        }

        private bool ReadFromDeviceCanExecute()
        {
            return true;
        }

        private bool AddCanExecute()
        {
            // Caps the list at 2000 entries. Once the count reaches 2000, Add is disabled until an
            // entry is removed or a smaller list is loaded.
            if ((Identities.Count >= 2000))
                return false;
            return true;
        }

        private void AddExecute()
        {
            Identities.Add(new IdentificatorViewModel(new Identificator(2, new byte[7])));
            // Re-queries CanExecute so the Add button disables as soon as this entry brings the
            // count to 2000.
            AddCommand.RaiseCanExecuteChanged();
        }

        private void RemoveExecute()
        {
            // After removal the selection moves to the first remaining entry, or to null when the
            // list is empty. For example, removing the third of three entries selects index 0. The
            // setter then refreshes RemoveCommand.
            Identities.Remove(SelectedIdentity);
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

        /// <summary>
        /// Finds the next entry whose IdentityText contains the search text, ignoring case. A
        /// repeated search starts just after the current selection; a changed search starts at
        /// index 0. For example, with "ab" already searched and index 2 selected, the next search
        /// checks indexes 3 onward.
        /// </summary>
        public void FindExecute()
        {
            int currentIdIndex = 0;

            if (SelectedIdentity != null)
                if (Identities.Contains(SelectedIdentity))
                {
                    currentIdIndex = Identities.IndexOf(SelectedIdentity) + 1;
                }

            // The selection is cleared before the search. A search with no further match therefore
            // leaves nothing selected, and the next Find begins again at index 0, which wraps the
            // search around the list.
            SelectedIdentity = null;

            if (Identities == null)
                return;

            // Lower-casing both sides makes the comparison case-insensitive. Editing SearchText to
            // a different value resets the start index to 0.
            if (_lastSearchText != SearchText.ToLower())
            {
                _lastSearchText = SearchText.ToLower();
                currentIdIndex = 0;
            }

            for (int i = currentIdIndex; i < Identities.Count; i++)
            {
                var idValue = Identities[i];
                if (idValue.IdentityText.ToLower().Contains(_lastSearchText))
                {
                    SelectedIdentity = idValue;
                    return;
                }
            }
        }

        public bool FindCanExecute()
        {
            return !string.IsNullOrEmpty(SearchText);
        }

        /// <summary>
        /// Builds the file data from the current list and sends it on a background thread. The
        /// identificator list is collected before the thread starts, so the thread never enumerates
        /// the bound collection.
        /// </summary>
        private void WriteToDeviceExecute()
        {
            List<Identificator> identificators = new List<Identificator>();
            foreach (IdentificatorViewModel id in Identities)
            {
                identificators.Add(id.GetIdentitifikator());
            }

            var thread = new Thread(() =>
            {
                byte[] content = IdentityFile.GetFileData(identificators);
                bool result;

                // On a local connection the device work mode may need switching before the
                // transfer. Other transports hand the data to SendWhiteListToCurrentDevice
                // instead.
                if (_luaAdapter.ConfigTransport is LocalConnect)
                {
                    try
                    {
                        // The current work mode is saved so the finally block can put it back. The
                        // mode is restored even when the transfer throws.
                        var iWorkMode = (WorkModes)_luaAdapter.LuaGetWorkMode();
                        try
                        {
                            // Switches to DlpFlash only when the device is in neither DlpFlash nor
                            // MainFlash. In either of those two modes the transfer proceeds
                            // without a switch.
                            if (iWorkMode != WorkModes.DlpFlash && iWorkMode != WorkModes.MainFlash)
                            {
                                _luaAdapter.LuaSetWorkMode((int)(WorkModes.DlpFlash));
                            }
                            result = _luaAdapter.LuaTransferFileData(content, (byte)(TransferFileType.WHITE));
                        }
                        finally
                        {
                            _luaAdapter.LuaSetWorkMode((int)(iWorkMode));
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception, including a failure to read or restore the work mode, is
                        // reported to the user as an unsuccessful upload.
                        result = false;
                    }

                    Dispatcher.Invoke(new Action(() =>
                        MessageBox.Show(result == true ? Resources.IdentityFileViewModel_WriteToDeviceExecute_FileSuccessfullyUploaded : Resources.IdentityFileViewModel_WriteToDeviceExecute_CannotUploadFile,
                            Resources.IdentityFileViewModel_WriteToDeviceExecute_Caption)));
                }
                else
                {
                    // For non-local transports, the success message below is shown once this call
                    // returns; no result value is checked.
                    _luaAdapter.SendWhiteListToCurrentDevice(content, (byte)TransferFileType.WHITE);
                    Dispatcher.Invoke(new Action(() =>
                        MessageBox.Show(Resources.IdentityFileViewModel_ExecuteDownloadWhiteList_WhitelistDownloaded,
                            Resources.IdentityFileViewModel_WriteToDeviceExecute_Caption)));
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Shows the terminal selection dialog and sends the current list to the chosen terminals.
        /// If the dialog is cancelled, nothing is sent.
        /// </summary>
        private void WriteToManyTerminalsExecute()
        {
            UniqueTerminalId[] selectedUniqueTerminalIds = null;
            // The dialog is created and shown through Dispatcher.Invoke. This blocks until the
            // dialog closes and fills selectedUniqueTerminalIds only when it returns true.
            Dispatcher.Invoke(new Action(() =>
                                             {
                                                 var viewModel = new TerminalListViewModel();
                                                 viewModel.Init(_luaAdapter);
                                                 var view = new TerminalListView();
                                                 view.ViewModel = viewModel;

                                                 bool? dialogResult = view.ShowDialog();
                                                 if (dialogResult == true)
                                                 {
                                                     selectedUniqueTerminalIds = view.SelectedIds;
                                                 }
                                             }));

            if (selectedUniqueTerminalIds == null)
                return;

            var identificators = new List<Identificator>();
            foreach (IdentificatorViewModel id in Identities)
            {
                identificators.Add(id.GetIdentitifikator());
            }

            byte[] content = IdentityFile.GetFileData(identificators);

            // This is the same transport check as WriteToManyTerminalsCanExecute. On any other
            // transport the method finishes without sending.
            if (_luaAdapter.ConfigTransport is ScoutAppServerConnect ||
                _luaAdapter.ConfigTransport is ServerConnect)
            {
                _luaAdapter.SendWhiteListToDevice(selectedUniqueTerminalIds, content, (byte)TransferFileType.WHITE);
            }
        }

        /// <summary>
        /// Returns a task that completes after timeout milliseconds. The one-shot timer sets the
        /// result once, and Timeout.Infinite as the period stops it from firing again.
        /// </summary>
        private static Task Delay(int timeout)
        {
            var timerTaskCompletionSource = new TaskCompletionSource<object>();
            var timer = new System.Threading.Timer(self => timerTaskCompletionSource.SetResult(null));
            timer.Change(timeout, Timeout.Infinite);
            return timerTaskCompletionSource.Task;
        }

        private bool WriteToDeviceCanExecute()
        {
            return true;
        }

        private bool WriteToManyTerminalsCanExecute()
        {
            return _luaAdapter.ConfigTransport is ScoutAppServerConnect ||
                   _luaAdapter.ConfigTransport is ServerConnect;
        }

        /// <summary>
        /// Loads a list from a user-chosen file. Cancelling the dialog or choosing a missing file
        /// leaves the current list unchanged.
        /// </summary>
        private void RestoreFromFileExecute()
        {
            var openFileDialog = new OpenFileDialog
            {
                Title = Resources.MainWindow_OpenToolStripMenuItem_Click_BntOpen,
                Filter = Resources.All,
                FileName = null,
            };

            var result = openFileDialog.ShowDialog();
            if (result != true)
            {
                return;
            }

            if (!File.Exists(openFileDialog.FileName))
            {
                MessageBox.Show(Resources.MainWindow_FileNotFound,
                    Resources.MainWindow_WarningCaption, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            byte[] content;
            try
            {
                content = File.ReadAllBytes(openFileDialog.FileName);
                // An exception from reading or parsing is caught below and shown as a read error.
                // A file that is too large does not throw; FromBytes reports it separately.
                FromBytes(content);
            }
            catch
            {
                MessageBox.Show(Resources.MainWindow_FileReadError,
                    Resources.MainWindow_WarningCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
        }

        /// <summary>
        /// Parses the raw file data into identificators and replaces Identities with a new
        /// collection. Because the collection is replaced rather than edited, bindings are notified
        /// through the Identities property. Parse errors propagate to the caller.
        /// </summary>
        private void FromBytes(byte[] content)
        {
            List<Identificator> deserializedIdents = IdentityFile.ReadFromData(content);

            // Data larger than 32768 bytes is rejected with a warning, and the current list is
            // kept. For example, 32768 bytes loads, but 32769 bytes does not. The data is parsed
            // before this check runs.
            if (content.Length > 1024 * 32)
            {
                MessageBox.Show(Resources.WhiteList_Identities_CountIncorrectload,
                        Resources.MainWindow_WarningCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                var identificatorViewModels = new List<IdentificatorViewModel>();
                foreach (var item in deserializedIdents)
                {
                    identificatorViewModels.Add(new IdentificatorViewModel(item));
                }

                Identities = new ObservableCollection<IdentificatorViewModel>(identificatorViewModels);
            }

            // The loaded list may be above or below the 2000 entry cap, so Add is re-evaluated in
            // both branches.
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
            var identitifikators = new List<Identificator>();
            foreach (IdentificatorViewModel id in Identities)
            {
                identitifikators.Add(id.GetIdentitifikator());
            }

            // The data is built before the dialog opens, using the same IdentityFile format that
            // FromBytes reads back.
            byte[] content = IdentityFile.GetFileData(identitifikators);

            var openFileDialog = new SaveFileDialog
            {
                Title = "",
                Filter = Resources.All,
                FileName = String.Format("{0:yyyy-MM-dd_HH-mm-ss}_whitelist", DateTime.Now)
            };

            var result = openFileDialog.ShowDialog();
            if (result != true)
            {
                return;
            }

            // An existing target is deleted first. If the delete fails, the exception text is
            // appended to the message and the save is abandoned.
            if (File.Exists(openFileDialog.FileName))
            {
                try
                {
                    File.Delete(openFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile +
                                    ex);
                    return;
                }
            }

            using (var fs = File.Create(openFileDialog.FileName))
            {
                using (var binaryWriter = new BinaryWriter(fs))
                {
                    // BinaryWriter.Write(byte[]) writes the bytes as they are, with no length
                    // prefix, so the file contains exactly the data that FromBytes later reads.
                    binaryWriter.Write(content);
                    binaryWriter.Close();
                }
                fs.Close();
            }

            MessageBox.Show(Resources.FileSaved, Resources.MainWindow_SuccessfullyCaption, MessageBoxButton.OK,
                            MessageBoxImage.Information);
        }

        /// <summary>
        /// Runs on the thread started by DownloadWhiteList. It requests the selected file type from
        /// the device and loads the returned data through the dispatcher, because FromBytes
        /// replaces a bound collection and may show a message box.
        /// </summary>
        private void ExecuteDownloadWhiteList()
        {
            try
            {
                if (_luaAdapter.ConfigTransport is LocalConnect)
                {
                    // On a local connection the "data" entry is used directly, without checking
                    // "result". A missing or non-byte-array value throws and ends in the warning
                    // below.
                    var data = (byte[])(_luaAdapter.LuaGetFile((byte)((int)SelectedFileType.FileType), null)["data"]);
                    Dispatcher.Invoke(new Action(() => FromBytes(data)));

                }
                else
                {
                    var table = _luaAdapter.LuaGetFile((byte)((int)SelectedFileType.FileType), null);
                    // On other transports the data is used only when the table exists and its
                    // "result" flag is true. Otherwise the list is left unchanged and no message
                    // is shown.
                    if (table != null && (bool)table["result"])
                    {
                        byte[] data = (byte[])table["data"];
                        Dispatcher.Invoke(new Action(() => FromBytes(data)));
                    }
                }

                Dispatcher.Invoke(new Action(() => AddCommand.RaiseCanExecuteChanged()));
            }
            catch
            {
                // Any failure, whether in the request, a cast, or parsing inside FromBytes, is
                // reported as a single download warning on the UI thread.
                Dispatcher.Invoke(new Action(() => MessageBox.Show(Resources.MainWindow_UnableDownloadFile, Resources.MainWindow_WarningCaption, MessageBoxButton.OK, MessageBoxImage.Warning)));
            }
        }
    }
}
