/*
 * Extensions that map between SIDs and access tokens. QueryUserLoggedOnToken walks the
 * terminal-services sessions and uses GetSid to find the active one whose token belongs to the
 * given user.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;

namespace EvteTo.Hub.SfdAgent.Security
{
    public static class SidExtensions
    {
        public static bool IsSystemSid(this SecurityIdentifier sid) => sid != null && sid.IsWellKnown(WellKnownSidType.LocalSystemSid);

        public static bool IsValid(this SecurityIdentifier sid) => sid != null && Sids.IsValid(sid.Value);

        /// <summary>
        /// The token of the user's active session; false when the user isn't logged on.
        /// </summary>
        public static bool QueryUserLoggedOnToken(this SecurityIdentifier sid, out SafeAccessTokenHandle token)
        {
            token = null;
            // IntPtr.Zero means the local server; 0 and 1 are the reserved value and version the
            // API expects.
            if (!Tokens.WTSEnumerateSessions(IntPtr.Zero, 0, 1, out var sessions, out var count))
            {
                Logger.TraceSource.Error($"WTSEnumerateSessions failed: {Marshal.GetLastWin32Error()}");
                return false;
            }

            try
            {
                // Sessions come back as a packed array, so each entry is read at offset i times
                // the struct size.
                var size = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                for (var i = 0; i < count; i++)
                {
                    var session = (WTS_SESSION_INFO)Marshal.PtrToStructure(sessions + i * size, typeof(WTS_SESSION_INFO));
                    // Sessions that aren't active are skipped, as are those whose token can't be
                    // obtained.
                    if (session.State != Tokens.WTSActive || !Tokens.WTSQueryUserToken(session.SessionId, out var userToken))
                    {
                        continue;
                    }

                    if (userToken.GetSid(out var userSid) && userSid == sid)
                    {
                        // The first active session of that user wins; the caller owns the returned
                        // token and must dispose it.
                        token = userToken;
                        return true;
                    }

                    // Tokens of other users are released at once.
                    userToken.Dispose();
                }

                return false;
            }
            finally
            {
                // The session array is freed on every path, including after a match.
                Tokens.WTSFreeMemory(sessions);
            }
        }

        /// <summary>
        /// The user SID of a token.
        /// </summary>
        public static bool GetSid(this SafeAccessTokenHandle token, out SecurityIdentifier sid)
        {
            sid = null;
            if (token == null || token.IsInvalid)
            {
                return false;
            }

            // This first call only sizes the buffer; its failure is expected and ignored, and a
            // zero length means the token can't be read.
            Tokens.GetTokenInformation(token, Tokens.TokenUser, IntPtr.Zero, 0, out var length);
            if (length <= 0)
            {
                return false;
            }

            var buffer = Marshal.AllocHGlobal(length);
            try
            {
                if (!Tokens.GetTokenInformation(token, Tokens.TokenUser, buffer, length, out _))
                {
                    return false;
                }

                // TOKEN_USER starts with the pointer to the SID.
                sid = new SecurityIdentifier(Marshal.ReadIntPtr(buffer));
                return true;
            }
            finally
            {
                // SecurityIdentifier has already read the SID into managed memory, so the buffer
                // can be freed.
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
