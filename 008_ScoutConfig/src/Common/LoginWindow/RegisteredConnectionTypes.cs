/*
 * Keeps one activator per ConnectionType in a registry shared through Instance. Registering a type
 * that is already present replaces the earlier activator. Unregistering removes whatever is stored
 * under that type, even if it is a different object. The public constructor can also make separate
 * registries that share nothing with Instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScoutConfig.Common.LoginWindow
{
    public class RegisteredConnectionTypes
    {
        #region Instance

        public static RegisteredConnectionTypes Instance
        {
            get { return InstanceFactory.Value; }
        }

        #endregion

        #region methods
        public void RegisterConnectionType(IConnectionTypeActivator connectionType)
        {
            // The indexer overwrites an existing key instead of throwing the way Add would.
            _connections[connectionType.ConnectionType] = connectionType;
        }

        public void UnRegisterConnectionType(IConnectionTypeActivator connectionType)
        {
            if (_connections.ContainsKey(connectionType.ConnectionType))
            {
                _connections.Remove(connectionType.ConnectionType);
            }
        }

        public List<IConnectionTypeActivator> GetConnectionTypes()
        {
            // Returns a new list copied from the values, so later register or unregister calls do
            // not change a list a caller already holds.
            return _connections.Values.ToList();
        }
        #endregion
        #region fields

        private readonly Dictionary<ConnectionType, IConnectionTypeActivator> _connections=new Dictionary<ConnectionType, IConnectionTypeActivator>();

        #endregion
        #region implementation of ctor
        public RegisteredConnectionTypes()
        {

        }
        #endregion
        #region Singleton implementation

        /// <summary>
        /// The true flag makes Lazy create only one instance, even if Instance is first read from
        /// several threads at once.
        /// </summary>
        private static readonly System.Lazy<RegisteredConnectionTypes> InstanceFactory =
            new System.Lazy<RegisteredConnectionTypes>(() => new RegisteredConnectionTypes(), true);
        #endregion
    }
}
