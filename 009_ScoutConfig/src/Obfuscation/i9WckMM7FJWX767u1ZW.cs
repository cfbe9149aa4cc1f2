// Stand-in for the string decoder that an obfuscator put in the original build of the program
// (the 004 converters call it for their image paths). The code keeps its hidden strings hidden:
// this class decodes nothing and gives back no text for any number.
namespace jwdeUOMX0Jl2rl7tdh1
{
    internal static class i9WckMM7FJWX767u1ZW
    {
        internal static string pUAoq95LOX(int index)
        {
            return string.Empty;
        }
    }
}
