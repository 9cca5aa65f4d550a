/*
 * Extends SystemSample with cellular, identity, capacity and patch fields. Its hash text reuses
 * the base method's output on the same builder and appends the twelve new values after it. The
 * validator checks only CellularTechnology, and only when it is present.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class SystemSampleV2 : SystemSample
    {
        public CellularTechnology? CellularTechnology { get; set; }

        public string HardwareIdentifier { get; set; }

        public string DeviceName { get; set; }

        public bool? DeviceCompromised { get; set; }

        public float? DeviceCapacity { get; set; }

        public float? AvailableDeviceCapacity { get; set; }

        public string ModemFirmwareVersion { get; set; }

        public string SerialNumber { get; set; }

        public string Manufacturer { get; set; }

        public DateTime? SecurityPatchDate { get; set; }

        public DateTime? SystemUpdateReceivedTime { get; set; }

        public bool? IsSecurityPatchUpdate { get; set; }

        /// <summary>
        /// The base call's returned string is ignored because its text already sits in the builder.
        /// The final ToString returns the base and new values together, so the base fields always
        /// come first.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            base.GetSampleValueToComputeHash(stringBuilder);
            stringBuilder.Append(this.CellularTechnology);
            stringBuilder.Append(HardwareIdentifier);
            stringBuilder.Append(DeviceName);
            stringBuilder.Append(DeviceCompromised);
            // Floats append through their ToString, so the decimal separator follows the current
            // culture.
            stringBuilder.Append(DeviceCapacity);
            stringBuilder.Append(AvailableDeviceCapacity);
            stringBuilder.Append(ModemFirmwareVersion);
            stringBuilder.Append(SerialNumber);
            stringBuilder.Append(Manufacturer);
            stringBuilder.Append(SecurityPatchDate);
            stringBuilder.Append(SystemUpdateReceivedTime);
            stringBuilder.Append(IsSecurityPatchUpdate);
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<SystemSampleV2>
        {
            Validator()
            {
                // Skipped when null; a number that names no enum member fails.
                RuleFor(s => s.CellularTechnology).IsInEnum().WithName(nameof(CellularTechnology)).When(s => s.CellularTechnology.HasValue);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
