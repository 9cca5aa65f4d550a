/*
 * Reports the activation state of a persistence feature in two bands: 0–7 for activation and
 * deactivation steps, and 50–53 for availability and read outcomes. Json.NET writes member names,
 * and PersistenceDeactivated is the default 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PersistenceStatus
    {
        PersistenceDeactivated = 0,
        PersistenceDeactivationPending = 1,
        PersistenceDeactivationPendingReadyForReboot = 2,
        PersistenceDeactivationError = 3,
        PersistenceActivationPending = 4,
        PersistenceActivationPendingReadyForReboot = 5,
        PersistenceActivated = 6,
        PersistenceActivationError = 7,
        FeatureNotAvailable = 50,
        NotFound = 51,
        InvalidFormat = 52,
        ReadError = 53,
    }
}
