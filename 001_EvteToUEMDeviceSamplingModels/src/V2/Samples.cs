using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using FluentValidation;
using System.Runtime.Serialization;
using EvteTo.UEM.DeviceSampling.Models.V2.Printers;
using EpsonPrinter = EvteTo.UEM.DeviceSampling.Models.V2.Printers.EpsonPrinter;

namespace EvteTo.UEM.DeviceSampling.Models.V2

{
    /// <summary>
    /// The <see cref="DiskEncryptionSample"/> contains the disk encryption sample data 
    /// of a device, when encryption is ON.

    /// </summary>
    [Serializable()]
    public class DiskEncryptionSample : InterrogatorTypedSample
    {

        /// <summary>
        /// Gets or sets a value indicating the encryption status of the device.
        /// </summary>
        public short EncryptionStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the percent completion of the encryption of the device.
        /// </summary>
        public short PercentComplete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the recovery key value of the device.
        /// </summary>
        public string RecoveryKeyValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the user of the device.
        /// </summary>
        public string EnabledUsers { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType
        {
            get { return SampleTypes.DiskEncryptionSamples; }
        }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The fingerprint is a plain concatenation with no separators, so the order of these
            // appends is part of the format. Reordering or inserting a field changes the text for
            // every existing report, so none of them will match their earlier fingerprints.
            stringBuilder.Append(SampleType);
            // Value types append their invariant-free ToString text, so a status of 2 and a
            // completion of 50 produce "250". That is the same text as a status of 25 and a
            // completion of 0.
            stringBuilder.Append(EncryptionStatus);
            stringBuilder.Append(PercentComplete);
            // Appending a null string adds nothing, so a null value and an empty string give the
            // same fingerprint.
            stringBuilder.Append(RecoveryKeyValue);
            stringBuilder.Append(EnabledUsers);
            // This returns everything in the builder, including any text the caller placed there
            // before the call, not just this sample's part.
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="DiskEncryptionV2Sample"/> contains the disk encryption sample data 
    /// of a device, when encryption is ON.
    /// </summary>
    [Serializable]
    public class DiskEncryptionV2Sample : DiskEncryptionSample
    {
        /// <summary>
        /// Gets or sets a value indicating the dell Ddpe status of the device.
        /// </summary>
        public DellDdpeStatus DellDdpeStatus { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // This override rebuilds the whole fingerprint rather than calling the base method, so
            // DellDdpeStatus sits between SampleType and the inherited fields. Any field added to
            // the base class must also be appended here.
            stringBuilder.Append(SampleType);
            // An enum appends its member name, or its number when the value has no named member.
            // Renaming a member therefore changes the fingerprint.
            stringBuilder.Append(DellDdpeStatus);
            stringBuilder.Append(EncryptionStatus);
            stringBuilder.Append(PercentComplete);
            stringBuilder.Append(RecoveryKeyValue);
            stringBuilder.Append(EnabledUsers);
            return stringBuilder.ToString();
        }
    }
    /// <summary>
    /// The <see cref="DiskEncryptionV3Sample"/> contains the disk encryption sample data
    /// of a device, when encryption is ON.
    /// </summary>
    public class DiskEncryptionV3Sample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets or sets a value indicating system drive encryption.
        /// </summary>
        public bool SystemDriveEncrypted { get; set; }

        /// <summary>
        /// Gets or sets encryption status.
        /// </summary>
        public BitlockerStatus EncryptionStatus { get; set; }

        /// <summary>
        /// Gets or sets encryption method.
        /// </summary>
        public EncryptionMethod EncryptionMethod { get; set; }

        /// <summary>
        /// Gets or sets a value indicating any drive encryption still not completed.
        /// </summary>
        public bool AnyDriveNotEncrypted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating recovery key present.
        /// </summary>
        public bool RecoveryKeyPresent { get; set; }

        /// <summary>
        /// Gets or sets the bitlocker drive details.
        /// </summary>
        public ICollection<BitlockerDriveDetail> BitlockerDriveDetails { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType
        {
            // This shares DiskEncryptionSamples with DiskEncryptionSample even though it derives
            // from InterrogatorTypedSample directly. The sample type alone does not tell the two
            // shapes apart.
            get { return SampleTypes.DiskEncryptionSamples; }
        }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(SystemDriveEncrypted);
            stringBuilder.Append(EncryptionStatus);
            stringBuilder.Append(EncryptionMethod);
            stringBuilder.Append(AnyDriveNotEncrypted);
            stringBuilder.Append(RecoveryKeyPresent);
            // A null drive collection and an empty one append nothing here, so both give the same
            // fingerprint.
            if (BitlockerDriveDetails != null)
            {
                // Drives are appended in enumeration order, so the same drives listed in a
                // different order give a different fingerprint.
                foreach (var driveDetail in BitlockerDriveDetails)
                {
                    // Each drive's values run straight into the next drive's with no separator or
                    // count. The fingerprint therefore depends on the per-drive field order
                    // staying fixed.
                    stringBuilder.Append(driveDetail.VolumeIdentifier);
                    stringBuilder.Append(driveDetail.DriveLetter);
                    stringBuilder.Append(driveDetail.VolumeName);
                    stringBuilder.Append(driveDetail.VolumeType);
                    stringBuilder.Append(driveDetail.SizeInBytes);
                    stringBuilder.Append(driveDetail.BitlockerVersion);
                    stringBuilder.Append(driveDetail.ConversionStatus);
                    stringBuilder.Append(driveDetail.PercentageEncrypted);
                    stringBuilder.Append(driveDetail.EncryptionMethod);
                    stringBuilder.Append(driveDetail.ProtectionStatus);
                    stringBuilder.Append(driveDetail.NumRebootsRemaining);
                    stringBuilder.Append(driveDetail.LockStatus);
                    stringBuilder.Append(driveDetail.IdentificationField);
                    stringBuilder.Append(driveDetail.AutoUnlock);
                    stringBuilder.Append(driveDetail.IsActive);
                    stringBuilder.Append(driveDetail.DellDdpeStatus);
                    stringBuilder.Append(driveDetail.SuspendedStatus);
                    stringBuilder.Append(driveDetail.ProfileUniqueKey);

                    // Drives with a null key protector list and drives with an empty one look the
                    // same in the fingerprint. Protectors are appended in enumeration order.
                    if (driveDetail.KeyProtectors != null)
                    {
                        foreach (var keyProtector in driveDetail.KeyProtectors)
                        {
                            stringBuilder.Append(keyProtector.KeyProtectorId);
                            stringBuilder.Append(keyProtector.KeyProtectorType);
                            // The recovery key text itself goes into the fingerprint, so a changed
                            // key alone is enough to make the report differ.
                            stringBuilder.Append(keyProtector.RecoveryKey);
                        }
                    }
                }
            }

            // As in the other samples, this returns the full builder content, including anything
            // the caller appended beforehand.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Default Validator Class for <see cref="DiskEncryptionV3Sample"/>.
        /// </summary>
        /// <seealso cref="EvteTo.UEM.DeviceSampling.Models.V2.DiskEncryptionV3Sample" />
        internal sealed class Validator : AbstractValidator<DiskEncryptionV3Sample>
        {
            /// <summary>
            /// Gets an instance of <see cref="Validator"/>.
            /// </summary>
            internal static Validator Instance { get; } = new Validator();

            /// <summary>
            /// Initializes a new instance of the <see cref="Validator"/> class.
            /// </summary>
            private Validator()
            {
                // The per-drive validator runs only when BitlockerDriveDetails is non-null. A null
                // list passes this validator with no errors, while each non-null entry is checked
                // by BitlockerDriveDetail.Validator.
                DefaultValidatorOptions.When(RuleForEach(s => s.BitlockerDriveDetails)
                        .SetValidator(BitlockerDriveDetail.Validator.Instance), s => s.BitlockerDriveDetails != null);
            }
        }
    }
    /// <summary>
    /// The <see cref="EasSample"/> contains the device data of a device email exchange service.
    ///
    /// </summary>
    [Serializable()]
    public class EasSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets the sample type.
        /// </summary>
        public override SampleTypes SampleType
        {
            // EmailAddress, Domain, EmailHost, UserName and EmailIdentifier are appended in that
            // order after this type. Null members add nothing.
            get { return SampleTypes.EasSamples; }
        }

        /// <summary>
        /// Gets or sets the email address of device.
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the Domain of device.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Gets or sets the email host of device.
        /// </summary>
        public string EmailHost { get; set; }

        /// <summary>
        /// Gets or sets the user name of device.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the email identifier of device.
        /// </summary>
        public string EmailIdentifier { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The five strings are joined with no separator, so moving text from one field to the
            // next can give the same fingerprint. For example, Domain "ab" with EmailHost "c"
            // matches Domain "a" with EmailHost "bc".
            stringBuilder.Append(SampleType);
            stringBuilder.Append(EmailAddress);
            stringBuilder.Append(Domain);
            stringBuilder.Append(EmailHost);
            stringBuilder.Append(UserName);
            stringBuilder.Append(EmailIdentifier);
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="EfotaSample"/> contains the OTA sample data of a device.
    /// 
    /// </summary>
    [Serializable]
    [DataContract]
    public class EfotaSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets or sets the phone model.
        /// 
        /// </summary>
        [DataMember(Name = "DeviceModelName")]
        public string DeviceModel { get; set; }

        /// <summary>
        /// Gets or sets the carrier code.
        /// 
        /// </summary>
        [DataMember(Name = "CarrierCode")]
        public string CarrierCode { get; set; }

        /// <summary>
        /// Gets or sets the applied fota version.
        /// 
        /// </summary>
        [DataMember(Name = "AppliedFotaVersion")]
        public string AppliedFotaVersion { get; set; }

        /// <summary>
        /// Gets or sets the current framework version.
        /// </summary>
        [DataMember(Name = "CurrentFrameworkVersion")]
        public string CurrentFotaVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware type, eFOTA release or debug unit type.
        /// </summary>
        [DataMember(Name = "FirmwareType")]
        public string FirmwareType { get; set; }

        /// <summary>
        /// Gets or sets the corporation id.
        /// </summary>
        [DataMember(Name = "CorpId")]
        public string CorpId { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType
        {
            // The DataMember names differ from some property names: DeviceModel is serialised as
            // "DeviceModelName" and CurrentFotaVersion as "CurrentFrameworkVersion". Renaming the
            // properties does not change the wire names.
            get { return SampleTypes.Efota; }
        }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The fingerprint uses the property values, not the serialised names, so renaming a
            // DataMember leaves the fingerprint unchanged.
            stringBuilder.Append(SampleType);
            stringBuilder.Append(DeviceModel);
            stringBuilder.Append(CarrierCode);
            stringBuilder.Append(AppliedFotaVersion);
            stringBuilder.Append(CurrentFotaVersion);
            stringBuilder.Append(FirmwareType);
            stringBuilder.Append(CorpId);
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="EpsonPrinterSample"/> contains the epson printer related data of a device.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class EpsonPrinterSample : InterrogatorTypedSample
    {
        #region General

        /// <summary>
        /// Gets or sets the general details of the printer.
        /// </summary>
        [DataMember]
        public EpsonPrinter.EpsonGeneralDetails General { get; set; }

        #endregion

        #region PrintSettings

        /// <summary>
        /// Gets or sets the print settings details of the printer.
        /// </summary>
        [DataMember]
        public EpsonPrinter.EpsonPrintSettingsDetails PrintSettings { get; set; }

        #endregion

        #region Device

        /// <summary>
        /// Gets or sets the Epson generic device of the printer.
        /// </summary>
        [DataMember]
        public EpsonPrinter.EpsonDevicePayload Device { get; set; }

        #endregion

        #region CustomSetting

        /// <summary>
        /// Gets or sets the custom settings of the printer.
        /// </summary>
        [DataMember]
        public EpsonPrinter.EpsonCustomSettingsPayload CustomSettings { get; set; }

        #endregion

        #region Wifi

        /// <summary>
        /// Gets or sets the wifi settings of the printer.
        /// </summary>
        [DataMember(Name = "Wifi")]
        public EpsonPrinter.EpsonWifiPayload WiFi { get; set; }

        #endregion

        #region Credentials

        /// <summary>
        /// Gets or sets the credential details of the printer.
        /// </summary>
        [DataMember]
        public CredentialPayload Credentials { get; set; }

        #endregion

        #region Override Methods

        /// <inheritdoc />
        public override SampleTypes SampleType { get { return SampleTypes.Unknown; } }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // SampleType is Unknown for this class, so the leading text is the same as for any
            // other sample that reports Unknown.
            stringBuilder.Append(SampleType);
            // Each section is skipped entirely when null. A missing section and a section whose
            // fields all append as empty can therefore give the same text.
            if (General != null)
            {
                stringBuilder.Append(General.SerialNumber);
                stringBuilder.Append(General.FirmwareVersion);
                stringBuilder.Append(General.MACAddress);
                stringBuilder.Append(General.HardVersion);
                stringBuilder.Append(General.SoftVersion);
                stringBuilder.Append(General.IPAddress);
                stringBuilder.Append(General.SubnetMask);
                stringBuilder.Append(General.DefaultGateway);
                stringBuilder.Append(General.LocationName);
                stringBuilder.Append(General.AdministratorName);
            }

            if (PrintSettings != null)
            {
                // Counters are appended as their numeric text, so a change in any accumulated or
                // resettable counter changes the fingerprint even when no setting changed.
                stringBuilder.Append(PrintSettings.AccumulativeLineFeed);
                stringBuilder.Append(PrintSettings.AccumulativeHeadEnergizations);
                stringBuilder.Append(PrintSettings.AccumulativeLineFeedHeadReplaced);
                stringBuilder.Append(PrintSettings.AccumulativeAutoCutterOperations);
                stringBuilder.Append(PrintSettings.AccumulativePrinterOperations);
                stringBuilder.Append(PrintSettings.ResetableLineFeed);
                stringBuilder.Append(PrintSettings.ResetableHeadEnergizations);
                stringBuilder.Append(PrintSettings.ResetableLineFeedHeadReplaced);
                stringBuilder.Append(PrintSettings.ResetableAutoCutterOperations);
                stringBuilder.Append(PrintSettings.ResetablePrinterOperations);
                stringBuilder.Append(PrintSettings.AutomaticPaperCut);
                stringBuilder.Append(PrintSettings.AutomaticLineFeed);
                stringBuilder.Append(PrintSettings.PrintDensity);
                stringBuilder.Append(PrintSettings.PaperSaving);
            }

            if (Device != null)
            {
                stringBuilder.Append(Device.ExtraUpperSpaceReduction);
                stringBuilder.Append(Device.ExtraLowerSpaceReduction);
                stringBuilder.Append(Device.LineSpaceReductionRate);
                stringBuilder.Append(Device.LineFeedReductionRate);
                stringBuilder.Append(Device.BarcodeHeightReductionRate);
                stringBuilder.Append(Device.PrintDensity);
                stringBuilder.Append(Device.MultiTonePrintDensity);
                stringBuilder.Append(Device.PrintSpeed);
                stringBuilder.Append(Device.Buzzer);
            }

            // The null-conditional check covers both a null CustomSettings and a null KeyValue
            // collection. Either case appends nothing.
            if (CustomSettings?.KeyValue != null)
            {
                // Pairs are appended in the collection's enumeration order, so the same pairs in
                // another order give a different fingerprint.
                foreach (var keyValuePair in CustomSettings.KeyValue)
                {
                    stringBuilder.Append(keyValuePair.Key);
                    stringBuilder.Append(keyValuePair.Value);
                }
            }

            if (WiFi != null)
            {
                stringBuilder.Append(WiFi.CommunicationStandard);
                stringBuilder.Append(WiFi.NetworkMode);
                stringBuilder.Append(WiFi.SSID);
                stringBuilder.Append(WiFi.Channel);
                stringBuilder.Append(WiFi.EncryptionType);
                stringBuilder.Append(WiFi.PowerSave);
                // Key, password and certificate values are part of the fingerprint text, so a
                // change to any of them alone makes the report differ.
                stringBuilder.Append(WiFi.WPAPreSharedKey);
                stringBuilder.Append(WiFi.DefaultWEPKey);
                stringBuilder.Append(WiFi.WEPKey1);
                stringBuilder.Append(WiFi.WEPKey2);
                stringBuilder.Append(WiFi.WEPKey3);
                stringBuilder.Append(WiFi.WEPKey4);
                stringBuilder.Append(WiFi.AuthenticationAlgorithm);
                stringBuilder.Append(WiFi.EAPType);
                stringBuilder.Append(WiFi.ServerID);
                stringBuilder.Append(WiFi.AnonymousName);
                stringBuilder.Append(WiFi.UserID);
                stringBuilder.Append(WiFi.Password);
                stringBuilder.Append(WiFi.ClientCertificate);
                stringBuilder.Append(WiFi.CACertificate);
                stringBuilder.Append(WiFi.EncryptionStrength);
                stringBuilder.Append(WiFi.ServerCertificate);
                stringBuilder.Append(WiFi.SsltlsEncryptionStrength);
                stringBuilder.Append(WiFi.RedirectHttptoHttps);
                stringBuilder.Append(WiFi.AcquireIPAddress);
                stringBuilder.Append(WiFi.IPAddress);
                stringBuilder.Append(WiFi.SubnetMask);
                stringBuilder.Append(WiFi.DefaultGateway);
                stringBuilder.Append(WiFi.Apipa);
                stringBuilder.Append(WiFi.AcquireDnsAutomatically);
                // DnsServerAddresses is appended with its own ToString. If it is a collection
                // type, that appends the type name rather than the addresses.
                stringBuilder.Append(WiFi.DnsServerAddresses);
                stringBuilder.Append(WiFi.AcquireHostAndDnsName);
                stringBuilder.Append(WiFi.HostName);
                stringBuilder.Append(WiFi.DomainName);
                stringBuilder.Append(WiFi.RegisterNiAddresstoDns);
                stringBuilder.Append(WiFi.CommunityReadOnly);
                stringBuilder.Append(WiFi.CommunityReadWrite);
                stringBuilder.Append(WiFi.IPTrap1);
                stringBuilder.Append(WiFi.Address);
                stringBuilder.Append(WiFi.Community);
                stringBuilder.Append(WiFi.UseTimeServer);
                stringBuilder.Append(WiFi.TimeServerAddress);
                stringBuilder.Append(WiFi.UpdateInterval);
                stringBuilder.Append(WiFi.LPR);
                stringBuilder.Append(WiFi.RAW);
            }

            // Credentials are appended last. Moving this block changes the fingerprint of every
            // printer report that has credentials.
            if (Credentials != null)
            {
                // Credentials.UUID is appended through Append(object) or the matching overload, so
                // its text form depends on that type's ToString.
                stringBuilder.Append(Credentials.UUID);
                stringBuilder.Append(Credentials.CertificateType);
                stringBuilder.Append(Credentials.CertificateName);
                stringBuilder.Append(Credentials.CertificateData);
                stringBuilder.Append(Credentials.CertificateThumbprint);
                stringBuilder.Append(Credentials.CertificatePassword);
            }

            return stringBuilder.ToString();
        }

        #endregion
    }



    /// <summary>
    /// The <see cref="EventActionEntity"/> contains event action sample data of an event action entity.
    /// </summary>

    [Serializable()]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class EventActionEntity
    {

        /// <summary>
        /// Gets or sets the UUID of event action sample data.
        ///
        /// </summary>
        public Guid Uuid { get; set; }

        /// <summary>
        /// Gets or sets the status of event action sample data.
        /// 
        /// </summary>
        public FileActionEventActionStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the version of event action sample data.
        /// 
        /// </summary>
        public long Version { get; set; }
    }

    /// <summary>
    /// The <see cref="EventActionListSample"/> contains event action sample data.
    /// 
    /// </summary>

    [Serializable()]
    public class EventActionListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets sample type.
        /// 
        /// </summary>
        public override SampleTypes SampleType
        {
            // This maps to PolicyEventActionListSample, while the file action list below uses
            // PolicyProductListSamples. The enum value is the only part of the text that separates
            // the two list kinds.
            get { return SampleTypes.PolicyEventActionListSample; }
        }

        /// <summary>
        /// Gets or sets event action entries.
        /// 
        /// </summary>
        public List<EventActionEntity> EventActionEntries { get; set; }
        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // A null list and an empty list both leave only the sample type in the fingerprint.
            if (EventActionEntries != null)
            {
                // Entries are appended in list order, so reordering the same entries changes the
                // fingerprint.
                foreach (var eventActionEntity in EventActionEntries)
                {
                    // A Guid appends in its default "D" format, 36 characters with hyphens, so
                    // each entry's Uuid part has a fixed width.
                    stringBuilder.Append(eventActionEntity.Uuid);
                    stringBuilder.Append(eventActionEntity.Status);
                    // Version is a long here but a short on FileActionEntity. The appended text is
                    // the same decimal digits either way, for example 7 gives "7".
                    stringBuilder.Append(eventActionEntity.Version);
                }
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="FeedbackEntry"/> contains the feedback data for a device user.
    /// 
    /// </summary>

    [Serializable()]
    public class FeedbackEntry
    {
        /// <summary>
        /// Gets or sets the feedback data of device user.
        /// 
        /// </summary>

        public string FeedbackData { get; set; }

        /// <summary>
        /// Gets or sets the identifier for a device user.
        /// 
        /// </summary>
        public string Identifier { get; set; }
    }

    /// <summary>
    /// The <see cref="FileActionEntity"/> contains file action sample data of a file action entity.
    /// </summary>
    [Serializable()]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class FileActionEntity
    {

        /// <summary>
        /// Gets or sets the UUID of file action sample data.
        /// 
        /// </summary>
        public Guid Uuid { get; set; }

        /// <summary>
        /// Gets or sets the status of file action sample data.
        /// 
        /// </summary>
        public FileActionEventActionStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the version of file action sample data.
        /// 
        /// </summary>
        public short Version { get; set; }
    }

    /// <summary>
    /// The <see cref="FileActionListSample"/> contains file action sample data.
    /// 
    /// </summary>
    [Serializable()]
    public class FileActionListSample : InterrogatorTypedSample
    {
        /// <inheritdoc />
        public override SampleTypes SampleType
        {
            // FileActionListSample reports PolicyProductListSamples as its sample type.
            get { return SampleTypes.PolicyProductListSamples; }
        }

        /// <summary>
        /// Gets or sets file action entries.
        /// 
        /// </summary>
        public List<FileActionEntity> FileActionEntries { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            if (FileActionEntries != null)
            {
                foreach (var fileActionEntity in FileActionEntries)
                {
                    // Each entry appends its Uuid, Status and Version back to back with no
                    // separator between entries.
                    stringBuilder.Append(fileActionEntity.Uuid);
                    stringBuilder.Append(fileActionEntity.Status);
                    stringBuilder.Append(fileActionEntity.Version);
                }
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="GpsCoordinateSample"/> contains the GPS device coordinate data of a device.
    /// </summary>
    [Serializable()]
    public class GpsCoordinateSample : InterrogatorTypedSample
    {
        /// <inheritdoc />
        public override SampleTypes SampleType
        {
            // Every member except Note is nullable, and a null nullable value appends nothing. A
            // missing altitude and a missing heading each leave no trace in the text.
            get { return SampleTypes.GpsCoordinate; }
        }

        /// <summary>
        /// Gets or sets the altitude of a device.
        /// 
        /// </summary>
        public float? Altitude { get; set; }

        /// <summary>
        /// Gets or sets the event code of a device.
        /// 
        /// </summary>
        public uint? EventCode { get; set; }

        /// <summary>
        /// Gets or sets the facility of a device.
        /// 
        /// </summary>
        public ushort? Facility { get; set; }

        /// <summary>
        /// Gets or sets the heading of a device.
        /// 
        /// </summary>
        public float? Heading { get; set; }

        /// <summary>
        /// Gets or sets the latitude of a device.
        /// 
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude of a device.
        /// 
        /// </summary>
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets the magnetic variation of a device.
        /// 
        /// </summary>
        public double? MagneticVariation { get; set; }

        /// <summary>
        /// Gets or sets the note from the user of a device.
        /// 
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the speed of a device.
        /// 
        /// </summary>
        public float? Speed { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // Floating-point values are formatted with the current culture, so the same position
            // can give "1.5" on one machine and "1,5" on another. The fingerprint is only
            // comparable between machines that use the same culture.
            stringBuilder.Append(Altitude);
            stringBuilder.Append(EventCode);
            stringBuilder.Append(Facility);
            stringBuilder.Append(Heading);
            stringBuilder.Append(Latitude);
            stringBuilder.Append(Longitude);
            stringBuilder.Append(MagneticVariation);
            // Note sits between the numeric fields. Text in a note can run into the
            // MagneticVariation digits before it or the Speed digits after it.
            stringBuilder.Append(Note);
            stringBuilder.Append(Speed);
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="GpsExtendedCoordinateSample"/> contains the Extended GPS device coordinate data of a device.
    /// </summary>
    [Serializable]
    public class GpsExtendedCoordinateSample : GpsCoordinateSample
    {
        /// <summary>
        /// Gets or sets the ellipsoid altitude value.
        /// 
        /// </summary>
        public float? EllipsoidAltitude { get; set; }

        /// <summary>
        /// Gets or sets the fix quality value.
        /// 
        /// </summary>
        public ushort? FixQuality { get; set; }

        /// <summary>
        /// Gets or sets the fix type.
        /// 
        /// </summary>
        public ushort? FixType { get; set; }

        /// <summary>
        /// Gets or sets the horizontal dilution of precision.
        /// 
        /// </summary>
        public float? HorizontalDilutionOfPrecision { get; set; }

        /// <summary>
        /// Gets or sets the positional dilution of precision.
        /// 
        /// </summary>
        public float? PositionalDilutionOfPrecision { get; set; }

        /// <summary>
        /// Gets or sets the satellite count.
        /// 
        /// </summary>
        public uint? SatelliteCount { get; set; }

        /// <summary>
        /// Gets or sets the satellites in view.
        /// 
        /// </summary>
        public uint? SatellitesInView { get; set; }

        /// <summary>
        /// Gets or sets the satellites in view azimuth.
        /// 
        /// </summary>
        public uint?[] SatellitesInViewAzimuth { get; set; }

        /// <summary>
        /// Gets or sets the satellites in view elevation.
        /// 
        /// </summary>
        public uint?[] SatellitesInViewElevation { get; set; }

        /// <summary>
        /// Gets or sets the satellites in view PRNs.
        /// 
        /// </summary>
        public uint?[] SatellitesInViewPRNs { get; set; }

        /// <summary>
        /// Gets or sets the satellites in view signal to noise ratio.
        /// 
        /// </summary>
        public uint?[] SatellitesInViewSignalToNoiseRatio { get; set; }

        /// <summary>
        /// Gets or sets the satellites used PRNs.
        /// 
        /// </summary>
        public uint?[] SatellitesUsedPRNs { get; set; }

        /// <summary>
        /// Gets or sets the selection type.
        /// 
        /// </summary>
        public ushort? SelectionType { get; set; }

        /// <summary>
        /// Gets or sets the vertical dilution of precision value.
        /// 
        /// </summary>
        public float? VerticalDilutionOfPrecision { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // This override does not call the base method. It appends the extended fields first
            // and the base GPS fields afterwards, so its text differs in layout from
            // GpsCoordinateSample's.
            stringBuilder.Append(SampleType);
            stringBuilder.Append(EllipsoidAltitude);
            stringBuilder.Append(FixQuality);
            stringBuilder.Append(FixType);
            stringBuilder.Append(HorizontalDilutionOfPrecision);
            stringBuilder.Append(PositionalDilutionOfPrecision);
            stringBuilder.Append(SatelliteCount);
            stringBuilder.Append(SatellitesInView);
            // The satellite arrays are appended without lengths or separators. For example,
            // azimuths {1, 23} and {12, 3} both give "123", and a null element appends nothing.
            if (SatellitesInViewAzimuth != null)
            {
                foreach (var az in SatellitesInViewAzimuth)
                {
                    stringBuilder.Append(az);
                }
            }

            // A null array is skipped just like an empty one. An array missing entirely and an
            // array present but empty give the same text.
            if (SatellitesInViewElevation != null)
            {
                foreach (var et in SatellitesInViewElevation)
                {
                    stringBuilder.Append(et);
                }
            }

            if (SatellitesInViewPRNs != null)
            {
                foreach (var prn in SatellitesInViewPRNs)
                {
                    stringBuilder.Append(prn);
                }
            }

            if (SatellitesInViewSignalToNoiseRatio != null)
            {
                foreach (var sptn in SatellitesInViewSignalToNoiseRatio)
                {
                    stringBuilder.Append(sptn);
                }
            }

            if (SatellitesUsedPRNs != null)
            {
                foreach (var suprn in SatellitesUsedPRNs)
                {
                    stringBuilder.Append(suprn);
                }
            }

            stringBuilder.Append(SelectionType);
            stringBuilder.Append(VerticalDilutionOfPrecision);
            // The inherited GPS fields come after the extended ones here. Any field added to
            // GpsCoordinateSample must also be appended in this override, or it will not affect
            // the extended fingerprint.
            stringBuilder.Append(Altitude);
            stringBuilder.Append(EventCode);
            stringBuilder.Append(Facility);
            stringBuilder.Append(Heading);
            stringBuilder.Append(Latitude);
            stringBuilder.Append(Longitude);
            stringBuilder.Append(MagneticVariation);
            stringBuilder.Append(Note);
            stringBuilder.Append(Speed);

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The <see cref="HealthAttestationSample"/> contains the device Health Attestation data.
    /// </summary>
    [Serializable()]
    public class HealthAttestationSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets or sets the issued date of health attestation sample.
        /// 
        /// </summary>
        public DateTime Issued { get; set; }

        /// <summary>
        /// Gets or sets the AIKPresent of health attestation sample.
        /// 
        /// </summary>
        public bool AIKPresent { get; set; }

        /// <summary>
        /// Gets or sets the ResetCount of health attestation sample.
        /// 
        /// </summary>
        public uint ResetCount { get; set; }

        /// <summary>
        /// Gets or sets the RestartCount of health attestation sample.
        /// 
        /// </summary>
        public uint RestartCount { get; set; }

        /// <summary>
        /// Gets or sets the DEPPolicy of health attestation sample.
        /// 
        /// </summary>
        public uint DEPPolicy { get; set; }

        /// <summary>
        /// Gets or sets the BitlockerStatus of health attestation sample.
        /// 
        /// </summary>
        public uint BitlockerStatus { get; set; }

        /// <summary>
        /// Gets or sets the BootManagerRevListVersion of health attestation sample.
        /// 
        /// </summary>
        public uint BootManagerRevListVersion { get; set; }

        /// <summary>
        /// Gets or sets the CodeIntegrityRevListVersion of health attestation sample.
        /// 
        /// </summary>
        public uint CodeIntegrityRevListVersion { get; set; }

        /// <summary>
        /// Gets or sets the SecureBootEnabled of health attestation sample.
        /// 
        /// </summary>
        public bool SecureBootEnabled { get; set; }

        /// <summary>
        /// Gets or sets the BootDebuggingEnabled of health attestation sample.
        /// 
        /// </summary>
        public bool BootDebuggingEnabled { get; set; }

        /// <summary>
        /// Gets or sets the OSKernelDebuggingEnabled of health attestation sample.
        /// 
        /// </summary>
        public bool OSKernelDebuggingEnabled { get; set; }

        /// <summary>
        /// Gets or sets the CodeIntegrityEnabled of health attestation sample.
        /// 
        /// </summary>
        public bool CodeIntegrityEnabled { get; set; }

        /// <summary>
        /// Gets or sets the TestSigningEnabled of health attestation sample.
        /// 
        /// </summary>
        public bool TestSigningEnabled { get; set; }

        /// <summary>
        /// Gets or sets the SafeMode of health attestation sample.
        /// 
        /// </summary>
        public bool SafeMode { get; set; }

        /// <summary>
        /// Gets or sets the WinPE of health attestation sample.
        /// 
        /// </summary>
        public bool WinPE { get; set; }

        /// <summary>
        /// Gets or sets the bool ELAMDriverLoaded of health attestation sample.
        /// 
        /// </summary>
        public bool ELAMDriverLoaded { get; set; }

        /// <summary>
        /// Gets or sets the VSMEnabled bool of health attestation sample.
        /// 
        /// </summary>
        public bool VSMEnabled { get; set; }

        /// <summary>
        /// Gets or sets the string PCR0 of health attestation sample.
        /// 
        /// </summary>
        public string PCR0 { get; set; }

        /// <summary>
        /// Gets or sets the string BootRevListInfo of health attestation sample.
        /// 
        /// </summary>
        public string BootRevListInfo { get; set; }

        /// <summary>
        /// Gets or sets the string OSRevListInfo of health attestation sample.
        /// 
        /// </summary>
        public string OSRevListInfo { get; set; }

        /// <summary>
        /// Gets or sets the CIPolicyHash of health attestation sample.
        /// 
        /// </summary>
        public string CIPolicyHash { get; set; }

        /// <summary>
        /// Gets or sets the SBCPolicyHash of health attestation sample.
        /// 
        /// </summary>
        public string SBCPolicyHash { get; set; }

        /// <summary>
        /// Gets or sets the BootAppSvn of health attestation sample.
        /// 
        /// </summary>
        public uint BootAppSvn { get; set; }

        /// <summary>
        /// Gets or sets the BootManagerSvn of health attestation sample.
        /// 
        /// </summary>
        public uint BootManagerSvn { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType
        {
            // HealthAttestationSample uses the HealthAttestationSample sample type, which is the
            // first thing appended to its fingerprint.
            get { return SampleTypes.HealthAttestationSample; }
        }


        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // Fields are appended in declaration order. Keeping that match makes it easier to see
            // whether a new property has been added to the fingerprint.
            stringBuilder.Append(SampleType);
            // DateTime appends using the current culture's format. The same Issued value can give
            // different text under different cultures, and the default pattern drops fractional
            // seconds, so times differing by less than a second look the same.
            stringBuilder.Append(Issued);
            // Booleans append as "True" or "False", so a run of flags becomes text such as
            // "TrueFalseTrue".
            stringBuilder.Append(AIKPresent);
            // The counters append as plain decimal digits. For example, ResetCount 1 followed by
            // RestartCount 12 gives "112", which is the same as 11 followed by 2.
            stringBuilder.Append(ResetCount);
            stringBuilder.Append(RestartCount);
            stringBuilder.Append(DEPPolicy);
            stringBuilder.Append(BitlockerStatus);
            stringBuilder.Append(BootManagerRevListVersion);
            stringBuilder.Append(CodeIntegrityRevListVersion);
            stringBuilder.Append(SecureBootEnabled);
            stringBuilder.Append(BootDebuggingEnabled);
            stringBuilder.Append(OSKernelDebuggingEnabled);
            stringBuilder.Append(CodeIntegrityEnabled);
            stringBuilder.Append(TestSigningEnabled);
            stringBuilder.Append(SafeMode);
            stringBuilder.Append(WinPE);
            stringBuilder.Append(ELAMDriverLoaded);
            stringBuilder.Append(VSMEnabled);
            // Null hash and revision-list strings append nothing, so an absent value and an empty
            // one look the same.
            stringBuilder.Append(PCR0);
            stringBuilder.Append(BootRevListInfo);
            stringBuilder.Append(OSRevListInfo);
            stringBuilder.Append(CIPolicyHash);
            stringBuilder.Append(SBCPolicyHash);
            // Both SVN values are appended last. New fields added after them must keep this order
            // to stay comparable with stored fingerprints.
            stringBuilder.Append(BootAppSvn);
            stringBuilder.Append(BootManagerSvn);
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// When an OS update was approved.
    /// </summary>
    [Serializable]
    public class ApprovalDetails
    {
        public DateTime? ApprovedTime { get; set; }
    }

    
    /// <summary>
    /// Contains windows installation failure details.
    /// </summary>
    [Serializable]
    public class InstallFailureDetails
    {
        /// <summary>
        /// Gets or sets the installation status.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the hresult.
        /// </summary>
        public string HResult { get; set; }
    }
}
