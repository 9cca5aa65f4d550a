using System;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Downloader;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Security;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// What an operation's plan and its items reach through GetService: the deployment log, the
    /// user the operation deploys for (with its token), and the download progress sink.
    /// </summary>
    public sealed class DeploymentServices : IDeploymentLogger, ITargetUser, IDownloadProgress, IDisposable
    {
        private readonly Guid manifestId;
        private readonly string userSid;
        private SafeAccessTokenHandle accessToken;
        private IExecutionPlan executionPlan;

        public DeploymentServices(Guid manifestId, string userSid, SafeAccessTokenHandle accessToken)
        {
            this.manifestId = manifestId;
            this.userSid = userSid;
            this.accessToken = accessToken;
        }

        public void SetExecutionPlan(IExecutionPlan executionPlan) => this.executionPlan = executionPlan;

        public void Log(int StatusCode, string Message, string source = "", string method = "", int lineNumber = 0)
        {
            if (StatusCode == DeploymentLogLevel.ERROR)
            {
                Logger.TraceSource.Error($"DEPLOYMENT LOG | {manifestId} | {Message}", source, method, lineNumber);
            }
            else
            {
                Logger.TraceSource.Information($"DEPLOYMENT LOG | {manifestId} | {Message}", source, method, lineNumber);
            }
        }

        /// <summary>
        /// The operation's user, or the user of its token (this process's, for an operation
        /// without a user).
        /// </summary>
        public bool GetUser(out SecurityIdentifier sid)
        {
            if (!string.IsNullOrEmpty(userSid))
            {
                return Sids.GetSid(userSid, out sid);
            }

            sid = null;
            return accessToken != null && accessToken.GetSid(out sid);
        }

        /// <summary>
        /// A dependency deploys for the same user as the app that pulled it in.
        /// </summary>
        public bool GetDeploymentUser(bool isDependency, out SecurityIdentifier sid) => GetUser(out sid);

        public bool SetAccessToken(SafeAccessTokenHandle tokenHandle, out SafeAccessTokenHandle oldTokenHandle)
        {
            oldTokenHandle = accessToken;
            accessToken = tokenHandle;
            return true;
        }

        /// <summary>
        /// A copy of the token, which the caller owns and closes.
        /// </summary>
        public bool GetAccessToken(out SafeAccessTokenHandle accessTokenHandle)
        {
            accessTokenHandle = null;
            if (accessToken == null || accessToken.IsInvalid)
            {
                return false;
            }

            return Tokens.DuplicateTokenEx(accessToken, Tokens.MAXIMUM_ALLOWED, IntPtr.Zero, Tokens.SecurityImpersonation, Tokens.TokenPrimary, out accessTokenHandle);
        }

        public void OnDownloadProgress(Guid contentId, long bytesTransferred, long bytesTotal, SourceType sourceType, string sourceUrl)
        {
            executionPlan?.GetCallback()?.OnDownloadProgress(executionPlan, contentId, bytesTransferred, bytesTotal, sourceType, sourceUrl);
        }

        public void Dispose()
        {
            accessToken?.Dispose();
            accessToken = null;
        }
    }
}
