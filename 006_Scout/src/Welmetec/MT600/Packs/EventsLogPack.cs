using System;
using Welmetec.Common.Converting.Bytes;

namespace Welmetec.MT600.Packs
{
    /// <summary>
    /// Adds nothing to EventPack and is marked obsolete.
    /// </summary>
    [Obsolete]
    public class EventsLogPack : EventPack
    {
    }
}
