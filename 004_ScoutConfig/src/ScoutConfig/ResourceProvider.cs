namespace ScoutConfig {
    /// <summary>
    ///   Provides with application resources.
    /// </summary>
    public class ResourceProvider {
        /// <summary>
        /// One shared instance backs every provider, so XAML bindings through separate providers
        /// all read the same resources.
        /// </summary>
        private static readonly ScoutConfig.Properties.Resources resources = new ScoutConfig.Properties.Resources();

        /// <summary>
        ///   Gets application resources.
        /// </summary>
        public ScoutConfig.Properties.Resources Resources {
            get { return resources; }
        }
    }
}
