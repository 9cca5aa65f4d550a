namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// POCO class to represent battery sample for UEMv2 devices.
    /// </summary>
    [Serializable]
    public class PowerSampleV2 : PowerSample
    {
    }
}
