/*
 * Groups a device's certificates for one application package and user, and renders them as hash
 * text. The text holds the sample type, every entry's Data and ID, and every information record's
 * five fields, followed by ApplicationPackageId and UserId. Unlike most samples here, the order is
 * not alphabetical.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    using System.Collections.Generic;
    using System.Text;
    [Serializable()]
    public class CertificateListSample : InterrogatorTypedSample {
        
        public List<CertificateEntry> CertificateEntries { get; set; }
        
        public List<CertificateInformation> CertificateInformationList { get; set; }
        
        public string ApplicationPackageId { get; set; }
        
        public string UserId { get; set; }
        
        public override SampleTypes SampleType => SampleTypes.CertificateListSamples;
        
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder) {
            stringBuilder.Append(SampleType);
            // A null list is skipped and gives the same text as an empty one; entries keep their
            // list order.
            if ((CertificateEntries != null)) {
                foreach (var certificateEntry in CertificateEntries) {
                    stringBuilder.Append(certificateEntry.Data);
                    stringBuilder.Append(certificateEntry.ID);
                }
            }
            if ((CertificateInformationList != null)) {
                foreach (var certificateInformation in CertificateInformationList) {
                    stringBuilder.Append(certificateInformation.CommonName);
                    stringBuilder.Append(certificateInformation.Thumbprint);
                    // IsIdentity always adds "True" or "False", and the two timestamps are
                    // formatted with the current culture.
                    stringBuilder.Append(certificateInformation.IsIdentity);
                    stringBuilder.Append(certificateInformation.UpdatedAt);
                    stringBuilder.Append(certificateInformation.CreatedAt);
                }
            }
            // Package and user come last; a null value adds nothing.
            stringBuilder.Append(ApplicationPackageId);
            stringBuilder.Append(UserId);
            return stringBuilder.ToString();
        }
    }

}
