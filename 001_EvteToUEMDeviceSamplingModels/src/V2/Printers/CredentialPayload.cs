/*
 * Data contract describing one certificate credential, with an id, certificate type, name, data,
 * thumbprint and password all held as strings. Each DataMember name equals its property name, so
 * serialized keys match the properties, and renaming a property leaves the key unchanged.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using EvteTo.UEM.DeviceSampling.Models.V2;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers
{
    /// <summary>
    /// Credential payload.
    /// </summary>
    [DataContract]
    public class CredentialPayload
    {
        #region Properties

        [DataMember(Name = "UUID")]
        public string UUID { get; set; }
        [DataMember(Name = "CertificateType")]
        public string CertificateType { get; set; }
        [DataMember(Name = "CertificateName")]
        public string CertificateName { get; set; }
        [DataMember(Name = "CertificateData")]
        public string CertificateData { get; set; }
        [DataMember(Name = "CertificateThumbprint")]
        public string CertificateThumbprint { get; set; }
        [DataMember(Name = "CertificatePassword")]
        public string CertificatePassword { get; set; }
        #endregion
    }
}
