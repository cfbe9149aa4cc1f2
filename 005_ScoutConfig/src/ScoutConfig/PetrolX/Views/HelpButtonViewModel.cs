/*
 * Exposes a command that asks the injected help service to show the page held in PageType.
 * PageType is read when the command runs, so a change to it affects the next press.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.PetrolX.Views
{
    public class HelpButtonViewModel : ViewModelBase
    {
        #region Fields

        private readonly IHelpService _helpService;

        #endregion Fields

        #region Properties

        public DelegateCommand HelpCommand
        {
            get; private set;
        }

        #endregion Properties

        #region Constructors

        public HelpButtonViewModel(IHelpService helpService)
        {
            _helpService = helpService;
            HelpCommand = new DelegateCommand(ShowHelp);
        }

        #endregion Constructors

        #region Properties

        public HelpPageType PageType
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods

        private void ShowHelp()
        {
            _helpService.ShowHelp(PageType);
        }

        #endregion Methods
    }
}
