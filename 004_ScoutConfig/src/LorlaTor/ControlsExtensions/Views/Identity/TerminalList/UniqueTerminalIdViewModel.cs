using ScoutConfig.Common.MVVM;
using Scout.Common.Libraries.Data;

namespace ScoutConfig.ControlsExtensions.Views.Identity.TerminalList
{
    /// <summary>
    /// One grid row: a terminal id plus whether the user ticked it.
    /// </summary>
    public class UniqueTerminalIdViewModel : ViewModelBase
    {
        #region Variables
        private UniqueTerminalId _terminalId;
        private bool _isSelected;
        #endregion Variables
        #region Properties
        public UniqueTerminalId TerminalId
        {
            get => _terminalId;
            set => _terminalId = value;
        }
        /// <summary>
        /// Raises no change notice, so code that sets it, like the header checkbox handlers, is not
        /// reflected by bound cells until they are rebuilt.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => _isSelected = value;
        }
        #endregion Properties

        public UniqueTerminalIdViewModel(UniqueTerminalId terminalId)
        {
            TerminalId = terminalId;
            IsSelected = false;
        }
    }
}
