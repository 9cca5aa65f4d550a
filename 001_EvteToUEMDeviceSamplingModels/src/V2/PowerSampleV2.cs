namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// POCO class to represent battery sample for UEMv2 devices.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PowerSampleV2 : PowerSample
    {
    }
}
