/*
 * Describes one certificate by common name, thumbprint, identity flag and two timestamps;
 * CertificateListSample appends all five, in this order, to its hash text.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    
    [System.SerializableAttribute()]
    public class CertificateInformation {
        
        public string CommonName { get; set; }
        
        public string Thumbprint { get; set; }
        
        public bool IsIdentity { get; set; }
        
        public System.DateTime UpdatedAt { get; set; }
        
        public System.DateTime CreatedAt { get; set; }
    }
}
