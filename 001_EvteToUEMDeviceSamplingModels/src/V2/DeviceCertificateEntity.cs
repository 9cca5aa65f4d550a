/*
 * Holds one certificate's id, Guid, loaded flag and raw bytes for profile pool entries.
 */
using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class DeviceCertificateEntity
    {
        public int ID { get; set; }
        public Guid Uuid { get; set; }
        public bool IsLoaded { get; set; }
        public byte[] Data { get; set; }
    }
}
