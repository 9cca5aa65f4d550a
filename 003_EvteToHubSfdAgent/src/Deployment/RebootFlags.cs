/*
 * Reboot bit flags on a uint. Values start at 2, and no member has the value 1.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    [Flags]
    public enum RebootFlags : uint
    {
        None = 0,
        Now = 2,
        WorkHours = 4,
        Auto = 8,
    }
}
