using System.Collections.Generic;
using ScoutConfig.SharedClasses;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;

namespace ScoutConfig.Common.Log.ViewModel
{
    /// <summary>
    /// Turns one received pack into styled log rows and appends them to the given list.
    /// </summary>
    public static class DataLogItemExtensions
    {
        public static void DataLogPartAndAddToBuilder(this List<DataLogItem> terminalLogBuilder, BasePack dPack)
        {
            string str = dPack.ToString();
           
            // Debug text is cut into groups of consecutive lines. A line ending in "!" is a
            // commentary line, and consecutive lines of the same kind share one row.
            if (dPack is DebugDataPack)
            {
                // CR is mapped to LF, so a CRLF pair only yields an extra empty piece, which is
                // skipped below.
                string[] arr = str.Replace('\r', '\n').Split('\n');

                List<string> container = new List<string>();

                string buffer = "";
                foreach (string p in arr)
                {
                    if (p != string.Empty)
                    {
                        if (p.Substring(p.Length - 1) == "!")
                        {
                            // While the buffer is empty or holds commentary lines, keep adding to
                            // it; otherwise flush the plain group first.
                            if (buffer.Length == 0 || buffer.Substring(buffer.Length - 2) == "!\n")
                            {
                                buffer = buffer + p + '\n';
                            }
                            else
                            {
                               container.Add(buffer);
                                buffer = p + '\n';
                            }
                         }
                        else
                        {
                            // A plain line after a commentary group starts a new group.
                            if ((buffer.Length > 2) && buffer.Substring(buffer.Length - 2) == "!\n")
                            {
                                container.Add(buffer);
                                buffer = p + '\n';
                            }
                            else
                            {
                                buffer = buffer + p + '\n';
                            }
                        }

                    }
                }

               

                // Only the last group loses its trailing newline; earlier groups keep it.
                if (buffer != string.Empty)
                {
                    container.Add(buffer.Substring(buffer.Length - 1) == "\n" ? buffer.Substring(0, buffer.Length - 1) : buffer);
                }

                // Example: the lines "a", "b!", "c!", "d" give "a\n" as plain, "b!\nc!\n" as
                // commentary and "d" as plain.
                foreach (string c in container)
                {
                    // Appending a newline lets a group whose last line has no trailing newline
                    // still match.
                    if ((c + '\n').Contains("!\n") || (c + '\r').Contains("!\r"))
                    {
                        terminalLogBuilder.Add(new DataLogItem(c, LogTypes.CommentaryLine));
                    }
                    else
                        if (dPack.IsClearPack)
                    {
                        terminalLogBuilder.Add(new DataLogItem(c, LogTypes.ClearTransparentRow));
                    }
                    else
                    {
                        terminalLogBuilder.Add(new DataLogItem(c, LogTypes.ClearTransparentRow));
                    }
                }

            }
            else
            {
                // Packs from this local sender skip the type-based colouring.
                if (dPack.LocalSender == 9)
                {
                    terminalLogBuilder.Add(new DataLogItem(str, LogTypes.ClearTransparentRow));
                    return;
                }

                // The pack types and answer codes of this switch belong to another version of the
                // protocol; the MT-600 packs of Scout.MT600 all take the default row.
#if PACK_TYPE_OTHER_VERSION
                switch (dPack.Type)
                {
                    case PackType.ReadEnergyProfileRequested:
                    case PackType.ReadEnergyProfileRequestedPart:
                    case PackType.SummerWinterTimeSwitchParamsReceived:
                    case PackType.RequestIEC:
                    case PackType.HardwareCommandReply:
                    case PackType.ReadEEPorFlashResult:
                        terminalLogBuilder.Add(new DataLogItem(str, LogTypes.GreenRow));
                        break;
                    case PackType.RequestDeviceNumber:
                        terminalLogBuilder.Add(new DataLogItem(str, LogTypes.YellowRow));
                        break;
                    // The row style follows the answer's error code. Packs of this type that are
                    // not answers get the default style.
                    case PackType.AcceptParams:
                        if (dPack is AnswerPack)
                        {
                            switch ((dPack as AnswerPack).ErrCode)
                            {
                                case AnswerErrorCodes.ErrorCode0:
                                    terminalLogBuilder.Add(new DataLogItem(str, LogTypes.AnswerAcceptParam0));
                                    break;
                                case AnswerErrorCodes.ErrorCode2:
                                    terminalLogBuilder.Add(new DataLogItem(str, LogTypes.AnswerAcceptParam1));
                                    break;
                                default:
                                    terminalLogBuilder.Add(new DataLogItem(str, LogTypes.AnswerAcceptParam2));
                                    break;
                            }
                        }
                        else
                        {
                            terminalLogBuilder.Add(new DataLogItem(str));
                        }
                        break;
                    case PackType.NoData:
                        terminalLogBuilder.Add(new DataLogItem(str));
                        break;
                    default:
                        terminalLogBuilder.Add(new DataLogItem(str));
                        break;
                }
#else
                terminalLogBuilder.Add(new DataLogItem(str));
#endif
            }
           
        }
    }
}
