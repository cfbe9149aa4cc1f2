using System.Collections.Generic;
using System.IO;
using Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions;

namespace CanBase
{
    /// <summary>
    /// Common interface for all CanBase versions.
    /// </summary>
    internal interface ICanBaseParameter
    {
        /// <summary>
        /// Gets the version value.
        /// </summary>
        byte Version { get; }
        /// <summary>
        /// Models that can be chosen for this parameter. Both this list and SelectedModel have
        /// setters, so callers can replace either one.
        /// </summary>
        List<ICanBaseModel> AllowableModelDatas { get; set; }
        ICanBaseModel SelectedModel { get; set; }

        /// <summary>
        /// Gets the settings value for given model.
        /// </summary>
        string SelectedModelValue { get; }

        /// <summary>
        /// Builds a model from a settings string. SelectedModelValue is the settings string going
        /// the other way, from the selected model.
        /// </summary>
        ICanBaseModel ParseModelFromString(string value);
        /// <summary>
        /// Reads the data from stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void ReadFromStream(BinaryReader reader);

        /// <summary>
        /// Writes the data to stream.
        /// </summary>
        /// <param name="writer">The writer.</param>
        void WriteToStream(BinaryWriter writer);
    }
}
