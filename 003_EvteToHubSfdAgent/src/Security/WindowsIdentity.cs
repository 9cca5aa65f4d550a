using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Security
{
    public interface IWindowsIdentity
    {
        /// <summary>
        /// A primary copy of the token; throws when it can't be made.
        /// </summary>
        SafeAccessTokenHandle CreateElevatedUserTokenUnsafe(SafeAccessTokenHandle token);

        /// <summary>
        /// The elevated token linked to a filtered one; false when there is none.
        /// </summary>
        bool GetElevatedToken(SafeAccessTokenHandle token, ref SafeAccessTokenHandle linkedToken);

        bool GetCurrentProcessSid(out SecurityIdentifier sid);

        bool GetCurrentProcessSid(TokenAccessLevels access, out SecurityIdentifier sid);

        /// <summary>
        /// For a user SID, that user's logged-on token; for none, this process's token.
        /// </summary>
        bool GetUserOrProcessSid(string userSid, ref SecurityIdentifier sid, ref SafeAccessTokenHandle token);

        /// <summary>
        /// True when the user is logged on; sid is the parsed SID either way.
        /// </summary>
        bool QueryUserLoggedOn(string userSid, out SecurityIdentifier sid);
    }

    /// <summary>
    /// Token and SID queries of this process and its users.
    /// </summary>
    public class WindowsIdentity : IWindowsIdentity
    {
        public static bool GetProcessToken(TokenAccessLevels access, ref SafeAccessTokenHandle token)
        {
            if (!Tokens.OpenProcessToken(Tokens.GetCurrentProcess(), (uint)access, out var processToken))
            {
                Logger.TraceSource.Error($"OpenProcessToken failed: {Marshal.GetLastWin32Error()}");
                return false;
            }

            token = processToken;
            return true;
        }

        public SafeAccessTokenHandle CreateElevatedUserTokenUnsafe(SafeAccessTokenHandle token)
        {
            if (!Tokens.DuplicateTokenEx(token, Tokens.MAXIMUM_ALLOWED, IntPtr.Zero, Tokens.SecurityImpersonation, Tokens.TokenPrimary, out var duplicate))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return duplicate;
        }

        public bool GetElevatedToken(SafeAccessTokenHandle token, ref SafeAccessTokenHandle linkedToken)
        {
            var buffer = Marshal.AllocHGlobal(IntPtr.Size);
            try
            {
                if (!Tokens.GetTokenInformation(token, Tokens.TokenLinkedToken, buffer, IntPtr.Size, out _))
                {
                    return false;
                }

                linkedToken = new SafeAccessTokenHandle(Marshal.ReadIntPtr(buffer));
                return !linkedToken.IsInvalid;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public bool GetCurrentProcessSid(out SecurityIdentifier sid) => GetCurrentProcessSid(TokenAccessLevels.Query, out sid);

        public bool GetCurrentProcessSid(TokenAccessLevels access, out SecurityIdentifier sid)
        {
            sid = null;
            SafeAccessTokenHandle token = null;
            if (!GetProcessToken(access, ref token))
            {
                return false;
            }

            using (token)
            {
                return token.GetSid(out sid);
            }
        }

        public bool GetUserOrProcessSid(string userSid, ref SecurityIdentifier sid, ref SafeAccessTokenHandle token)
        {
            if (string.IsNullOrEmpty(userSid))
            {
                return GetProcessToken(TokenAccessLevels.AllAccess, ref token) && token.GetSid(out sid);
            }

            if (!Sids.GetSid(userSid, out var requested) || !requested.QueryUserLoggedOnToken(out var userToken))
            {
                Logger.TraceSource.Error($"User {userSid} is not logged on.");
                return false;
            }

            sid = requested;
            token = userToken;
            return true;
        }

        public bool QueryUserLoggedOn(string userSid, out SecurityIdentifier sid)
        {
            if (!Sids.GetSid(userSid, out sid) || !sid.QueryUserLoggedOnToken(out var token))
            {
                return false;
            }

            token.Dispose();
            return true;
        }
    }
}
