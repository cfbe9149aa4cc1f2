using System;
using System.Collections.Generic;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// A process-wide registry that is itself an IHelpService, and its ShowHelp forwards the
    /// request to each registered service in registration order. Registering a service that is
    /// already present does nothing, and unregistering one that is absent does nothing. All three
    /// operations take the same lock.
    /// </summary>
    public class HelpServiceRepository : IHelpService
    {
        #region Fields

        private List<IHelpService> _services = new List<IHelpService>();
        private object _syncObj = new object();

        #endregion Fields

        #region Properties

        private static Lazy<HelpServiceRepository> InstanceFactory
        {
            get; set;
        }

        public static HelpServiceRepository Instance
        {
            get { return InstanceFactory.Value; }
        }

        #endregion Properties

        #region Constructors

        static HelpServiceRepository()
        {
            // With thread safety set to true, Lazy creates the single instance once, even when
            // several threads first read Instance at the same time.
            InstanceFactory = new Lazy<HelpServiceRepository>(() => new HelpServiceRepository(), true);
        }

        #endregion Constructors

        #region Methods

        public void RegisterHelperService(IHelpService helpService)
        {
            lock (_syncObj)
            {
                if (!_services.Contains(helpService))
                    _services.Add(helpService);
            }
        }

        public void UnRegisterHelperService(IHelpService helpService)
        {
            lock (_syncObj)
            {
                if (_services.Contains(helpService))
                    _services.Remove(helpService);
            }
        }

        public void ShowHelp(HelpPageType pageType)
        {
            lock (_syncObj)
            {
                // The services are called while the lock is held. A service must not register or
                // unregister during its own ShowHelp call, because the list would change during
                // the foreach and the enumeration would throw.
                foreach (var service in _services)
                    service.ShowHelp(pageType);
            }
        }

        #endregion Methods
    }
}
