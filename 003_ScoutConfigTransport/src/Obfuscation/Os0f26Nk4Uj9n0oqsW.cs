// Stand-in for the string decoder that an obfuscator put in the original build. The code keeps its
// hidden strings hidden: this class decodes nothing and gives back no text for any number.
namespace vSk26VJY2S419ugLd3
{
    internal static class Os0f26Nk4Uj9n0oqsW
    {
        internal static string MoskxlilI6(int index)
        {
            return string.Empty;
        }
    }
}
