/*
 * Turns an AnswerErrorCodes value into display text from the project's Resources class, with one
 * case for each of twelve named codes. Adding a code to the enum needs a case and a resource entry
 * here; otherwise the code is shown under its enum name.
 */
namespace Scout.MT600.Packs.Enums
{
    using System.Resources;
    using System.Runtime.CompilerServices;

    using Scout.MT600.Properties;

    public static class AnswerErrorCodesExtensions
    {
        /// <summary>
        /// The attribute tells the JIT not to inline this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this AnswerErrorCodes errCode)
        {
            // The case order does not matter: each code maps to exactly one resource string, and
            // C# rejects duplicate case labels, so no two cases can share a value.
            switch (errCode)
            {
                case AnswerErrorCodes.Ask:
                    {
                        return Resources.AnswerErrorCodes_Ask;
                    }

                case AnswerErrorCodes.Invalidparams:
                    {
                        return Resources.AnswerErrorCodes_InvalidParams;
                    }

                case AnswerErrorCodes.Nask:
                    {
                        return Resources.AnswerErrorCodes_Nask;
                    }

                case AnswerErrorCodes.NoData:
                    {
                        return Resources.AnswerErrorCodes_NoData;
                    }

                case AnswerErrorCodes.Unknown:
                    {
                        return Resources.AnswerErrorCodes_Uncknown;
                    }

                case AnswerErrorCodes.WrongPassword:
                    {
                        return Resources.AnswerErrorCodes_WrongPassword;
                    }

                case AnswerErrorCodes.CommandInProcessing:
                    {
                        return Resources.AnswerErrorCodes_CommandInProcessing;
                    }

                case AnswerErrorCodes.UnknownState:
                    {
                        return Resources.AnswerErrorCodes_UnknownState;
                    }

                case AnswerErrorCodes.ErrorInProcessing:
                    {
                        return Resources.AnswerErrorCodes_ErrorInProcessing;
                    }

                case AnswerErrorCodes.NoAnswer:
                    {
                        return Resources.AnswerErrorCodes_NoAnswer;
                    }

                case AnswerErrorCodes.SocketClosed:
                    {
                        return Resources.AnswerErrorCodes_SocketClosed;
                    }

                case AnswerErrorCodes.ResetNeeded:
                    {
                        return Resources.AnswerErrorCodes_ResetNeeded;
                    }

                // Any other value lands here; Enum.ToString gives its member name if it has one,
                // or its number, for example "42", if it has none.
                default:
                    {
                        return errCode.ToString();
                    }
            }
        }
    }
}
