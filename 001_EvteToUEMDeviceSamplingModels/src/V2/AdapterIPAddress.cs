using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// An address of a network adapter, with its mask and context.
    /// </summary>
    [Serializable]
    public class AdapterIPAddress
    {
        public string IPAddress { get; set; }

        public string IPMask { get; set; }

        public uint? Context { get; set; }
    }
}
