/*
 * Holds device samples grouped by their compile-time .NET type and exposes each group through a
 * typed property that looks the list up on every read. Samples come in through Add or AddRange,
 * which key the shared SampleCollections store by the generic argument. They can also come in
 * through AddInterdependentSample, which routes the seven list kinds in InterdependentSamplesMap
 * into one InterdependentSample parent. That parent is kept in InterdependentSamplesDictionary and
 * also stored as an ordinary entry. The enumerator walks the same store, and
 * InterdependentSampleConverter reads the map to pick each child's class when parsing JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using EvteTo.UEM.DeviceSampling.Models.V2.Resource;
using EvteTo.UEM.DeviceSampling.Models.V2.Workflow;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Properties whose getters return null, meaning no list of that type is stored, are left out
    /// of the serialized JSON rather than written as null.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class InterrogatorCollection : SampleCollection, IEnumerable<IList<InterrogatorTypedSample>>
    {
        /// <summary>
        /// Maps each of seven list sample kinds to a pair: Item1 is the key of the parent group the
        /// sample joins, and Item2 is the class used to deserialize it. Every entry has the same
        /// Item1, the OR of all seven flags, so all seven kinds share one parent. Giving a kind a
        /// different Item1 would put it in a separate parent.
        /// </summary>
        public static readonly IReadOnlyDictionary<SampleTypes, (SampleTypes, Type)> InterdependentSamplesMap = new Dictionary<SampleTypes, (SampleTypes, Type)> {
            { SampleTypes.ApplicationListSamples, (SampleTypes.ApplicationListSamples  | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(ApplicationListSample)) },
            { SampleTypes.ManagedAppList, (SampleTypes.ApplicationListSamples | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(ManagedApplicationListSample)) },
            { SampleTypes.PolicyProductListSamples, (SampleTypes.ApplicationListSamples  | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(PolicyProductListSample)) },
            { SampleTypes.PolicyList, (SampleTypes.ApplicationListSamples  | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(PolicyListSample)) },
            { SampleTypes.ProfileListSamples, (SampleTypes.ApplicationListSamples  | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(ProfileListSample)) },
            { SampleTypes.DeviceCustomAttribute, (SampleTypes.ApplicationListSamples  | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(DeviceCustomAttributeListSample)) },
            { SampleTypes.PolicyEventActionListSample, (SampleTypes.ApplicationListSamples  | SampleTypes.ProfileListSamples | SampleTypes.PolicyProductListSamples | SampleTypes.PolicyEventActionListSample | SampleTypes.DeviceCustomAttribute | SampleTypes.ManagedAppList | SampleTypes.PolicyList, typeof(PolicyEventActionListSample)) },
        };

        /// <summary>
        /// Each getter repeats the lookup and returns the stored list itself, not a copy, so adding
        /// to the returned list changes the collection. It yields null until a sample has been
        /// added under that exact type.
        /// </summary>
        [JsonIgnore]
        public override List<CellSignalQualitySample> CellSignalQualitySamples => GetSampleListFromCollection<CellSignalQualitySample>();
        /// <summary>
        /// Versioned lists are written under dotted names such as "CellSignalQualitySamples.2",
        /// while the unversioned list beside them is kept out of JSON.
        /// </summary>
        [JsonProperty(PropertyName = "CellSignalQualitySamples.2")]
        public override List<CellSignalQualitySampleV2> CellSignalQualitySamplesV2 => GetSampleListFromCollection<CellSignalQualitySampleV2>();

        [JsonIgnore]
        public override List<GpsCoordinateSample> GPSCoordinateSamples => GetSampleListFromCollection<GpsCoordinateSample>();
        [JsonProperty(PropertyName = "GPSCoordinateSamples.2")]
        public override List<GpsExtendedCoordinateSample> GPSExtendedCoordinateSamples => GetSampleListFromCollection<GpsExtendedCoordinateSample>();

        [JsonIgnore]
        public override List<MemorySample> MemorySamples => GetSampleListFromCollection<MemorySample>();

        [JsonIgnore]
        public override List<NetworkAdapterSample> NetworkAdapterSamples => GetSampleListFromCollection<NetworkAdapterSample>();
        [JsonIgnore]
        public override List<NetworkWlanSample> NetworkWLANSamples => GetSampleListFromCollection<NetworkWlanSample>();
        [JsonProperty(PropertyName = "NetworkWLANSamples.2")]
        public override List<NetworkWlanSampleV2> NetworkWLANSamplesV2 => GetSampleListFromCollection<NetworkWlanSampleV2>();

        [JsonIgnore]
        public override List<PowerSample> PowerSamples => GetSampleListFromCollection<PowerSample>();
        [JsonProperty(PropertyName = "PowerSamples.2")]
        public override List<PowerSampleV2> PowerSamplesV2 => GetSampleListFromCollection<PowerSampleV2>();

        /// <summary>
        /// Of the SystemSamples family, only versions 2 through 9 are serialized, each under its
        /// own numeric suffix.
        /// </summary>
        [JsonIgnore]
        public override List<SystemSample> SystemSamples => GetSampleListFromCollection<SystemSample>();
        [JsonProperty(PropertyName = "SystemSamples.2")]
        public override List<SystemSampleV2> SystemSamplesV2 => GetSampleListFromCollection<SystemSampleV2>();
        [JsonProperty(PropertyName = "SystemSamples.3")]
        public override List<SystemSampleV3> SystemSamplesV3 => GetSampleListFromCollection<SystemSampleV3>();
        [JsonProperty(PropertyName = "SystemSamples.4")]
        public override List<SystemSampleV4> SystemSamplesV4 => GetSampleListFromCollection<SystemSampleV4>();
        [JsonProperty(PropertyName = "SystemSamples.5")]
        public override List<SystemSampleV5> SystemSamplesV5 => GetSampleListFromCollection<SystemSampleV5>();
        [JsonProperty(PropertyName = "SystemSamples.6")]
        public override List<SystemSampleV6> SystemSamplesV6 => GetSampleListFromCollection<SystemSampleV6>();
        [JsonProperty(PropertyName = "SystemSamples.7")]
        public override List<SystemSampleV7> SystemSamplesV7 => GetSampleListFromCollection<SystemSampleV7>();
        [JsonProperty(PropertyName = "SystemSamples.8")]
        public override List<SystemSampleV8> SystemSamplesV8 => GetSampleListFromCollection<SystemSampleV8>();
        [JsonProperty(PropertyName = "SystemSamples.9")]
        public override List<SystemSampleV9> SystemSamplesV9 => GetSampleListFromCollection<SystemSampleV9>();

        [JsonIgnore]
        public override List<CallLogSample> CallLogSamples => GetSampleListFromCollection<CallLogSample>();
        [JsonIgnore]
        public override List<SmsLogSample> SMSLogSamples => GetSampleListFromCollection<SmsLogSample>();
        [JsonIgnore]
        public override List<CellInformationSample> CellInformationSamples => GetSampleListFromCollection<CellInformationSample>();
        [JsonIgnore]
        public override List<BluetoothInformationSample> BluetoothInformationSamples => GetSampleListFromCollection<BluetoothInformationSample>();

        /// <summary>
        /// Samples that went through AddInterdependentSample sit inside the parent, not here, so
        /// this list and the other six mapped list properties do not show them.
        /// </summary>
        [JsonIgnore]
        public override List<ApplicationListSample> ApplicationListSamples => GetSampleListFromCollection<ApplicationListSample>();
        [JsonIgnore]
        public override List<SelectiveApplicationListSample> SelectiveApplicationListSamples => GetSampleListFromCollection<SelectiveApplicationListSample>();
        [JsonIgnore]
        public override List<CertificateListSample> CertificateListSamples => GetSampleListFromCollection<CertificateListSample>();
        [JsonIgnore]
        public override List<SecurityInformationSample> SecurityInformationSamples => GetSampleListFromCollection<SecurityInformationSample>();

        [JsonIgnore]
        public override List<WindowsInformationSample> WindowsInformationSamples => GetSampleListFromCollection<WindowsInformationSample>();

        [JsonIgnore]
        public override List<EasSample> EasSamples => GetSampleListFromCollection<EasSample>();

        [JsonIgnore]
        public override List<ProfileListSample> ProfileListSamples => GetSampleListFromCollection<ProfileListSample>();

        [JsonIgnore]
        public override List<RestrictionsSample> RestrictionsSamples => GetSampleListFromCollection<RestrictionsSample>();

        [JsonIgnore]
        public override List<ProvisioningProfileListSample> ProvisioningProfileListSamples => GetSampleListFromCollection<ProvisioningProfileListSample>();

        [JsonIgnore]
        public override List<ManagedApplicationListSample> ManagedApplicationListSamples => GetSampleListFromCollection<ManagedApplicationListSample>();

        [JsonIgnore]
        public override List<ManagedMediaListSample> ManagedMediaListSamples => GetSampleListFromCollection<ManagedMediaListSample>();

        [JsonIgnore]
        public override List<MobileDataUsageSample> MobileDataUsageSamples => GetSampleListFromCollection<MobileDataUsageSample>();

        [JsonIgnore]
        public override List<VMInstanceList> VMInstanceList => GetSampleListFromCollection<VMInstanceList>();

        [JsonIgnore]
        public override List<ApplicationEventSample> ApplicationEventSamples => GetSampleListFromCollection<ApplicationEventSample>();

        [JsonIgnore]
        public override List<DeviceCapabilitySample> DeviceCapabilitySamples => GetSampleListFromCollection<DeviceCapabilitySample>();

        [JsonIgnore]
        public override List<DiskEncryptionSample> DiskEncryptionSamples => GetSampleListFromCollection<DiskEncryptionSample>();

        [JsonIgnore]
        public override List<DiskEncryptionV2Sample> DiskEncryptionV2Samples => GetSampleListFromCollection<DiskEncryptionV2Sample>();

        [JsonIgnore]
        public override List<DiskEncryptionV3Sample> DiskEncryptionV3Samples => GetSampleListFromCollection<DiskEncryptionV3Sample>();

        [JsonIgnore]
        public override List<ManagedApplicationFeedbackSample> ManagedApplicationFeedbackSamples => GetSampleListFromCollection<ManagedApplicationFeedbackSample>();

        [JsonIgnore]
        public override List<PolicyListSample> PolicyListSamples => GetSampleListFromCollection<PolicyListSample>();

        [JsonIgnore]
        public override List<PolicyProductListSample> PolicyProductListSamples => GetSampleListFromCollection<PolicyProductListSample>();

        [JsonIgnore]
        public override List<CollectedMetricsSample> CollectedMetricsSamples => GetSampleListFromCollection<CollectedMetricsSample>();

        [JsonIgnore]
        public override List<ActivationLockBypassCodeSample> ActivationLockBypassCodeSamples => GetSampleListFromCollection<ActivationLockBypassCodeSample>();

        [JsonIgnore]
        public override List<DeviceCustomAttributeListSample> DeviceCustomAttributeListSamples => GetSampleListFromCollection<DeviceCustomAttributeListSample>();

        [JsonIgnore]
        public override List<SensorListSample> SensorListSamples => GetSampleListFromCollection<SensorListSample>();

        [JsonIgnore]
        public override List<WindowsWmiSample> WindowsWmiSamples => GetSampleListFromCollection<WindowsWmiSample>();

        [JsonIgnore]
        public override List<AvailableOSUpdatesListSample> AvailableOsUpdatesListSamples => GetSampleListFromCollection<AvailableOSUpdatesListSample>();

        [JsonIgnore]
        public override List<ScheduleOsUpdateResultsListSample> ScheduleOsUpdateResultsListSamples => GetSampleListFromCollection<ScheduleOsUpdateResultsListSample>();

        [JsonIgnore]
        public override List<OsUpdateStatusListSample> OsUpdateStatusListSamples => GetSampleListFromCollection<OsUpdateStatusListSample>();

        [JsonIgnore]
        public override List<HealthAttestationSample> HealthAttestationSample => GetSampleListFromCollection<HealthAttestationSample>();

        [JsonIgnore]
        public override List<ManagedLicenseListSample> ManagedLicenseListSamples => GetSampleListFromCollection<ManagedLicenseListSample>();

        [JsonIgnore]
        public override List<ManagedLicenseListSampleV2> ManagedLicenseListSamplesV2 => GetSampleListFromCollection<ManagedLicenseListSampleV2>();

        [JsonIgnore]
        public override List<UserListSample> UserListSamples => GetSampleListFromCollection<UserListSample>();

        [JsonIgnore]
        public override List<OSUpdateSample> OsUpdateSamples => GetSampleListFromCollection<OSUpdateSample>();

        [JsonIgnore]
        public override List<PolicyEventActionListSample> PolicyEventActionListSample => GetSampleListFromCollection<PolicyEventActionListSample>();

        [JsonIgnore]
        public override List<FileActionListSample> FileActionListSamples => GetSampleListFromCollection<FileActionListSample>();

        [JsonIgnore]
        public override List<EventActionListSample> EventActionListSamples => GetSampleListFromCollection<EventActionListSample>();

        [JsonIgnore]
        public override List<ProductJobListSample> ProductJobListSamples => GetSampleListFromCollection<ProductJobListSample>();

        [JsonIgnore]
        public override List<BiosSample> BiosSamples => GetSampleListFromCollection<BiosSample>();

        [JsonIgnore]
        public override List<UserDataSample> UserDataSamples => GetSampleListFromCollection<UserDataSample>();

        [JsonIgnore]
        public override List<EfotaSample> EfotaSamples => GetSampleListFromCollection<EfotaSample>();

        [JsonIgnore]
        public override List<OemUpdateListSample> OemUpdateListSamples => GetSampleListFromCollection<OemUpdateListSample>();

        /// <summary>
        /// AddInterdependentSample stores a parent here only when it creates one, so samples routed
        /// through it give a single entry for the shared group. Parents passed straight to Add show
        /// up here as well.
        /// </summary>
        [JsonIgnore]
        public override List<InterdependentSample> InterdependentSamples => GetSampleListFromCollection<InterdependentSample>();

        [JsonIgnore]
        public override List<WindowsSecurityInformationSample> WindowsSecurityInformationSample => GetSampleListFromCollection<WindowsSecurityInformationSample>();
        [JsonIgnore]
        public override List<WindowsSecurityInformationSampleV2> WindowsSecurityInformationSampleV2 => GetSampleListFromCollection<WindowsSecurityInformationSampleV2>();
        [JsonIgnore]
        public override List<BaselineSample> BaselineSample => GetSampleListFromCollection<BaselineSample>();
        [JsonIgnore]
        public override List<DeviceComplianceAttributeSample> DeviceComplianceAttributeSamples => GetSampleListFromCollection<DeviceComplianceAttributeSample>();

        [JsonIgnore]
        public override List<ComplianceLogSample> ComplianceLogSample => GetSampleListFromCollection<ComplianceLogSample>();

        [JsonIgnore]
        public override List<DeviceIBeaconAreaSample> DeviceIBeaconAreaSample => GetSampleListFromCollection<DeviceIBeaconAreaSample>();

        [JsonIgnore]
        public override List<DeviceLocationSample> DeviceLocationSample => GetSampleListFromCollection<DeviceLocationSample>();

        [JsonIgnore]
        public override List<DeviceProfileDevicePoolSample> DeviceProfileDevicePoolSample => GetSampleListFromCollection<DeviceProfileDevicePoolSample>();

        [JsonIgnore]
        public override List<OnDeviceComplianceSample> OnDeviceComplianceSamples => GetSampleListFromCollection<OnDeviceComplianceSample>();

        [JsonIgnore]
        public override List<WindowsDeviceStatusSample> WindowsDeviceStatusSample => GetSampleListFromCollection<WindowsDeviceStatusSample>();

        [JsonIgnore]
        public override List<WindowsSecurityInformationSampleV3> WindowsSecurityInformationSampleV3 => GetSampleListFromCollection<WindowsSecurityInformationSampleV3>();

        [JsonIgnore]
        public override List<TimeWindowSample> TimeWindowSamples => GetSampleListFromCollection<TimeWindowSample>();

        [JsonIgnore]
        public override List<ScriptSample> ScriptSamples => GetSampleListFromCollection<ScriptSample>();

        [JsonIgnore]
        public override List<DataMaxPrinterSample> DataMaxPrinterSamples => GetSampleListFromCollection<DataMaxPrinterSample>();

        [JsonIgnore]
        public override List<ZebraPrinterSample> ZebraPrinterSamples => GetSampleListFromCollection<ZebraPrinterSample>();

        [JsonIgnore]
        public override List<IpcSample> IpcSamples => GetSampleListFromCollection<IpcSample>();

        [JsonIgnore]
        public override List<EpsonPrinterSample> EpsonPrinterSamples => GetSampleListFromCollection<EpsonPrinterSample>();

        [JsonIgnore]
        public override List<ResourceStatusMessageSample> ResourceStatusMessageSamples => GetSampleListFromCollection<ResourceStatusMessageSample>();

        [JsonIgnore]
        public override List<WorkflowStatusMessageSample> WorkflowStatusMessageSamples => GetSampleListFromCollection<WorkflowStatusMessageSample>();

        [JsonIgnore]
        public override List<WorkflowSelectiveStatusMessageSample> WorkflowSelectiveStatusMessageSamples => GetSampleListFromCollection<WorkflowSelectiveStatusMessageSample>();

        [JsonIgnore]
        public override List<SystemUpdateSample> SystemUpdateSamples => GetSampleListFromCollection<SystemUpdateSample>();

        /// <summary>
        /// Lookup is by exact type, so a new typed property only finds samples that were added with
        /// that same class as T.
        /// </summary>
        [JsonIgnore]
        public override List<ToshibaPrinterSample> ToshibaPrinterSamples => GetSampleListFromCollection<ToshibaPrinterSample>();

        /// <summary>
        /// The non-generic form required by IEnumerable delegates to the generic one, so both
        /// interfaces yield the same lists.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields one list per stored type, copied as InterrogatorTypedSample, because
        /// List&lt;T&gt; is not covariant.
        /// </summary>
        public IEnumerator<IList<InterrogatorTypedSample>> GetEnumerator()
        {
            // Changes to a yielded list do not reach the store, though the sample objects in it
            // are shared. An interdependent parent comes out as a single item; its children are
            // not listed separately.
            foreach (var collection in SampleCollections.Values)
                yield return collection.Cast<InterrogatorTypedSample>().ToList();
        }

        /// <summary>
        /// Each item goes through Add with the sequence's own T. A List&lt;ProfileListSample&gt;
        /// therefore lands under typeof(ProfileListSample), while an
        /// IEnumerable&lt;InterrogatorTypedSample&gt; would file everything under the base type,
        /// where no typed property finds it.
        /// </summary>
        public void AddRange<T>(IEnumerable<T> interrogatorSamples) where T : InterrogatorTypedSample
        {
            foreach (var sample in interrogatorSamples)
                Add(sample);
        }

        /// <summary>
        /// Files the sample by the compile-time T, not by its runtime class.
        /// </summary>
        public void Add<T>(T interrogatorTypedSample) where T : InterrogatorTypedSample
        {
            // Example: Add(new PowerSampleV2()) keys by typeof(PowerSampleV2), so PowerSamplesV2
            // finds it. Add<InterrogatorTypedSample>(powerSample) keys by the base type, and
            // PowerSamplesV2 stays null.
            var sampleType = typeof(T);
            // The list is created on first use as List<T>, which is what lets the as-cast to
            // List<T> in GetSampleListFromCollection succeed later.
            if (!SampleCollections.ContainsKey(sampleType))
                SampleCollections.Add(sampleType, new List<T>());

            // sampleType equals typeof(T) here, so the list just created or found is returned and
            // is not null at this point.
            GetSampleListFromCollection<T>(sampleType).Add(interrogatorTypedSample);
        }

        /// <summary>
        /// Returns true when the sample's SampleType is a map key and the sample was placed in a
        /// parent. Otherwise it returns false and stores nothing, leaving the caller to use Add
        /// instead.
        /// </summary>
        public bool AddInterdependentSample<T>(T interrogatorTypedSample) where T : InterrogatorTypedSample
        {
            // The lookup uses the SampleType value the sample reports, not its class or T.
            if (InterdependentSamplesMap.TryGetValue(interrogatorTypedSample.SampleType, out var valueTuple))
            {
                var sample = (InterrogatorTypedSample)interrogatorTypedSample;
                if (sample != null)
                {
                    // Parents are found by Item1, the group key, so later samples of any of the
                    // seven kinds join the parent made for the first. Example: a ProfileListSample
                    // followed by a PolicyListSample both resolve to the same Item1, so one parent
                    // ends up holding both.
                    if (InterdependentSamplesDictionary.TryGetValue(valueTuple.Item1, out var parent))
                    {
                        parent.Add(sample);
                    }
                    else
                    {
                        // This is the first sample for the group: the parent is made, recorded
                        // under the group key, and then stored as an ordinary entry.
                        parent = new InterdependentSample();
                        parent.Add(sample);
                        InterdependentSamplesDictionary.Add(valueTuple.Item1, parent);
                        // Add runs with T = InterdependentSample, which is the key the
                        // InterdependentSamples property looks up. Without this step, the parent
                        // would be reachable only through InterdependentSamplesDictionary and
                        // would not appear when enumerating.
                        Add(parent);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the stored list for type, defaulting to typeof(T). It returns null when nothing
        /// is stored under that key or when the stored object is not a List&lt;T&gt;.
        /// </summary>
        private List<T> GetSampleListFromCollection<T>(Type type = null) where T : InterrogatorTypedSample
        {
            type = type ?? typeof(T);
            // The bool result is not checked: on a miss the out value is null, and the as-cast
            // below passes that null through.
            SampleCollections.TryGetValue(type, out var sampleCollectionAsT);
            // An as-cast rather than a hard cast, so a type mismatch gives null instead of an
            // exception.
            return sampleCollectionAsT as List<T>;
        }
    }
}
