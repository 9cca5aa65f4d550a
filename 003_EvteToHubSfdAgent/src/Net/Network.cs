/*
 * Reports whether a usable network is up, and lets a caller wait up to a timeout for availability
 * to return. The check first asks the platform for general availability, then requires at least
 * one interface that is up and is not loopback. If listing the interfaces throws, it falls back to
 * the platform's answer alone. The wait subscribes to the availability-changed event and ends
 * early only when an event reports the network as available. It always removes the handler before
 * running the check again.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Net
{
    public static class Network
    {
        public static bool GetIsNetworkAvailable()
        {
            Logger.TraceSource.Information($"GetIsNetworkAvailable: {NetworkInterface.GetIsNetworkAvailable()}");

            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Any(i =>
                        i.OperationalStatus == OperationalStatus.Up &&
                        i.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                }
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
            }

            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static async Task<bool> WaitForNetworkAvailabilityChangedAsync(int ms)
        {
            Logger.TraceSource.Information($"GetIsNetworkAvailable: {NetworkInterface.GetIsNetworkAvailable()}");

            var tcs = new TaskCompletionSource<bool>();

            NetworkAvailabilityChangedEventHandler handler = (s, e) =>
            {
                Logger.TraceSource.Information($"IsAvailable: {e.IsAvailable}");

                if (e.IsAvailable)
                {
                    tcs.TrySetResult(true);
                }
            };

            try
            {
                NetworkChange.NetworkAvailabilityChanged += handler;

                // Whether the event or the timeout ends the wait, the method's result comes from
                // the fresh check below, not from which task finished.
                await Task.WhenAny(tcs.Task, Task.Delay(ms)).SuppressContextFlow();
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
            }
            finally
            {
                NetworkChange.NetworkAvailabilityChanged -= handler;
            }

            return GetIsNetworkAvailable();
        }
    }
}
