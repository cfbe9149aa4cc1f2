namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    public partial class CanBaseV4
    {
        /// <summary>
        /// The field separator of a model's settings string, the one ParseModelFromString splits at.
        /// </summary>
        private const string ParamsString = ";";
    }
}
