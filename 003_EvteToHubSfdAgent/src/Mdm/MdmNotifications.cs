/*
 * Starts an OMA-DM management session carrying an alert and waits for it to reach a target state.
 * The alert fields are filled in and a session is opened through OmaDmApi. OmaDmGetInitiationInfo
 * is then polled once per second until SessionState reads 5, a call fails, or the 120-second
 * timeout or the caller's token fires. A non-zero session handle is then closed, and the result is
 * true when the last status code is 0.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Mdm;

public static class MdmNotifications
{
    public static async Task<bool> SendMdmNotificationAsync(string mdmAccount, string alertType, string alertSource, string alertData, uint status)
    {
        // Passes CancellationToken.None, so only the internal 120-second timeout can end the wait.
        return await SendMdmNotificationAsync(mdmAccount, alertType, alertSource, alertData, status, CancellationToken.None).SuppressContextFlow();
    }

    public static async Task<bool> SendMdmNotificationAsync(string mdmAccount, string alertType, string alertSource, string alertData, uint status, CancellationToken cancellationToken)
    {
        // Defaulted so the log after the loop can read SessionState even when the loop body never
        // runs, e.g. with a token already canceled.
        OmaDmInitiationInfo initiationInfo = default;

        OmaDmAlertInfo alertInfo = default;
        Logger.TraceSource.Information($"AccountId: {mdmAccount}, AlertType: {alertType}, AlertSource: {alertSource}, AlertData: {alertData}, Status: {status}");
        alertInfo.EventType = 1224u;
        alertInfo.AlertType = alertType;
        alertInfo.AlertSource = alertSource;
        alertInfo.AlertData = alertData;
        alertInfo.AlertDataFormat = 0u;
        alertInfo.Mark = 5u;
        alertInfo.Correlator = string.Empty;
        alertInfo.StatusCode = status;

        nint sess;

        // A non-zero hr skips polling but still reaches the close step and makes the method return
        // false.
        int hr = OmaDmApi.OmaDmInitiateSessionEx(mdmAccount, alertInfo, out sess);
        if (hr != 0)
        {
            Logger.TraceSource.Error($"OmaDmInitiateSessionEx failed, hr={hr}");
        }
        else
        {
            Logger.TraceSource.Information($"Commencing initiation loop");

            // Cancellation token for total call time
            var connectTimeoutInMilliseconds = 120 * 1000;
            using var timeoutTokenSource = new CancellationTokenSource();
            timeoutTokenSource.CancelAfter(connectTimeoutInMilliseconds);

            // The linked token fires when either source does: 120 × 1000 = 120000 ms, so about 120
            // one-second polls at most.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, cancellationToken);
            try
            {
                while (linkedCts.IsCancellationRequested == false)
                {
                    hr = OmaDmApi.OmaDmGetInitiationInfo(sess, out initiationInfo);
                    if (hr != 0)
                    {
                        Logger.TraceSource.Error($"OmaDmGetInitiationInfo failed, hr={hr}");
                        break;
                    }

                    if (initiationInfo.SessionState == 5u)
                    {
                        hr = 0;
                        break;
                    }

                    // Delay on the linked token throws TaskCanceledException when either token
                    // fires; it is caught below so the session still gets closed.
                    await Task.Delay(1000, linkedCts.Token).SuppressContextFlow();
                }
            }
            catch (TaskCanceledException)
            {
                Logger.TraceSource.Warning($"TaskCanceled");
            }
            Logger.TraceSource.Information($"Initiation loop complete, SessionState: {initiationInfo.SessionState}.");
        }

        // Reached on every path, including initiation failure, because a zero handle is skipped.
        if (sess != IntPtr.Zero)
        {
            OmaDmApi.OmaDmCloseSession(sess);
        }

        return hr == 0;
    }
}
