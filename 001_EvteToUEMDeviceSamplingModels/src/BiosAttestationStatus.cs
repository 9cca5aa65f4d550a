/*
 * Enumerates result codes of a BIOS verification step, which Json.NET serializes by member name.
 * The Fake members repeat the real codes offset by 100, so a real code n has its Fake counterpart
 * at n + 100.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BiosAttestationStatus
    {
        /// <summary>
        /// VerificationUtilityNotInstalled is 0 and therefore the default value, not Unknown, which
        /// is 22.
        /// </summary>
        VerificationUtilityNotInstalled = 0,
        Pass = 1,
        Fail = 2,
        NoNetworkPresent = 3,
        UtilityTampered = 4,
        Tampered = 5,
        UnknownError = 6,
        InvalidCommandLineArg = 7,
        InsufficientPrivileges = 8,
        InternalError = 9,
        ServerResponseError = 10,
        DriverError = 11,
        InvalidBiosDataError = 12,
        PrintHelpSuccess = 13,
        PlatformNotSupported = 14,
        SignedResponseProcessingError = 15,
        NonceVerificationFailed = 16,
        SignedResponseFileNotFound = 17,
        InvalidPayloadSignature = 18,
        ExitCodeAndPayloadMismatch = 19,
        SignedResponseParseError = 20,
        SignedResponseCertificateError = 21,
        Unknown = 22,
        SignedResponseCertificateChainServiceError = 23,
        SignedResponseInvalidCertificateChain = 24,
        /// <summary>
        /// The Fake codes mirror 0–24 in the same order: Pass (1) maps to FakePass (101), and
        /// SignedResponseInvalidCertificateChain (24) maps to
        /// FakeSignedResponseInvalidCertificateChain (124). Values 25–99 are unassigned.
        /// </summary>
        FakeBiosVerificationUtilityNotInstalled = 100,
        FakePass = 101,
        FakeFail = 102,
        FakeNoNetworkPresent = 103,
        FakeUtilityTampered = 104,
        FakeTampered = 105,
        FakeUnknownError = 106,
        FakeInvalidCommandLineArg = 107,
        FakeInsufficientPrivileges = 108,
        FakeInternalError = 109,
        FakeServerResponseError = 110,
        FakeDriverError = 111,
        FakeInvalidBiosDataError = 112,
        FakePrintHelpSuccess = 113,
        FakePlatformNotSupported = 114,
        FakeSignedResponseProcessingError = 115,
        FakeNonceVerificationFailed = 116,
        FakeSignedResponseFileNotFound = 117,
        FakeInvalidPayloadSignature = 118,
        FakeExitCodeAndPayloadMismatch = 119,
        FakeSignedResponseParseError = 120,
        FakeSignedResponseCertificateError = 121,
        FakeUnknown = 122,
        FakeSignedResponseCertificateChainServiceError = 123,
        /// <summary>
        /// A new real code would take 25, and to keep the offset its Fake twin would take 125.
        /// </summary>
        FakeSignedResponseInvalidCertificateChain = 124,
    }
}
