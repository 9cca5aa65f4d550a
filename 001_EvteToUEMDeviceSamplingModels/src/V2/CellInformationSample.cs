/*
 * Describes a device's cellular state: carrier and network codes, roaming and preference flags,
 * identifiers and a list of service subscriptions. It renders all of this as text for hashing.
 * GetSampleValueToComputeHash appends the sample type, then the properties in alphabetical order.
 * The subscription list is written in place at the ServiceSubscriptions position, between
 * PhoneNumber and Slot. No validator is defined here, so none of these values is checked.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Text;
    
    
    [System.SerializableAttribute()]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class CellInformationSample : InterrogatorTypedSample {
        
        public string SubscriberID { get; set; }
        
        public string APN { get; set; }
        
        public string CardID { get; set; }
        
        public string CarrierSettingsVersion { get; set; }
        
        public string CurrentCarrier { get; set; }
        
        /// <summary>
        /// The four network codes are nullable and unsigned; null adds nothing to the hash text,
        /// while 0 adds "0".
        /// </summary>
        public Nullable<uint> CurrentMCC { get; set; }
        
        public Nullable<uint> CurrentMNC { get; set; }
        
        public System.Nullable<bool> DataRoamingEnabled { get; set; }
        
        public string HomeCarrier { get; set; }
        
        public Nullable<uint> HomeMCC { get; set; }
        
        public Nullable<uint> HomeMNC { get; set; }
        
        public string Imei { get; set; }
        
        public System.Nullable<bool> IsDataPreferred { get; set; }
        
        public System.Nullable<bool> IsRoaming { get; set; }
        
        public System.Nullable<bool> IsVoicePreferred { get; set; }
        
        public string Label { get; set; }
        
        public string LabelID { get; set; }
        
        public string Meid { get; set; }
        
        public System.Nullable<bool> PersonalHotspotEnabled { get; set; }
        
        public string PhoneNumber { get; set; }
        
        /// <summary>
        /// May be null or empty; either way nothing is added to the hash text at this position.
        /// </summary>
        public List<ServiceSubscription> ServiceSubscriptions { get; set; }
        
        public string Slot { get; set; }
        
        public System.Nullable<bool> VoiceRoamingEnabled { get; set; }
        
        public override SampleTypes SampleType => SampleTypes.CellInformationSamples;
        
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder) {
            // Every append adds nothing for null, so a sample with all properties null hashes as
            // "CellInformationSamples" alone on an empty builder.
            stringBuilder.Append(SampleType);
            stringBuilder.Append(SubscriberID);
            stringBuilder.Append(APN);
            stringBuilder.Append(CardID);
            stringBuilder.Append(CarrierSettingsVersion);
            stringBuilder.Append(CurrentCarrier);
            stringBuilder.Append(CurrentMCC);
            stringBuilder.Append(CurrentMNC);
            stringBuilder.Append(DataRoamingEnabled);
            stringBuilder.Append(HomeCarrier);
            stringBuilder.Append(HomeMCC);
            stringBuilder.Append(HomeMNC);
            stringBuilder.Append(Imei);
            stringBuilder.Append(IsDataPreferred);
            stringBuilder.Append(IsRoaming);
            stringBuilder.Append(IsVoicePreferred);
            stringBuilder.Append(Label);
            stringBuilder.Append(LabelID);
            stringBuilder.Append(Meid);
            stringBuilder.Append(PersonalHotspotEnabled);
            stringBuilder.Append(PhoneNumber);
            // Subscriptions are written in list order, thirteen fields each, with nothing marking
            // where one ends and the next begins, so reordering the list changes the text.
            if ((ServiceSubscriptions != null)) {
                foreach (var serviceSubscription in ServiceSubscriptions) {
                    stringBuilder.Append(serviceSubscription.CardID);
                    stringBuilder.Append(serviceSubscription.CarrierSettingsVersion);
                    stringBuilder.Append(serviceSubscription.CurrentCarrier);
                    stringBuilder.Append(serviceSubscription.CurrentMCC);
                    stringBuilder.Append(serviceSubscription.CurrentMNC);
                    stringBuilder.Append(serviceSubscription.Imei);
                    stringBuilder.Append(serviceSubscription.IsDataPreferred);
                    stringBuilder.Append(serviceSubscription.IsVoicePreferred);
                    stringBuilder.Append(serviceSubscription.Label);
                    stringBuilder.Append(serviceSubscription.LabelID);
                    stringBuilder.Append(serviceSubscription.Meid);
                    stringBuilder.Append(serviceSubscription.PhoneNumber);
                    stringBuilder.Append(serviceSubscription.Slot);
                }
            }
            // Slot and VoiceRoamingEnabled come after the subscriptions to keep the alphabetical
            // order; moving them changes the text whenever any subscription is present.
            stringBuilder.Append(Slot);
            stringBuilder.Append(VoiceRoamingEnabled);
            // Returns the builder's whole content, including anything the caller wrote before.
            return stringBuilder.ToString();
        }
    }
}
