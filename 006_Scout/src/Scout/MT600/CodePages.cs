using System.Runtime.CompilerServices;
using System.Text;

namespace Scout.MT600
{
    internal static class CodePages
    {
        /// <summary>
        /// The packs read and write code page 1251 texts, which .NET serves only through its code
        /// pages provider.
        /// </summary>
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
