/*
 * Marked obsolete; adds nothing to EventPack's layout, reading or text.
 */
using System;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
    [Obsolete]
    public class EventsLogPack : EventPack
    {
    }
}
