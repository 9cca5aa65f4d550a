/*
 * Plugin bit flags. ArchitectureWoW64 is the only bit, and Default means no bit is set.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    [Flags]
    public enum PluginFlags
    {
        Default = 0,
        ArchitectureWoW64 = 1,
    }
}
