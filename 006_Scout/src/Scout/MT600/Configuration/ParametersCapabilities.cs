using System.Collections.Generic;
using System.Xml.Serialization;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Implements help class for List of PortParameterType
    /// </summary>
    public class ParametersCapabilities
    {
        #region ctor

        /// <summary>
        /// Initializes an instance of ParametersCapabilities
        /// </summary>
        /// <param name="parameters">The List of the <seealso cref="PortParameterType">PortParameterType</seealso> type</param>
        public ParametersCapabilities( List<PortParameterType> parameters )
        {
            // The list is stored as given, not copied, so later changes by the caller show through
            // Parameters; a null argument is kept as null.
            Parameters = parameters;
        }

        #endregion //ctor

        #region public properties

        /// <summary>
        /// The private setter means only the constructor assigns the list.
        /// </summary>
        public List<PortParameterType> Parameters { get; private set; }

        #endregion //public properties
    } //ParametersCapabilities
}
