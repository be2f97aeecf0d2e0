/*
 * Bit flags combined with OR, so Runnable | Configurable is 0x0006; Dummy is zero and means no
 * flag.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Plugins
{
    [Flags]
    public enum PluginType
    {
        Dummy           = 0x0000,
        Runnable        = 0x0002,
        Configurable    = 0x0004,
        IEPlugin        = 0x0008
    }
}
