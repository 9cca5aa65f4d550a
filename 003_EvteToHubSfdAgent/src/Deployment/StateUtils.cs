/*
 * Resolves which SID a deployment state record belongs to, then opens that record through the
 * state store. GetUserSid takes the SID from the context. When the context has none, it falls back
 * to the system SID for the parent app and to the targeted user SID for other apps. The
 * GetDeploymentRecord overloads open the record keyed by the app id under a SID. The overload that
 * also returns a name first reads the app's Name from the shared AppManifests record.
 * GetDepenndencyAppRecord looks in the system store only for a non-parent state owned by a named,
 * non-system user.
 */
using System;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Security;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class StateUtils
    {
        private readonly IStateStore stateStore;

        private readonly Sids sids;

        public StateUtils(IStateStore stateStore, Sids sids)
        {
            this.stateStore = stateStore;
            this.sids = sids;
        }

        /// <summary>
        /// Get the sid target for state writes and reads
        /// </summary>
        /// <param name="context"></param>
        /// <param name="appId"></param>
        /// <param name="isParentApp"></param>
        /// <returns></returns>
        public string GetUserSid(OperationContext context, Guid appId, out bool isParentApp)
        {
            // The app counts as the parent only when its id equals the context's manifest id, so a
            // dependency with any other id gets false.
            isParentApp = context.ManifestId == appId;

            // all of these api cannot run at the user when invoked by UTM
            string sid = context.UserSid;
            // A non-empty context SID is used as it is; only a null or empty one triggers the
            // fallbacks below.
            if (String.IsNullOrEmpty(sid))
            {
                if (isParentApp)
                {
                    sid = Sids.GetSystemSid();
                }
                else
                {
                    // If no targeted user can be found, the state goes to the system account
                    // instead of failing.
                    if (!sids.GetTargetedUserSid(out sid))
                    {
                        Logger.TraceSource.Warning("GetTargetedUserSid failed. Using System.");
                        sid = Security.Sids.System.ToString();
                    }
                }
            }

            return sid;
        }

        public bool GetDepenndencyAppRecord(Guid dmId, string userSid, bool isParentState, out IStateRecord appRecord)
        {
            // The && chain short-circuits, so the system-store lookup runs only after the other
            // three checks pass; in every other case appRecord is null and false is returned.
            if (!isParentState && !String.IsNullOrEmpty(userSid) && !Sids.IsSystemSid(userSid) && GetDeploymentRecord(Sids.GetSystemSid(), dmId, out appRecord))
            {
                return true;
            }

            appRecord = null;
            return false;
        }

        public bool GetDeploymentRecord(string userSid, Guid recordId, out IStateRecord userAppRecord)
        {
            // Opens read-only and never creates a missing record.
            return GetDeploymentRecord(userSid, recordId, true, false, out userAppRecord);
        }

        public bool GetDeploymentRecord(string userSid, Guid recordId, bool readOnly, bool create, out IStateRecord userAppRecord)
        {
            userAppRecord = null;

            try
            {
                // A null or empty SID maps to the system SID, so callers may pass no user at all.
                var sid = string.IsNullOrEmpty(userSid) ? Sids.GetSystemSid() : userSid;

                if (!stateStore.OpenRecord(sid, recordId.AsString(false), readOnly, create, out userAppRecord))
                {
                    Logger.TraceSource.Warning($"OpenRecord('{userSid}', {recordId}) failed.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Store exceptions are logged and turned into false, so callers only need to check
                // the return value.
                Logger.TraceSource.Critical(ex);
                return false;
            }

            return true;
        }

        public bool GetDeploymentRecord(string userSid, Guid recordId, bool readOnly, bool create, out string appName, out IStateRecord userAppRecord)
        {
            appName = null;
            userAppRecord = null;

            try
            {
                // readOnly and create are also applied to the global manifest record, so create
                // set to true can add an AppManifests entry.
                if (!stateStore.OpenRecord(@"AppManifests", recordId.AsString(false), readOnly, create, out IStateRecord globalAppRecord))
                {
                    return false;
                }

                // The manifest record is disposed before the user record is opened. If Name is
                // missing, the user record is never opened.
                using (globalAppRecord)
                {
                    if (!globalAppRecord.GetValue("Name", out appName))
                    {
                        Logger.TraceSource.Error($"ReadString('Name') failed.");
                        return false;
                    }
                }

                return GetDeploymentRecord(userSid, recordId, readOnly, create, out userAppRecord);
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Critical(ex);
                return false;
            }
        }
    }
}
