/*
 * One selectable row in the terminal list: a terminal id plus a selection flag that starts false.
 * The dialog reads TerminalId from the selected rows when the select button is pressed.
 */
using ScoutConfig.Common.MVVM;
using Scout.Common.Libraries.Data;

namespace ScoutConfig.ControlsExtensions.Views.Identity.TerminalList
{
    public class UniqueTerminalIdViewModel : ViewModelBase
    {
        #region Variables
        private UniqueTerminalId _terminalId;
        private bool _isSelected;
        #endregion Variables
        #region Properties
        /// <summary>
        /// Unlike IsSelected, this setter raises no change notice, so bindings are not told when
        /// the id is replaced.
        /// </summary>
        public UniqueTerminalId TerminalId
        {
            get => _terminalId;
            set => _terminalId = value;
        }
        /// <summary>
        /// Raises a change notice, so the header checkbox handlers that set it show in the bound cells.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        #endregion Properties

        public UniqueTerminalIdViewModel(UniqueTerminalId terminalId)
        {
            TerminalId = terminalId;
            IsSelected = false;
        }
    }
}
