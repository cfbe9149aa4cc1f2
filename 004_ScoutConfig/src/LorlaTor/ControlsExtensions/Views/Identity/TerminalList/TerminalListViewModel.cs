/*
 * Holds the terminal rows shown by the terminal list dialog. The constructor starts with an empty
 * collection so bindings have something to show before Init. Init then builds one unselected row
 * for each entry of the adapter's device information and replaces the whole collection, which
 * raises a change notice for Terminals.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ScoutConfig.Common.MVVM;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views.Identity.TerminalList
{
    public class TerminalListViewModel : ViewModelBase
    {
        #region Variables
        private string _title;
        private ObservableCollection<UniqueTerminalIdViewModel> _terminals;
        #endregion
        #region Properties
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

        public ObservableCollection<UniqueTerminalIdViewModel> Terminals
        {
            get
            {
                return _terminals;
            }
            set
            {
                _terminals = value;
                OnPropertyChanged("Terminals");
            }
        }
        #endregion Properties
        public TerminalListViewModel()
        {
            _terminals = new ObservableCollection<UniqueTerminalIdViewModel>();
            Title = "Список терминалов";
        }
        /// <summary>
        /// A null adapter leaves the current list unchanged. Calling Init again discards the
        /// earlier rows together with their selection state.
        /// </summary>
        public void Init(LuaAdapter luaAdapter)
        {
            if (luaAdapter == null)
                return;

            List<UniqueTerminalIdViewModel> ts = new List<UniqueTerminalIdViewModel>();
            foreach (var di in luaAdapter.DevicesInformation)
            {
                ts.Add(new UniqueTerminalIdViewModel(di.Identificator));
            }
            // The list is built first and wrapped once, so the view gets a single notice for
            // Terminals rather than one per added row.
            Terminals = new ObservableCollection<UniqueTerminalIdViewModel>(ts);
        }
    }
}
