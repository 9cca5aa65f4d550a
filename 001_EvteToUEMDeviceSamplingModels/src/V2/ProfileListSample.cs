/*
 * Describes one MDM configuration profile reported by a device and flattens it into text for
 * hashing. GetSampleValueToComputeHash appends to the builder the caller passes in. It writes a
 * fixed run of scalar fields, then each payload entry, then the profile's display fields and
 * versions, then both signer certificate lists. It returns the builder's whole content. A null
 * list is skipped, so it yields the same text as an empty one.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Entites related to MDM profiles
    /// </summary>
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ProfileListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Always false for profiles, and because it is appended into the hash text it always
        /// contributes "False".
        /// </summary>
        public override bool IsComparable => false;
        public override SampleTypes SampleType { get { return SampleTypes.ProfileListSamples; } }
        public string PayloadUUID { get; set; }
        public string PayloadIdentifier { get; set; }
        public int PayloadVersion { get; set; }
        public string PayloadDisplayName { get; set; }
        public string PayloadOrganization { get; set; }
        public string PayloadDescription { get; set; }
        public bool PayloadRemovalDisallowed { get; set; }
        public bool HasRemovalPasscode { get; set; }
        public bool IsEncrypted { get; set; }
        public bool IsManaged { get; set; }
        public List<PayloadContent> Payload { get; set; }
        public List<DeviceCertificateEntity> SignerCertificates { get; set; }
        public List<CertificateInformation> SignerCertificateList { get; set; }
        public int? ProfileVersion { get; set; }
        public string ApplicationPackageId { get; set; }

        /// <summary>
        /// To show up former configuration profiles on CWS side.
        /// </summary>
        public bool CollectUnmanagedProfiles { get; set; }

        public Guid DeviceProfileUUID { get; set; }

        /// <summary>
        /// Appends without clearing, so the result starts with whatever the caller already put in
        /// the builder. Values are joined with no separator, and bool, enum and Guid values go in
        /// through ToString, e.g. "True" or the enum member name.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(PayloadUUID);
            stringBuilder.Append(ApplicationPackageId);
            stringBuilder.Append(CollectUnmanagedProfiles);
            stringBuilder.Append(DeviceProfileUUID);
            stringBuilder.Append(HasRemovalPasscode);
            stringBuilder.Append(IsComparable);
            stringBuilder.Append(IsEncrypted);
            stringBuilder.Append(IsManaged);
            // Entries are appended in list order, so the same payloads in another order give
            // different text.
            if (Payload != null)
            {
                foreach (var payload in Payload)
                {
                    stringBuilder.Append(payload.PayloadDescription);
                    stringBuilder.Append(payload.PayloadDisplayName);
                    stringBuilder.Append(payload.PayloadIdentifier);
                    stringBuilder.Append(payload.PayloadOrganization);
                    stringBuilder.Append(payload.PayloadType);
                    stringBuilder.Append(payload.PayloadUUID);
                    stringBuilder.Append(payload.PayloadVersion);
                }
            }
            // The profile's own PayloadIdentifier, PayloadOrganization and
            // PayloadRemovalDisallowed are not appended, so a change to only those leaves this
            // text unchanged.
            stringBuilder.Append(PayloadDescription);
            stringBuilder.Append(PayloadDisplayName);
            stringBuilder.Append(PayloadVersion);
            // A null ProfileVersion appends nothing, while a value of 3 appends "3".
            stringBuilder.Append(ProfileVersion);
            // Entity certificates contribute ID, load flag and UUID. Information certificates
            // contribute common name, thumbprint and identity flag.
            if (SignerCertificates != null)
            {
                foreach (var certificate in SignerCertificates)
                {
                    stringBuilder.Append(certificate.ID);
                    stringBuilder.Append(certificate.IsLoaded);
                    stringBuilder.Append(certificate.Uuid);
                }
            }
            if (SignerCertificateList != null)
            {
                foreach (var certificate in SignerCertificateList)
                {
                    stringBuilder.Append(certificate.CommonName);
                    stringBuilder.Append(certificate.Thumbprint);
                    stringBuilder.Append(certificate.IsIdentity);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
