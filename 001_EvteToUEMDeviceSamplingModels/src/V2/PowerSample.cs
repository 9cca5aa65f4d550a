namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// A device sample class for queuing battery samples from Android and Win32 UEMv2 devices.
    /// </summary>
    [Serializable]
    public class PowerSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets the sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.PowerSamples;

        /// <summary>
        /// Gets or sets the AC power status.
        /// </summary>
        public byte? ACLineStatus { get; set; }

        /// <summary>
        /// Gets or sets the Backup Battery flag.
        /// </summary>
        public byte? BackupBatteryFlag { get; set; }

        /// <summary>
        /// Gets or sets the Backup Battery full life time.
        /// </summary>
        public uint? BackupBatteryFullLifeTime { get; set; }

        /// <summary>
        /// Gets or sets the Backup Battery life percent.
        /// </summary>
        public byte? BackupBatteryLifePercent { get; set; }

        /// <summary>
        /// Gets or sets the Backup Battery life time.
        /// </summary>
        public uint? BackupBatteryLifeTime { get; set; }

        /// <summary>
        /// Gets or sets the Backup Battery voltage.
        /// </summary>
        public uint? BackupBatteryVoltage { get; set; }

        /// <summary>
        /// Gets or sets the battery average current.
        /// </summary>
        public int? BatteryAverageCurrent { get; set; }

        /// <summary>
        /// Gets or sets the battery average interval.
        /// </summary>
        public uint? BatteryAverageInterval { get; set; }

        /// <summary>
        /// Gets or sets the battery chemistry.
        /// </summary>
        public byte? BatteryChemistry { get; set; }

        /// <summary>
        /// Gets or sets the battery current.
        /// </summary>
        public int? BatteryCurrent { get; set; }

        /// <summary>
        /// Gets or sets the battery flag.
        /// </summary>
        public byte? BatteryFlag { get; set; }

        /// <summary>
        /// Gets or sets the battery full life time.
        /// </summary>
        public uint? BatteryFullLifeTime { get; set; }

        /// <summary>
        /// Gets or sets the battery life percent.
        /// </summary>
        public byte? BatteryLifePercent { get; set; }

        /// <summary>
        /// Gets or sets the battery life time.
        /// </summary>
        public uint? BatteryLifeTime { get; set; }

        /// <summary>
        /// Gets or sets the battery voltage.
        /// </summary>
        public uint? BatteryVoltage { get; set; }

        /// <summary>
        /// Gets or sets the milliAmps per hour consumed.
        /// </summary>
        public int? BatterymAHourConsumed { get; set; }

        /// <summary>
        /// Gets or sets the battery temperature.
        /// </summary>
        public int? BatteryTemperature { get; set; }

        /// <summary>
        /// Gets or sets the battery health.
        /// </summary>
        public int? BatteryHealth { get; set; }

        /// <summary>
        /// Gets or sets the battery health percentage.
        /// </summary>
        public int? BatteryHealthPercentage { get; set; }

        /// <summary>
        /// Gets or sets the battery charge cycle.
        /// </summary>
        public int? BatteryChargeCycle { get; set; }

        /// <summary>
        /// Gets or sets the battery manufacture date.
        /// </summary>
        public string BatteryManufactureDate { get; set; }

        /// <summary>
        /// Gets or sets the battery serial number.
        /// </summary>
        public string BatterySerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the battery part number.
        /// </summary>
        public string BatteryPartNumber { get; set; }

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <param name="stringBuilder">The string builder to append the values with.</param>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            // The order is fixed by these lines, not by the property declaration order. Changing
            // it changes the hash for every unchanged sample.
            stringBuilder.Append(this.SampleType);
            // A null nullable appends nothing. A missing reading and a following value therefore
            // simply run together, so different null patterns can yield the same text.
            stringBuilder.Append(this.ACLineStatus);
            stringBuilder.Append(this.BackupBatteryFlag);
            stringBuilder.Append(this.BackupBatteryFullLifeTime);
            stringBuilder.Append(this.BackupBatteryLifePercent);
            stringBuilder.Append(this.BackupBatteryLifeTime);
            stringBuilder.Append(this.BackupBatteryVoltage);
            stringBuilder.Append(this.BatteryAverageCurrent);
            stringBuilder.Append(this.BatteryAverageInterval);
            stringBuilder.Append(this.BatteryChemistry);
            stringBuilder.Append(this.BatteryCurrent);
            stringBuilder.Append(this.BatteryFlag);
            stringBuilder.Append(this.BatteryFullLifeTime);
            stringBuilder.Append(this.BatteryLifePercent);
            stringBuilder.Append(this.BatteryLifeTime);
            stringBuilder.Append(this.BatterymAHourConsumed);
            stringBuilder.Append(this.BatteryTemperature);
            // BatteryVoltage follows the temperature here, so keep this position to keep the
            // existing hashes.
            stringBuilder.Append(this.BatteryVoltage);
            stringBuilder.Append(this.BatteryHealth);
            stringBuilder.Append(this.BatteryHealthPercentage);
            stringBuilder.Append(this.BatteryChargeCycle);
            // The strings append as is, and null appends nothing.
            stringBuilder.Append(this.BatteryManufactureDate);
            stringBuilder.Append(this.BatterySerialNumber);
            stringBuilder.Append(this.BatteryPartNumber);
            return stringBuilder.ToString();
        }
    }
}
