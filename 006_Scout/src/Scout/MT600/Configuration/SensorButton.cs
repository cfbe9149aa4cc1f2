namespace Scout.MT600.Configuration
{
    /// <summary>
    /// This class implements the describing of one program sensor button
    /// with the corresponding script
    /// </summary>
    public class SensorButton
    {
        /// <summary>
        /// Returns the name of the button to user
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Returns the description of the button to user
        /// </summary>
        public string Tip { get; set; }
        /// <summary>
        /// Returns the text of the script assigned to button
        /// </summary>
        public string ScriptText { get; set; }
    }
}
