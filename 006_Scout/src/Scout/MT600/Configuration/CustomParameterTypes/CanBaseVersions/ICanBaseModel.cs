using System;

namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    /// <summary>
    /// Vehicle model from the CAN base.
    /// </summary>
    public interface ICanBaseModel
    {
        Guid ModelId { get; }
        string ModelName { get; }
        string ToString();
        /// <summary>
        /// Clone returns the interface type, so callers get an ICanBaseModel rather than the
        /// concrete model class.
        /// </summary>
        ICanBaseModel Clone();
    }
}
