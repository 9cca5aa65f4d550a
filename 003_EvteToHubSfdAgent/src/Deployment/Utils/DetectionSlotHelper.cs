/*
 * Manages detection slots. A global NextDetectionSlot counter is kept in settings and cycles
 * through 0 to 23. Each app also gets a slot derived from its id, which is stored in that app's
 * state record. RetrieveNextDetectionSlot reads the counter and seeds it with 0 when it is absent.
 * UpdateNextDetectionSlot advances the counter and requires it to exist already, so retrieval must
 * run first. GenerateAppDetectionSlot computes the app's slot and writes it under the given SID.
 */
using System;

using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;

namespace EvteTo.Hub.SfdAgent.Deployment.Utils
{
    public class DetectionSlotHelper : IDetectionSlotHelper
    {
        private ISettings settings;
        private IStateStore stateStore;

        public DetectionSlotHelper(ISettings settings, IStateStore stateStore)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.stateStore = stateStore ?? throw new ArgumentNullException(nameof(stateStore));
        }

        public bool RetrieveNextDetectionSlot(out int nextDetectionSlot)
        {
            // A missing value is seeded as 0 so that later updates can find it. The out value
            // stays 0 even when that write fails and false is returned.
            if (!this.settings.GetValue<int>(@"NextDetectionSlot", out nextDetectionSlot))
            {
                nextDetectionSlot = 0;

                if (!settings.SetValue<int>("NextDetectionSlot", nextDetectionSlot))
                {
                    Logger.TraceSource.Error("Failed to create NextDetectionSlot in registry.");
                    return false;
                }

                Logger.TraceSource.Information("Created NextDetectionSlot in registry and initialized it with 0.");
            }

            return true;
        }

        public bool UpdateNextDetectionSlot()
        {
            int nextDetectionSlot;

            // Unlike retrieval, this path does not create a missing counter; it returns false
            // instead.
            if (this.settings.GetValue<int>(@"NextDetectionSlot", out nextDetectionSlot))
            {
                // For example, 23 becomes 0, and -5 becomes 6. Math.Abs throws OverflowException
                // for int.MinValue.
                nextDetectionSlot = (Math.Abs(nextDetectionSlot) + 1) % 24;

                if (!settings.SetValue<int>("NextDetectionSlot", nextDetectionSlot))
                {
                    Logger.TraceSource.Error("Failed to update NextDetectionSlot in registry.");
                    return false;
                }

                Logger.TraceSource.Information($"Updated NextDetectionSlot with {nextDetectionSlot}.");
                return true;
            }

            Logger.TraceSource.Error("NextDetectionSlot key not present in registry.");
            return false;
        }

        public bool GenerateAppDetectionSlot(string sid, Guid appId, out int detectionSlot)
        {
            // The slot is computed before the store is touched, so detectionSlot holds the derived
            // value even when false is returned.
            detectionSlot = appId.ToPredictableHashCode(24);

            try
            {
                // The record is opened writable with create set, under the app id wrapped in
                // braces, so an app without a record gets a new one.
                if (this.stateStore == null || !this.stateStore.OpenRecord(sid, $"{{{appId}}}", false, true, out IStateRecord appRecord) || appRecord == null)
                {
                    Logger.TraceSource.Error("Unable to open app store to set DetectionSlot.");
                    return false;
                }

                using (appRecord)
                {
                    if (!appRecord.SetValue("DetectionSlot", detectionSlot))
                    {
                        Logger.TraceSource.Error("Unable to set DetectionSlot.");
                        return false;
                    }

                    Logger.TraceSource.Information($"DetectionSlot missing for {appId} for user {sid}. Set to {detectionSlot}.");
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Store and write exceptions are logged and reported as false.
                Logger.TraceSource.Error($"Exception: {ex}");
                return false;
            }
        }
    }
}
