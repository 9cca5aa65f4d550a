/*
 * Resolves the user a deployment acts for and swaps the access token used for it. SetAccessToken
 * returns the previous token through oldTokenHandle.
 */
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface ITargetUser
    {
        bool GetUser(out SecurityIdentifier sid);

        bool GetDeploymentUser(bool isDependency, out SecurityIdentifier sid);

        bool SetAccessToken(SafeAccessTokenHandle tokenHandle, out SafeAccessTokenHandle oldTokenHandle);

        bool GetAccessToken(out SafeAccessTokenHandle accessTokenHandle);
    }
}
