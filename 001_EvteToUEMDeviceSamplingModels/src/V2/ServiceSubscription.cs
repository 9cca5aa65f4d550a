/*
 * Holds one cellular subscription's card, carrier, network codes, device identifiers, labels, slot
 * and voice or data preference as plain data. JSON serialization skips any property left null, and
 * the nullable codes and flags let unreported values stay absent.
 */
using System;

using Newtonsoft.Json;
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ServiceSubscription
    {
        public string CardID { get; set; }

        public string CarrierSettingsVersion { get; set; }

        public string CurrentCarrier { get; set; }

        public uint? CurrentMCC { get; set; }

        public uint? CurrentMNC { get; set; }

        public string Imei { get; set; }

        public bool? IsDataPreferred { get; set; }

        public bool? IsVoicePreferred { get; set; }

        public string Label { get; set; }

        public string LabelID { get; set; }

        public string Meid { get; set; }

        public string PhoneNumber { get; set; }

        public string Slot { get; set; }
    }
}
