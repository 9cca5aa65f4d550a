/*
 * Describes disk-encryption state for volumes: overall status, conversion progress, cipher method,
 * key protector, suspension and volume kind, plus a three-state enabled value. Six of the seven
 * enums map to upper-case EnumMember strings, which Json.NET writes instead of names. The
 * three-valued status enum has none and uses member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BitlockerStatus
    {
        [EnumMember(Value = "UNKNOWN")]
        Unknown = 0,
        [EnumMember(Value = "NOT_ENCRYPTED")]
        NotEncrypted = 1,
        /// <summary>
        /// The same wire strings recur with other numbers. "ENCRYPTION_IN_PROGRESS" is 2 here but 0
        /// in ConversionStatus, so casting the integer from one enum to the other lands on a
        /// different member.
        /// </summary>
        [EnumMember(Value = "ENCRYPTION_IN_PROGRESS")]
        EncryptionInProgress = 2,
        [EnumMember(Value = "ENCRYPTED")]
        Encrypted = 3,
        [EnumMember(Value = "ENCRYPTED_PARTIALLY_PROTECTED")]
        EncryptedPartiallyProtected = 4,
        /// <summary>
        /// "SUSPENDED" is 5 here and 1 in SuspendedStatus, so any mapping between the two must go
        /// by string or name, not by number.
        /// </summary>
        [EnumMember(Value = "SUSPENDED")]
        Suspended = 5,
        [EnumMember(Value = "SUSPENDED_SCHEDULED")]
        SuspendedScheduled = 6,
        [EnumMember(Value = "DECRYPTION_IN_PROGRESS")]
        DecryptionInProgress = 7,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConversionStatus
    {
        [EnumMember(Value = "ENCRYPTION_IN_PROGRESS")]
        EncryptionInProgress = 0,
        [EnumMember(Value = "USED_SPACE_ONLY_ENCRYPTED")]
        UsedSpaceOnlyEncrypted = 1,
        [EnumMember(Value = "FULLY_ENCRYPTED")]
        FullyEncrypted = 2,
        [EnumMember(Value = "FULLY_DECRYPTED")]
        FullyDecrypted = 3,
        [EnumMember(Value = "DECRYPTION_IN_PROGRESS")]
        DecryptionInProgress = 4,
    }

    /// <summary>
    /// This enum has no EnumMember values, so JSON carries "Unknown", "Enabled" or "Disabled".
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DellDdpeStatus
    {
        Unknown = 0,
        Enabled = 1,
        Disabled = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum EncryptionMethod
    {
        [EnumMember(Value = "UNKNOWN")]
        Unknown = 0,
        /// <summary>
        /// The numbers skip 1, 2 and 5. Reading "AES_CBC128_BIT" yields AesCbc128Bit, whose integer
        /// value is 3, and a cast of 1 matches no member.
        /// </summary>
        [EnumMember(Value = "AES_CBC128_BIT")]
        AesCbc128Bit = 3,
        [EnumMember(Value = "AES_CBC256_BIT")]
        AesCbc256Bit = 4,
        [EnumMember(Value = "XTS_AES128_BIT")]
        XtsAes128Bit = 6,
        [EnumMember(Value = "XTS_AES256_BIT")]
        XtsAes256Bit = 7,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum KeyProtectorType
    {
        [EnumMember(Value = "NUMERICAL_PASSWORD")]
        NumericalPassword = 0,
        [EnumMember(Value = "TPM")]
        Tpm = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SuspendedStatus
    {
        [EnumMember(Value = "NOT_SUSPENDED")]
        NotSuspended = 0,
        [EnumMember(Value = "SUSPENDED")]
        Suspended = 1,
        [EnumMember(Value = "SUSPENDED_SCHEDULED")]
        SuspendedScheduled = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum VolumeType
    {
        [EnumMember(Value = "OPERATING_SYSTEM")]
        OperatingSystem = 0,
        [EnumMember(Value = "DATA")]
        Data = 1,
    }
}
