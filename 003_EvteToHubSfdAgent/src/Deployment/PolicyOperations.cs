/*
 * Combinable flags with no zero member, so a cleared value has no named member.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    [Flags]
    public enum PolicyOperations
    {
        Install = 1,
        Uninstall = 2,
    }
}
