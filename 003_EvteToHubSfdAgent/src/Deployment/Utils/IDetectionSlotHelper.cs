/*
 * Reads and advances the next detection slot, and derives a slot for a given sid and app Guid.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment.Utils
{
    public interface IDetectionSlotHelper
    {
        bool RetrieveNextDetectionSlot(out int nextDetectionSlot);

        bool UpdateNextDetectionSlot();

        bool GenerateAppDetectionSlot(string sid, Guid appId, out int detectionSlot);
    }
}
