/*
 * Gives resource action outcomes and kinds with upper-case member names starting at 1, so the
 * default 0 matches no member.
 */
using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Resource
{
    [Serializable]
    public enum ResourceActionStatus
    {
        COMPLETED = 1,
        FAILED = 2,
        HELD = 3,
    }

    [Serializable]
    public enum ResourceActionType
    {
        INSTALL = 1,
        REMOVE = 2,
    }
}
