/*
 * Maps a VoiceStatus to display text from the project's Resources class for
 * VoiceCallDataPack.ToShortString; each of the four defined members has its own entry.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Runtime.CompilerServices;

    using Scout.MT600.Properties;
    
    using VoiceStatus = Scout.MT600.Packs.DataPacks.VoiceCallDataPack.VoiceStatus;

    public static class VoiceCallStatusExtension
    {
        /// <summary>
        /// The attribute keeps the JIT from inlining the method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this VoiceStatus status)
        {
            switch (status)
            {
                case VoiceStatus.ConversationEnds:
                    {
                        return Resources.VoiceCallStatus_ConverstationEnds;
                    }

                case VoiceStatus.ConversationStarts:
                    {
                        return Resources.VoiceCallStatus_ConversationStarts;
                    }

                case VoiceStatus.InputCall:
                    {
                        return Resources.VoiceCallStatus_InputCall;
                    }

                case VoiceStatus.OutputCall:
                    {
                        return Resources.VoiceCallStatus_OutputCall;
                    }

                // Only values outside the four members reach this, such as a status byte of 7 read
                // off the wire, and Enum.ToString then yields "7".
                default:
                    {
                        return status.ToString();
                    }
            }
        }
    }
}
