/*
 * Holds one BIOS and firmware reading of a device, mostly as nullable values, and turns it into a
 * single text for hashing. GetSampleValueToComputeHash writes the sample type first. It then
 * writes every property in alphabetical order of property name onto the caller's StringBuilder and
 * returns the builder's whole text. The nested Validator checks only the two nullable enum
 * properties, and only when they hold a value; every other property is accepted as it is.
 * Validator has a private constructor, so its shared Instance is the way to reach it.
 */
using FluentValidation;
using System;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class BiosSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Fixed per class and appended first in the hash text, so two sample classes with
        /// identical property values still produce different strings.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.BiosSample;

        public string AssetTag { get; set; }
        public decimal? BatteryHealthPercentage { get; set; }
        public string BatteryHealthStatus { get; set; }
        public string BiosVersion { get; set; }
        public bool? Bluetooth { get; set; }
        public BootMode? BootMode { get; set; }
        public bool? CellularRadio { get; set; }
        public string ConfigurationPackages { get; set; }
        /// <summary>
        /// Non-nullable, unlike most of its neighbours: an unset value reads false and is hashed as
        /// "False" instead of adding nothing.
        /// </summary>
        public bool CpuVirtualization { get; set; }
        public string CustomValues { get; set; }
        /// <summary>
        /// Non-nullable, so an unset capacity hashes as "0" rather than being left out.
        /// </summary>
        public int DesignCapacity { get; set; }
        public DateTime? FirstPowerOnDate { get; set; }
        /// <summary>
        /// Each weekday has three nullable peak-shift times (ChargeStart, End, Start), 21 in all; a
        /// null time adds nothing to the hash text.
        /// </summary>
        public DateTime? FridayPeakShiftChargeStart { set; get; }
        public DateTime? FridayPeakShiftEnd { set; get; }
        public DateTime? FridayPeakShiftStart { set; get; }
        public int? FullChargeCapacity { get; set; }
        public bool? Gps { get; set; }
        public bool? LegacyOptionRoms { get; set; }
        public DateTime? ManufactureDate { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public DateTime? MondayPeakShiftChargeStart { set; get; }
        public DateTime? MondayPeakShiftEnd { set; get; }
        public DateTime? MondayPeakShiftStart { set; get; }
        public bool? PeakShift { get; set; }
        public int? PeakShiftBatteryThreshold { set; get; }
        /// <summary>
        /// The only property besides BootMode that the validator checks.
        /// </summary>
        public BatteryChargeConfiguration? PrimaryBatteryCharge { get; set; }
        public int? PrimaryBatteryCustomChargeStartLimit { get; set; }
        public int? PrimaryBatteryCustomChargeStopLimit { get; set; }
        public DateTime? SaturdayPeakShiftChargeStart { set; get; }
        public DateTime? SaturdayPeakShiftEnd { set; get; }
        public DateTime? SaturdayPeakShiftStart { set; get; }
        public bool? SecureBoot { get; set; }
        public bool? SmartReporting { get; set; }
        public DateTime? SundayPeakShiftChargeStart { set; get; }
        public DateTime? SundayPeakShiftEnd { set; get; }
        public DateTime? SundayPeakShiftStart { set; get; }
        public DateTime? ThursdayPeakShiftChargeStart { set; get; }
        public DateTime? ThursdayPeakShiftEnd { set; get; }
        public DateTime? ThursdayPeakShiftStart { set; get; }
        /// <summary>
        /// TpmChip, TrustedExecution and VirtualizationIo are non-nullable like CpuVirtualization,
        /// so each always adds "True" or "False" to the hash text.
        /// </summary>
        public bool TpmChip { get; set; }
        public bool TrustedExecution { get; set; }
        public DateTime? TuesdayPeakShiftChargeStart { set; get; }
        public DateTime? TuesdayPeakShiftEnd { set; get; }
        public DateTime? TuesdayPeakShiftStart { set; get; }
        public bool? UsbBootSupport { get; set; }
        public bool VirtualizationIo { get; set; }
        public DateTime? WarrantyEndDate { get; set; }
        public DateTime? WednesdayPeakShiftChargeStart { set; get; }
        public DateTime? WednesdayPeakShiftEnd { set; get; }
        public DateTime? WednesdayPeakShiftStart { set; get; }
        public bool? WirelessLan { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // A null string or a null nullable value adds nothing, so a missing value and an empty
            // string give the same text. Enums add their member name and bools add "True" or
            // "False". Dates and decimals follow the current culture's format.
            stringBuilder.Append(SampleType);
            // Properties follow in alphabetical order with no separators, so adding, removing or
            // reordering any line changes the text, and any hash made from it, for every sample.
            stringBuilder.Append(AssetTag);
            stringBuilder.Append(BatteryHealthPercentage);
            stringBuilder.Append(BatteryHealthStatus);
            stringBuilder.Append(BiosVersion);
            stringBuilder.Append(Bluetooth);
            stringBuilder.Append(BootMode);
            stringBuilder.Append(CellularRadio);
            stringBuilder.Append(ConfigurationPackages);
            stringBuilder.Append(CpuVirtualization);
            stringBuilder.Append(CustomValues);
            stringBuilder.Append(DesignCapacity);
            stringBuilder.Append(FirstPowerOnDate);
            stringBuilder.Append(FridayPeakShiftChargeStart);
            stringBuilder.Append(FridayPeakShiftEnd);
            stringBuilder.Append(FridayPeakShiftStart);
            stringBuilder.Append(FullChargeCapacity);
            stringBuilder.Append(Gps);
            stringBuilder.Append(LegacyOptionRoms);
            stringBuilder.Append(ManufactureDate);
            stringBuilder.Append(Manufacturer);
            stringBuilder.Append(Model);
            stringBuilder.Append(MondayPeakShiftChargeStart);
            stringBuilder.Append(MondayPeakShiftEnd);
            stringBuilder.Append(MondayPeakShiftStart);
            stringBuilder.Append(PeakShift);
            stringBuilder.Append(PeakShiftBatteryThreshold);
            stringBuilder.Append(PrimaryBatteryCharge);
            stringBuilder.Append(PrimaryBatteryCustomChargeStartLimit);
            stringBuilder.Append(PrimaryBatteryCustomChargeStopLimit);
            stringBuilder.Append(SaturdayPeakShiftChargeStart);
            stringBuilder.Append(SaturdayPeakShiftEnd);
            stringBuilder.Append(SaturdayPeakShiftStart);
            stringBuilder.Append(SecureBoot);
            stringBuilder.Append(SmartReporting);
            stringBuilder.Append(SundayPeakShiftChargeStart);
            stringBuilder.Append(SundayPeakShiftEnd);
            stringBuilder.Append(SundayPeakShiftStart);
            stringBuilder.Append(ThursdayPeakShiftChargeStart);
            stringBuilder.Append(ThursdayPeakShiftEnd);
            stringBuilder.Append(ThursdayPeakShiftStart);
            stringBuilder.Append(TpmChip);
            stringBuilder.Append(TrustedExecution);
            stringBuilder.Append(TuesdayPeakShiftChargeStart);
            stringBuilder.Append(TuesdayPeakShiftEnd);
            stringBuilder.Append(TuesdayPeakShiftStart);
            stringBuilder.Append(UsbBootSupport);
            stringBuilder.Append(VirtualizationIo);
            stringBuilder.Append(WarrantyEndDate);
            stringBuilder.Append(WednesdayPeakShiftChargeStart);
            stringBuilder.Append(WednesdayPeakShiftEnd);
            stringBuilder.Append(WednesdayPeakShiftStart);
            stringBuilder.Append(WirelessLan);
            // Returns the builder's entire content, including anything the caller appended before
            // this call. Example: on an empty builder, with every nullable value null, the bools
            // false and DesignCapacity 0, the result is "BiosSampleFalse0FalseFalseFalse".
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Validates a BiosSample against its enum properties only; string, date and numeric values
        /// are never checked.
        /// </summary>
        internal sealed class Validator : AbstractValidator<BiosSample>
        {
            private Validator()
            {
                // IsInEnum rejects a value that is not a defined BootMode member, such as one cast
                // from an out-of-range integer; the When clause skips the rule entirely when the
                // value is null.
                RuleFor(s => s.BootMode).IsInEnum().When(s => s.BootMode.HasValue);
                RuleFor(s => s.PrimaryBatteryCharge).IsInEnum().When(s => s.PrimaryBatteryCharge.HasValue);
            }

            /// <summary>
            /// Created once when first used; with the constructor private, this is the only
            /// instance.
            /// </summary>
            internal static BiosSample.Validator Instance { get; } = new BiosSample.Validator();
        }
    }
}
