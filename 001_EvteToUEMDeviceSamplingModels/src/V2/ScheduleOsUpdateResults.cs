/*
 * Holds one OS update result as plain strings plus an installation status enum. Its nested
 * validator is reached through one static Instance and only rejects an OsUpdateInstallationStatus
 * that is not a defined enum member, such as an out-of-range number.
 */
using System;

using FluentValidation;
using Newtonsoft.Json;
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class ScheduleOsUpdateResults
    {
        public string ProductKey { get; set; }

        public string InstallAction { get; set; }

        public string Status { get; set; }

        public string InstallStatus { get; set; }

        public string ErrorChain { get; set; }

        public AppleUpdateInstallationStatus OsUpdateInstallationStatus { get; set; }

        internal sealed class Validator : AbstractValidator<ScheduleOsUpdateResults>
        {
            Validator()
            {
                RuleFor(s => s.OsUpdateInstallationStatus).IsInEnum().WithName(nameof(OsUpdateInstallationStatus));
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
