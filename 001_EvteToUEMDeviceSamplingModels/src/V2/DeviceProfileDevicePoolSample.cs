/*
 * Describes the profiles found for one application. Each pool entry holds management, version,
 * status, encryption and name details plus a list of signing certificates. The hash string starts
 * with the sample type, the package id and the collect-unmanaged flag. Then, for each entry, come
 * its five scalar values and each certificate's id, Guid, loaded flag and data bytes. An entry's
 * SampleTime and TransmitTime are never appended, so entries that differ only in those times give
 * the same string.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class DeviceProfileDevicePoolEntry
    {
        public bool IsManaged { get; set; }

        public int? ProfileVersion { get; set; }

        public int? InstalledStatusID { get; set; }

        public bool IsEncrypted { get; set; }

        public string DisplayName { get; set; }

        public List<DeviceCertificateEntity> SigningCertificateList { get; set; }

        public DateTime SampleTime { get; set; }

        public bool HasRemovalPasscode { get; set; }

        public DateTime TransmitTime { get; set; }
    }

    [Serializable]
    public class DeviceProfileDevicePoolSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.DeviceProfileDevicePool;

        /// <summary>
        /// AppPackageId of applicatiion whose profiles were enumerated
        /// </summary>
        public string ApplicationPackageId { get; set; }

        public List<DeviceProfileDevicePoolEntry> DeviceProfileDevicePoolEntries { get; set; }

        public bool CollectUnmanagedProfiles { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(ApplicationPackageId);
            stringBuilder.Append(CollectUnmanagedProfiles);
            // A null entry list stops here and leaves only the three header values; an empty list
            // gives the same result.
            if (DeviceProfileDevicePoolEntries == null) return stringBuilder.ToString();

            foreach (var dppe in DeviceProfileDevicePoolEntries)
            {
                stringBuilder.Append(dppe.IsManaged);
                stringBuilder.Append(dppe.ProfileVersion);
                stringBuilder.Append(dppe.InstalledStatusID);
                stringBuilder.Append(dppe.IsEncrypted);
                stringBuilder.Append(dppe.DisplayName);
                if (dppe.SigningCertificateList != null)
                {
                    foreach (var cert in dppe.SigningCertificateList)
                    {
                        stringBuilder.Append(cert.ID);
                        // The Guid goes through ToString, which gives its hyphenated 32-digit
                        // form.
                        stringBuilder.Append(cert.Uuid);
                        stringBuilder.Append(cert.IsLoaded);
                        if (cert.Data != null)
                        {
                            // Each data byte is appended as a decimal number with no separator, so
                            // bytes {0, 255} add "0255".
                            foreach (var d in cert.Data)
                                stringBuilder.Append(d);
                        }
                    }
                    stringBuilder.Append(dppe.HasRemovalPasscode);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
