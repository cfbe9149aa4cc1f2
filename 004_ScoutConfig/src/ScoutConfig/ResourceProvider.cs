namespace ScoutConfig {
    /// <summary>
    ///   Provides with application resources.
    /// </summary>
    public class ResourceProvider {
        /// <summary>
        /// One shared instance backs every provider, so XAML bindings through separate providers
        /// all read the same resources.
        /// </summary>
        private static readonly ScoutConfig.Main.Properties.Resources resources = new ScoutConfig.Main.Properties.Resources();

        /// <summary>
        ///   Gets application resources.
        /// </summary>
        public ScoutConfig.Main.Properties.Resources Resources {
            get { return resources; }
        }
    }
}
