/*
 * Holds all samples reported for one device as typed lists, one per sample kind, plus identifying
 * fields for the device, tenant and organization groups. A static constructor scans the class's
 * own list properties once and builds two shared lookups: element type to property, and type name
 * to type. The instance helpers Any, TryGetValue and Count read the lists through the first
 * lookup, so they see only list properties declared on this class. Validate and TryValidate run
 * one shared FluentValidation rule set that requires at least one sample and a device type, and
 * checks items in selected lists.
 */
#nullable enable
using FluentValidation;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EvteTo.UEM.DeviceSampling.Models.PropertyValidators;
using EvteTo.UEM.DeviceSampling.Models.Utilities;
using EvteTo.UEM.DeviceSampling.Models.V2.Resource;
using EvteTo.UEM.DeviceSampling.Models.V2.Workflow;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Members whose value is null, such as the many sample lists left unset, are omitted when this
    /// object is serialized.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class SampleCollection
    {
        /// <summary>
        /// Bitwise union of seven SampleTypes values kept as one mask.
        /// </summary>
        internal const SampleTypes PolicyEngineInterdependentSample =
                SampleTypes.ApplicationListSamples |
                SampleTypes.ProfileListSamples |
                SampleTypes.PolicyProductListSamples |
                SampleTypes.PolicyEventActionListSample |
                SampleTypes.DeviceCustomAttribute |
                SampleTypes.ManagedAppList |
                SampleTypes.PolicyList;

        /// <summary>
        /// Filled only in the static constructor and only read afterward; maps a sample's element
        /// type, such as MemorySample, to the property holding that list.
        /// </summary>
        private static readonly Dictionary<Type, PropertyInfo> SampleCollectionMappingDictionary = new Dictionary<Type, PropertyInfo>();
        /// <summary>
        /// Keys are element type names compared ignoring case, so "memorysample" and "MemorySample"
        /// find the same type.
        /// </summary>
        private static readonly Dictionary<string, Type> SampleTypesDictionary = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        static SampleCollection()
        {
            // Runs once, before first use of the class, so both lookups are complete before any
            // instance method or static lookup reads them.
            InitializeSampleCollection();
        }

        /// <summary>
        /// Exposes the mapping read-only so callers cannot add or remove entries.
        /// </summary>
        public static IReadOnlyDictionary<Type, PropertyInfo> SampleCollectionMapping => SampleCollectionMappingDictionary;

        public Guid? EnrollmentUserUuid { get; set; }
        public Guid? OrganizationGroupUuid { get; set; }
        public string? ReportedUdid { get; set; }
        public Guid TenantUuid { get; set; }
        public Guid DeviceUuid { get; set; }
        public List<Guid>? ParentOrganizationGroupUuids { get; set; }
        /// <summary>
        /// Read and written through UpperSnakeCaseConverter; the null! initializer only silences
        /// the nullable warning, and the validator rejects a null or empty value.
        /// </summary>
        [JsonConverter(typeof(UpperSnakeCaseConverter))]
        public string DeviceType { get; set; } = null!;

        /// <summary>
        /// Excluded from JSON because it is computed. For each mapped type TryGetValue yields the
        /// list only when it has items, otherwise 0 is used, and DynamicSamples is added on its
        /// own. Example: 2 MemorySamples, 3 PowerSamples, all other lists null and 1 DynamicSample
        /// gives 2 + 3 + 1 = 6.
        /// </summary>
        [JsonIgnore]

        public int Count => SampleCollectionMapping.Select(p => TryGetValue(p.Key, out var samples) ? samples!.Count : 0).Append(DynamicSamples?.Count ?? 0).Sum();

        /// <summary>
        /// Each sample list below is null when that kind was not reported; the static scan
        /// registers every one whose element type derives from BaseSample, keyed by that element
        /// type.
        /// </summary>
        public virtual List<CellSignalQualitySample>? CellSignalQualitySamples { get; set; }

        public virtual List<CellSignalQualitySampleV2>? CellSignalQualitySamplesV2 { get; set; }

        public virtual List<GpsCoordinateSample>? GPSCoordinateSamples { get; set; }

        public virtual List<GpsExtendedCoordinateSample>? GPSExtendedCoordinateSamples { get; set; }

        public virtual List<MemorySample>? MemorySamples { get; set; }

        public virtual List<NetworkAdapterSample>? NetworkAdapterSamples { get; set; }

        public virtual List<NetworkWlanSample>? NetworkWLANSamples { get; set; }

        public virtual List<NetworkWlanSampleV2>? NetworkWLANSamplesV2 { get; set; }

        public virtual List<PowerSample>? PowerSamples { get; set; }

        public virtual List<PowerSampleV2>? PowerSamplesV2 { get; set; }

        public virtual List<SystemSample>? SystemSamples { get; set; }

        public virtual List<SystemSampleV2>? SystemSamplesV2 { get; set; }

        public virtual List<SystemSampleV3>? SystemSamplesV3 { get; set; }

        public virtual List<SystemSampleV4>? SystemSamplesV4 { get; set; }

        public virtual List<SystemSampleV5>? SystemSamplesV5 { get; set; }

        public virtual List<SystemSampleV6>? SystemSamplesV6 { get; set; }

        public virtual List<SystemSampleV7>? SystemSamplesV7 { get; set; }

        public virtual List<SystemSampleV8>? SystemSamplesV8 { get; set; }

        public virtual List<SystemSampleV9>? SystemSamplesV9 { get; set; }


        public virtual List<CallLogSample>? CallLogSamples { get; set; }

        public virtual List<SmsLogSample>? SMSLogSamples { get; set; }

        public virtual List<CellInformationSample>? CellInformationSamples { get; set; }

        public virtual List<BluetoothInformationSample>? BluetoothInformationSamples { get; set; }

        public virtual List<ApplicationListSample>? ApplicationListSamples { get; set; }

        public virtual List<SelectiveApplicationListSample>? SelectiveApplicationListSamples { get; set; }

        public virtual List<CertificateListSample>? CertificateListSamples { get; set; }

        public virtual List<SecurityInformationSample>? SecurityInformationSamples { get; set; }

        public virtual List<WindowsInformationSample>? WindowsInformationSamples { get; set; }

        public virtual List<EasSample>? EasSamples { get; set; }

        public virtual List<ProfileListSample>? ProfileListSamples { get; set; }

        public virtual List<RestrictionsSample>? RestrictionsSamples { get; set; }

        public virtual List<ProvisioningProfileListSample>? ProvisioningProfileListSamples { get; set; }

        public virtual List<ManagedApplicationListSample>? ManagedApplicationListSamples { get; set; }

        public virtual List<ManagedMediaListSample>? ManagedMediaListSamples { get; set; }

        public virtual List<MobileDataUsageSample>? MobileDataUsageSamples { get; set; }

        public virtual List<VMInstanceList>? VMInstanceList { get; set; }

        public virtual List<ApplicationEventSample>? ApplicationEventSamples { get; set; }

        public virtual List<DeviceCapabilitySample>? DeviceCapabilitySamples { get; set; }

        public virtual List<DiskEncryptionSample>? DiskEncryptionSamples { get; set; }

        public virtual List<DiskEncryptionV2Sample>? DiskEncryptionV2Samples { get; set; }

        public virtual List<DiskEncryptionV3Sample>? DiskEncryptionV3Samples { get; set; }

        public virtual List<ManagedApplicationFeedbackSample>? ManagedApplicationFeedbackSamples { get; set; }

        public virtual List<PolicyListSample>? PolicyListSamples { get; set; }

        public virtual List<PolicyProductListSample>? PolicyProductListSamples { get; set; }

        public virtual List<CollectedMetricsSample>? CollectedMetricsSamples { get; set; }

        public virtual List<ActivationLockBypassCodeSample>? ActivationLockBypassCodeSamples { get; set; }

        public virtual List<DeviceCustomAttributeListSample>? DeviceCustomAttributeListSamples { get; set; }

        public virtual List<SensorListSample>? SensorListSamples { get; set; }

        public virtual List<WindowsWmiSample>? WindowsWmiSamples { get; set; }

        public virtual List<AvailableOSUpdatesListSample>? AvailableOsUpdatesListSamples { get; set; }

        public virtual List<ScheduleOsUpdateResultsListSample>? ScheduleOsUpdateResultsListSamples { get; set; }

        public virtual List<OsUpdateStatusListSample>? OsUpdateStatusListSamples { get; set; }

        public virtual List<HealthAttestationSample>? HealthAttestationSample { get; set; }

        public virtual List<ManagedLicenseListSample>? ManagedLicenseListSamples { get; set; }

        public virtual List<ManagedLicenseListSampleV2>? ManagedLicenseListSamplesV2 { get; set; }

        public virtual List<UserListSample>? UserListSamples { get; set; }

        public virtual List<OSUpdateSample>? OsUpdateSamples { get; set; }

        public virtual List<PolicyEventActionListSample>? PolicyEventActionListSample { get; set; }

        public virtual List<FileActionListSample>? FileActionListSamples { get; set; }

        public virtual List<EventActionListSample>? EventActionListSamples { get; set; }

        public virtual List<ProductJobListSample>? ProductJobListSamples { get; set; }

        public virtual List<BiosSample>? BiosSamples { get; set; }

        public virtual List<UserDataSample>? UserDataSamples { get; set; }

        public virtual List<EfotaSample>? EfotaSamples { get; set; }

        public virtual List<OemUpdateListSample>? OemUpdateListSamples { get; set; }

        /// <summary>
        /// Each element, not the list as a whole, is read and written through
        /// InterdependentSampleConverter.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(InterdependentSampleConverter))]
        public virtual List<InterdependentSample>? InterdependentSamples { get; set; }

        public virtual List<WindowsSecurityInformationSample>? WindowsSecurityInformationSample { get; set; }

        public virtual List<WindowsSecurityInformationSampleV2>? WindowsSecurityInformationSampleV2 { get; set; }

        public virtual List<BaselineSample>? BaselineSample { get; set; }

        public virtual List<DeviceComplianceAttributeSample>? DeviceComplianceAttributeSamples { get; set; }

        public virtual List<ComplianceLogSample>? ComplianceLogSample { get; set; }

        public virtual List<DeviceIBeaconAreaSample>? DeviceIBeaconAreaSample { get; set; }

        public virtual List<DeviceLocationSample>? DeviceLocationSample { get; set; }

        public virtual List<DeviceProfileDevicePoolSample>? DeviceProfileDevicePoolSample { get; set; }

        public virtual List<OnDeviceComplianceSample>? OnDeviceComplianceSamples { get; set; }

        public virtual List<WindowsDeviceStatusSample>? WindowsDeviceStatusSample { get; set; }

        public virtual List<WindowsSecurityInformationSampleV3>? WindowsSecurityInformationSampleV3 { get; set; }

        public virtual List<TimeWindowSample>? TimeWindowSamples { get; set; }

        public virtual List<ScriptSample>? ScriptSamples { get; set; }

        public virtual List<DataMaxPrinterSample>? DataMaxPrinterSamples { get; set; }
        public virtual List<ZebraPrinterSample>? ZebraPrinterSamples { get; set; }
        public virtual List<EpsonPrinterSample>? EpsonPrinterSamples { get; set; }
        public virtual List<ToshibaPrinterSample>? ToshibaPrinterSamples { get; set; }

        public virtual List<IpcSample>? IpcSamples { get; set; }

        public virtual List<ResourceStatusMessageSample>? ResourceStatusMessageSamples { get; set; }

        public virtual List<WorkflowStatusMessageSample>? WorkflowStatusMessageSamples { get; set; }

        public virtual List<WorkflowSelectiveStatusMessageSample>? WorkflowSelectiveStatusMessageSamples { get; set; }

        public virtual List<SystemUpdateSample>? SystemUpdateSamples { get; set; }

        /// <summary>
        /// Not virtual like the lists above; Count adds its size separately instead of going
        /// through the mapping.
        /// </summary>
        public List<DynamicSample>? DynamicSamples { get; set; }

        /// <summary>
        /// Resolves a sample type from its class name, ignoring case; returns false with a null
        /// type when the name was not registered.
        /// </summary>
        public static bool TryGetSampleType(string sample, out Type? sampleType) => SampleTypesDictionary.TryGetValue(sample, out sampleType);

        /// <summary>
        /// Only consults the static mapping, not this instance's data; an unregistered type throws
        /// instead of returning false, so the method never returns false.
        /// </summary>
        public bool CheckSample(Type type)
        {
            if (!SampleCollectionMapping.ContainsKey(type))
            {
                throw new InvalidOperationException($"Sample type:{type} does not exist.");
            }

            return true;
        }

        /// <summary>
        /// Same check as CheckSample, but reports an unregistered type by returning false rather
        /// than throwing.
        /// </summary>
        public bool TryCheckSample(Type type)
        {
            if (!SampleCollectionMapping.ContainsKey(type))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the shared validator instance; on failure the exception message is the text of the
        /// validation result, which holds the failure messages.
        /// </summary>
        public bool Validate()
        {
            var result = Validator.Instance.Validate(this);
            if (result.IsValid)
            {
                return true;
            }

            throw new InvalidOperationException(result.ToString());
        }

        /// <summary>
        /// Non-throwing form of Validate: the error text is null exactly when the collection is
        /// valid.
        /// </summary>
        public (bool isValid, string? error) TryValidate()
        {
            var result = Validator.Instance.Validate(this);
            if (result.IsValid)
            {
                return (true, null);
            }

            return (false, result.ToString());
        }

        /// <summary>
        /// True only when the type is registered and its property holds a list with at least one
        /// item; an unregistered type, a null list and an empty list all give false.
        /// </summary>
        public bool Any(Type sampleType)
        {
            if (SampleCollectionMapping.TryGetValue(sampleType, out var prop))
            {
                if (prop.GetValue(this) is not IList list)
                {
                    return false;
                }

                return list.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Gives back the list for a registered type only when it has items; for an unregistered
        /// type, a null list or an empty list it returns false and sets the out value to null,
        /// which Count relies on to treat those cases as zero.
        /// </summary>
        public bool TryGetValue(Type sample, out IList? sampleList)
        {
            if (SampleCollectionMapping.TryGetValue(sample, out var prop))
            {
                // GetValue reads this instance's property, so the result is the live list, not a
                // copy.
                sampleList = prop.GetValue(this) as IList;
                // A null list makes the comparison false, so it falls through like an empty one.
                if (sampleList?.Count > 0)
                {
                    return true;
                }
            }

            sampleList = null;
            return false;
        }

        /// <summary>
        /// Public properties reported for SampleCollection itself are scanned, so list properties
        /// added only in a derived class are never registered.
        /// </summary>
        private static void InitializeSampleCollection()
        {
            var properties = typeof(SampleCollection).GetProperties();
            foreach (var property in properties)
            {
                // Keeps only generic property types whose GUID matches that of the open List<>
                // type; other properties are skipped.
                if (property.PropertyType.IsGenericType && property.PropertyType.GUID == typeof(List<>).GUID)
                {
                    // Single() expects exactly one generic argument. Lists whose elements do not
                    // derive from BaseSample, such as DynamicSamples, are not registered.
                    if (typeof(BaseSample).IsAssignableFrom(property.PropertyType.GetGenericArguments().Single()))
                    {
                        var type = property.PropertyType.GetGenericArguments()[0];
                        // Indexer assignment: if two properties share an element type, the one
                        // scanned later replaces the earlier entry instead of throwing.
                        SampleCollectionMappingDictionary[type] = property;

                        // Keyed by the short type name, so two sample types with the same name in
                        // different namespaces would share one entry, the later one winning.
                        SampleTypesDictionary[type.Name] = type;
                    }
                }
            }
        }

        /// <summary>
        /// Each instance gets its own empty dictionary; it is separate from the typed list
        /// properties above.
        /// </summary>
        protected Dictionary<Type, IList> SampleCollections { get; set; } = new Dictionary<Type, IList>();

        /// <summary>
        /// Also created empty per instance.
        /// </summary>
        protected Dictionary<SampleTypes, InterdependentSample> InterdependentSamplesDictionary { get; set; } = new Dictionary<SampleTypes, InterdependentSample>();

        /// <summary>
        /// Rule set built once and shared by every SampleCollection; the private constructor means
        /// the static Instance is the only way to get it.
        /// </summary>
        private sealed class Validator : AbstractValidator<SampleCollection>
        {
            private Validator()
            {
                // For an int, NotEmpty fails on the default value 0, so a collection with no
                // samples in any registered list or in DynamicSamples is invalid.
                RuleFor(s => s.Count)
                    .NotEmpty();
                // NotEmpty also rejects an empty string, in addition to null.
                RuleFor(s => s.DeviceType)
                    .NotNull()
                    .NotEmpty();

                // Each per-list rule below runs the element type's own validator on every item,
                // and only when that list is not null; lists without a rule here are not checked
                // item by item.
                RuleForEach(s => s.ApplicationEventSamples)
                    .SetValidator(ApplicationEventSample.Validator.Instance)
                    .When(s => s.ApplicationEventSamples != null);

                RuleForEach(s => s.ApplicationListSamples)
                    .SetValidator(ApplicationListSample.Validator.Instance)
                    .When(s => s.ApplicationListSamples != null);

                RuleForEach(s => s.BiosSamples)
                    .SetValidator(BiosSample.Validator.Instance)
                    .When(s => s.BiosSamples != null);

                RuleForEach(s => s.CallLogSamples)
                    .SetValidator(CallLogSample.Validator.Instance)
                    .When(s => s.CallLogSamples != null);

                // The fully qualified type name is needed because the property of the same name
                // would otherwise be resolved in this lambda instead of the type.
                RuleForEach(s => s.ComplianceLogSample)
                    .SetValidator(EvteTo.UEM.DeviceSampling.Models.V2.ComplianceLogSample.Validator.Instance)
                    .When(s => s.ComplianceLogSample != null);

                RuleForEach(s => s.DeviceIBeaconAreaSample)
                    .SetValidator(EvteTo.UEM.DeviceSampling.Models.V2.DeviceIBeaconAreaSample.Validator.Instance)
                    .When(s => s.DeviceIBeaconAreaSample != null);

                RuleForEach(s => s.DiskEncryptionV3Samples)
                    .SetValidator(DiskEncryptionV3Sample.Validator.Instance)
                    .When(s => s.DiskEncryptionV3Samples != null);

                RuleForEach(s => s.InterdependentSamples)
                    .SetValidator(InterdependentSample.Validator.Instance)
                    .When(s => s.InterdependentSamples != null);

                RuleForEach(s => s.ManagedApplicationListSamples)
                    .SetValidator(ManagedApplicationListSample.Validator.Instance)
                    .When(s => s.ManagedApplicationListSamples != null);

                RuleForEach(s => s.ManagedMediaListSamples)
                    .SetValidator(ManagedMediaListSample.Validator.Instance)
                    .When(s => s.ManagedMediaListSamples != null);

                RuleForEach(s => s.OnDeviceComplianceSamples)
                    .SetValidator(OnDeviceComplianceSample.Validator.Instance)
                    .When(s => s.OnDeviceComplianceSamples != null);

                RuleForEach(s => s.OsUpdateSamples)
                    .SetValidator(OSUpdateSample.Validator.Instance)
                    .When(s => s.OsUpdateSamples != null);

                RuleForEach(s => s.ScheduleOsUpdateResultsListSamples)
                    .SetValidator(ScheduleOsUpdateResultsListSample.Validator.Instance)
                    .When(s => s.ScheduleOsUpdateResultsListSamples != null);

                RuleForEach(s => s.ScriptSamples)
                    .SetValidator(ScriptSample.Validator.Instance)
                    .When(s => s.ScriptSamples != null);

                RuleForEach(s => s.SecurityInformationSamples)
                    .SetValidator(SecurityInformationSample.Validator.Instance)
                    .When(s => s.SecurityInformationSamples != null);

                RuleForEach(s => s.SelectiveApplicationListSamples)
                    .SetValidator(SelectiveApplicationListSample.Validator.Instance)
                    .When(s => s.SelectiveApplicationListSamples != null);

                RuleForEach(s => s.SMSLogSamples)
                    .SetValidator(SmsLogSample.Validator.Instance)
                    .When(s => s.SMSLogSamples != null);

                RuleForEach(s => s.SystemSamplesV2)
                    .SetValidator(SystemSampleV2.Validator.Instance)
                    .When(s => s.SystemSamplesV2 != null);

                RuleForEach(s => s.TimeWindowSamples)
                    .SetValidator(TimeWindowSample.Validator.Instance)
                    .When(s => s.TimeWindowSamples != null);

                RuleForEach(s => s.WindowsDeviceStatusSample)
                    .SetValidator(EvteTo.UEM.DeviceSampling.Models.V2.WindowsDeviceStatusSample.Validator.Instance)
                    .When(s => s.WindowsDeviceStatusSample != null);

                RuleForEach(s => s.WindowsSecurityInformationSampleV2)
                    .SetValidator(EvteTo.UEM.DeviceSampling.Models.V2.WindowsSecurityInformationSampleV2.Validator.Instance)
                    .When(s => s.WindowsSecurityInformationSampleV2 != null);

                RuleForEach(s => s.WindowsSecurityInformationSampleV3)
                    .SetValidator(EvteTo.UEM.DeviceSampling.Models.V2.WindowsSecurityInformationSampleV3.Validator.Instance)
                    .When(s => s.WindowsSecurityInformationSampleV3 != null);

                // DynamicSamples gets two rules: each item is checked on its own here, then the
                // list as a whole is checked next.
                RuleForEach(s => s.DynamicSamples)
                    .SetValidator(DynamicSample.Validator.Instance)
                    .When(s => s.DynamicSamples != null);

                // Applied to the whole list rather than each item, so it can compare items with
                // one another through UniqueValidator.
                RuleFor(s => s.DynamicSamples)
                    .SetValidator(UniqueValidator<DynamicSample>.Instance)
                    .When(s => s.DynamicSamples != null);

                // Last per-list rule; the order of rules sets the order in which failure messages
                // appear in the result text.
                RuleForEach(s => s.SystemUpdateSamples)
                    .SetValidator(SystemUpdateSample.Validator.Instance)
                    .When(s => s.SystemUpdateSamples != null);
            }

            /// <summary>
            /// Created once when first needed and then reused, so the rules above are built only
            /// once.
            /// </summary>
            internal static Validator Instance { get; } = new Validator();
        }
    }
}
