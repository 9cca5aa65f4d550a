/*
 * Pairs a certificate's data string with a numeric ID; CertificateListSample hashes both.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    
    [System.SerializableAttribute()]
    public class CertificateEntry {
        
        public string Data { get; set; }
        
        public long ID { get; set; }
    }

}
