/*
 * Models system update records for a device, builds their text from GetSampleValueToComputeHash
 * and defines their validation rules. SystemUpdateEntry binds each field to a snake_case JSON key
 * through Newtonsoft attributes. SystemUpdateSample carries a list of those entries and appends
 * the sample type, then each entry's fields in list order. Each class exposes one shared
 * FluentValidation validator through Instance, and the sample's validator passes each list item to
 * the entry validator.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using FluentValidation;

    using Newtonsoft.Json;

    /// <summary>
    /// JSON keys are fixed by the attributes, so renaming a property keeps the wire format, but
    /// editing a key does not.
    /// </summary>
    [System.Serializable]
    public class SystemUpdateEntry
    {
        [JsonProperty("device_uuid")]
        public Guid DeviceUuid { get; set; }

        [JsonProperty("tenant_uuid")]
        public Guid TenantUuid { get; set; }

        [JsonProperty("policy_uuid")]
        public Guid? PolicyUuid { get; set; }

        [JsonProperty("update_identifier")]
        public Guid UpdateIdentifier { get; set; }

        [JsonProperty("article_id")]
        public string ArticleId { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("revision")]
        public int? Revision { get; set; }

        [JsonProperty("build")]
        public int? Build { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("installed_at")]
        public DateTimeOffset? InstalledAt { get; set; }

        [JsonProperty("size")]
        public long? Size { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("is_reboot_needed")]
        public bool? IsRebootNeeded { get; set; }

        [JsonProperty("update_type")]
        public string UpdateType { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("publisher")]
        public string Publisher { get; set; }

        [JsonProperty("release_date")]
        public DateTime? ReleaseDate { get; set; }

        [JsonProperty("expiration_date")]
        public DateTime? ExpirationDate { get; set; }

        [JsonProperty("is_signed")]
        public bool? IsSigned { get; set; }

        /// <summary>
        /// Built once through the private constructor and reused through Instance, so rules are
        /// registered only here.
        /// </summary>
        internal sealed class Validator : AbstractValidator<SystemUpdateEntry>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // NotEmpty on a Guid fails for Guid.Empty, which is what a missing device_uuid
                // leaves after deserialization. On the string rules below, it fails for null,
                // empty or whitespace text. TenantUuid and the other fields have no rule.
                RuleFor(s => s.DeviceUuid)
                    .NotEmpty().WithName("DeviceUuid");
                RuleFor(s => s.UpdateIdentifier)
                    .NotEmpty().WithName("UpdateIdentifier");
                RuleFor(s => s.Platform)
                    .NotEmpty().WithName("Platform");
                RuleFor(s => s.Status)
                    .NotEmpty().WithName("Status");
                RuleFor(s => s.Source)
                    .NotEmpty().WithName("Source");
            }
        }
    }

    [System.Serializable]
    public class SystemUpdateSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.ApplicationListSamples;

        public List<SystemUpdateEntry>? SystemUpdateEntries { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The sample type, ApplicationListSamples, is written first. A null list and an empty
            // list both leave only that value, so they give the same string.
            stringBuilder.Append(this.SampleType);
            if (this.SystemUpdateEntries != null)
            {
                foreach (var entry in this.SystemUpdateEntries)
                {
                    // For each entry the fields follow this fixed order with no separators. Null
                    // values add nothing and dates use the current culture. Reordering the list or
                    // these lines changes the result.
                    stringBuilder.Append(entry.ArticleId);
                    stringBuilder.Append(entry.Build);
                    stringBuilder.Append(entry.Category);
                    stringBuilder.Append(entry.Description);
                    stringBuilder.Append(entry.DeviceUuid);
                    stringBuilder.Append(entry.ExpirationDate);
                    stringBuilder.Append(entry.InstalledAt);
                    stringBuilder.Append(entry.IsRebootNeeded);
                    stringBuilder.Append(entry.IsSigned);
                    stringBuilder.Append(entry.Platform);
                    stringBuilder.Append(entry.PolicyUuid);
                    stringBuilder.Append(entry.Publisher);
                    stringBuilder.Append(entry.ReleaseDate);
                    stringBuilder.Append(entry.Revision);
                    stringBuilder.Append(entry.Size);
                    stringBuilder.Append(entry.Source);
                    stringBuilder.Append(entry.Status);
                    stringBuilder.Append(entry.UpdateType);
                    stringBuilder.Append(entry.TenantUuid);
                    stringBuilder.Append(entry.Title);
                    stringBuilder.Append(entry.UpdateIdentifier);
                    stringBuilder.Append(entry.Version);
                }
            }

            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<SystemUpdateSample>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // When keeps the per-item rules from running on a null list, so a sample with no
                // entries passes. The ! only silences the nullable warning inside that guard.
                When(s => s.SystemUpdateEntries != null, () =>
                    RuleForEach(s => s.SystemUpdateEntries!)
                        .SetValidator(SystemUpdateEntry.Validator.Instance)
                );
            }
        }
    }
}
