// Stand-in for the string decoder that an obfuscator put in the original build under this name.
// The code keeps its hidden strings hidden: this class decodes nothing and gives back no text.
namespace ScoutConfig.Transport.Core
{
    internal static class ConfigurationManager
    {
        internal static string LoadConfig(int index)
        {
            return string.Empty;
        }
    }
}
