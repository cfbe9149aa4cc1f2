/*
 * Pairs a data type with the set of parameter capabilities it supports. The data type is fixed
 * once the object is created, while the capability set can be replaced.
 */
using System.Collections.Generic;
using Scout.Common.Enums;
using Scout.MT600.Configuration;

namespace Scout.MT600.Configuration
{
    public class DataTypeCapability
    {
        #region Ctor

        public DataTypeCapability(DataTypesWithCaption dataType)
        {
            DataType = dataType;
            // Starts with an empty capability list, so SupportedCapabilities is never null right
            // after construction.
            SupportedCapabilities = new ParametersCapabilities(new List<PortParameterType>());
        }

        #endregion

        #region Properties

        #region DataType

        /// <summary>
        /// DataType Property
        /// </summary>
        private DataTypesWithCaption dataType;

        public DataTypesWithCaption DataType
        {
            get { return dataType; }
            // The private setter means only the constructor assigns the data type.
            private set { dataType = value; }
        }

        #endregion

        #region SupportedCapabilities

        /// <summary>
        /// ParametersCapabilities Property
        /// </summary>
        private ParametersCapabilities supportedCapabilities;

        public ParametersCapabilities SupportedCapabilities
        {
            get { return supportedCapabilities; }
            set { supportedCapabilities = value; }
        }

        #endregion

        #endregion
    }
}
