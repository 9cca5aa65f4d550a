/*
 * Sets access rules on the agent's folders and on events shared with user sessions. Each method
 * builds its change inside a lambda that Apply runs, so every failure becomes a logged false and
 * no exception reaches the caller. Directory rules are added to the folder's existing list, while
 * the event's list is built from scratch.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Security
{
    public interface IAccessControl
    {
        /// <summary>
        /// SYSTEM and Administrators get full control, and sid (when given) read access; protect
        /// stops the folder inheriting its parent's rules.
        /// </summary>
        bool SetDirectorySecurity(DirectoryInfo directory, SecurityIdentifier sid, bool protect);

        /// <summary>
        /// Removes sid's rules; protect set to false lets the folder inherit again.
        /// </summary>
        bool ResetDirectorySecurity(DirectoryInfo directory, SecurityIdentifier sid, bool protect);

        /// <summary>
        /// Lets authenticated users wait on and signal the event.
        /// </summary>
        bool SetEventSecurity(EventWaitHandle eventWaitHandle);
    }

    /// <summary>
    /// Access rules of the agent's folders and events. Where the platform keeps no access lists
    /// (PlatformNotSupportedException) there is nothing to set, and the call succeeds.
    /// </summary>
    public class AccessControl : IAccessControl
    {
        /// <summary>
        /// Well-known SIDs, created once; a null domain SID is enough for these types.
        /// </summary>
        private static readonly SecurityIdentifier Administrators = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
        private static readonly SecurityIdentifier AuthenticatedUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);

        public bool SetDirectorySecurity(DirectoryInfo directory, SecurityIdentifier sid, bool protect)
        {
            return Apply($"SetDirectorySecurity({directory?.FullName})", () =>
            {
                // A null directory throws here inside the lambda, and Apply turns that into false.
                var security = directory.GetAccessControl();
                // With preserveInheritance false, protecting drops inherited rules rather than
                // copying them as explicit ones; protect false leaves inheritance on.
                security.SetAccessRuleProtection(protect, false);
                // Container and object inheritance with no propagation flags make each rule cover
                // the folder, its subfolders and its files.
                var inherit = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                security.AddAccessRule(new FileSystemAccessRule(Sids.System, FileSystemRights.FullControl, inherit, PropagationFlags.None, AccessControlType.Allow));
                security.AddAccessRule(new FileSystemAccessRule(Administrators, FileSystemRights.FullControl, inherit, PropagationFlags.None, AccessControlType.Allow));
                if (sid != null)
                {
                    // ReadAndExecute lets the user read and list the folder but not write to it.
                    security.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.ReadAndExecute, inherit, PropagationFlags.None, AccessControlType.Allow));
                }

                directory.SetAccessControl(security);
            });
        }

        public bool ResetDirectorySecurity(DirectoryInfo directory, SecurityIdentifier sid, bool protect)
        {
            return Apply($"ResetDirectorySecurity({directory?.FullName})", () =>
            {
                var security = directory.GetAccessControl();
                if (sid != null)
                {
                    // Only sid's explicit rules are purged; rules it gets by inheritance from a
                    // parent stay.
                    security.PurgeAccessRules(sid);
                }

                // Protection is changed after the purge, so with protect false the inherited rules
                // return in the same write.
                security.SetAccessRuleProtection(protect, false);
                directory.SetAccessControl(security);
            });
        }

        public bool SetEventSecurity(EventWaitHandle eventWaitHandle)
        {
            return Apply("SetEventSecurity", () =>
            {
                // A new, empty security object, so the event ends with exactly these two rules and
                // Administrators get none.
                var security = new EventWaitHandleSecurity();
                security.AddAccessRule(new EventWaitHandleAccessRule(Sids.System, EventWaitHandleRights.FullControl, AccessControlType.Allow));
                // Synchronize lets users wait on the event, and Modify lets them set or reset it.
                security.AddAccessRule(new EventWaitHandleAccessRule(AuthenticatedUsers, EventWaitHandleRights.Synchronize | EventWaitHandleRights.Modify, AccessControlType.Allow));
                eventWaitHandle.SetAccessControl(security);
            });
        }

        private static bool Apply(string operation, Action apply)
        {
            try
            {
                apply();
                return true;
            }
            catch (PlatformNotSupportedException)
            {
                // Platforms without access lists count as success.
                Logger.TraceSource.Warning($"{operation}: no access lists on this platform.");
                return true;
            }
            catch (Exception ex)
            {
                // Any other failure, including a null argument, is logged with the full exception
                // and reported as false.
                Logger.TraceSource.Error($"{operation}: {ex}");
                return false;
            }
        }
    }
}
