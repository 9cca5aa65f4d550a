using Avro;
using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.CodeDom.Compiler;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// Power
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContract(Name = "V1_Device_Power")]
    [Alias("device.power", SchemaUri = "avro://device/power")]
    public sealed class Power
    {
        [Alias("battery_name")]
        [ProtoMember(1, Name = "battery_name")]
        [JsonProperty("battery_name")]
        public string BatteryName { get; set; }
        
        
        [Alias("ac_line_status")]
        [ProtoMember(2, Name = "ac_line_status")]
        [JsonProperty("ac_line_status")]
        public int? AcLineStatus { get; set; }
        
        
        [Alias("battery_life_time")]
        [ProtoMember(3, Name = "battery_life_time")]
        [JsonProperty("battery_life_time")]
        public long? BatteryLifeTime { get; set; }
        
        
        [Alias("battery_life_percent")]
        [ProtoMember(4, Name = "battery_life_percent")]
        [JsonProperty("battery_life_percent")]
        public int? BatteryLifePercent { get; set; }
        
        
        [Alias("battery_health_percentage")]
        [ProtoMember(5, Name = "battery_health_percentage")]
        [JsonProperty("battery_health_percentage")]
        public byte[] BatteryHealthPercentage { get; set; }
        
        
        [Alias("battery_health_status")]
        [ProtoMember(6, Name = "battery_health_status")]
        [JsonProperty("battery_health_status")]
        public string BatteryHealthStatus { get; set; }
        
        
        [Alias("full_charge_capacity")]
        [ProtoMember(7, Name = "full_charge_capacity")]
        [JsonProperty("full_charge_capacity")]
        public int? FullChargeCapacity { get; set; }
        
        
        [Alias("design_capacity")]
        [ProtoMember(8, Name = "design_capacity")]
        [JsonProperty("design_capacity")]
        public int? DesignCapacity { get; set; }
        
        
        [Alias("primary_battery_charge")]
        [ProtoMember(9, Name = "primary_battery_charge")]
        [JsonProperty("primary_battery_charge")]
        public Power.BatteryChargeConfiguration? PrimaryBatteryCharge { get; set; }
        
        
        [Alias("primary_battery_custom_charge_start_limit")]
        [ProtoMember(10, Name = "primary_battery_custom_charge_start_limit")]
        [JsonProperty("primary_battery_custom_charge_start_limit")]
        public int? PrimaryBatteryCustomChargeStartLimit { get; set; }
        
        
        [Alias("primary_battery_custom_charge_stop_limit")]
        [ProtoMember(11, Name = "primary_battery_custom_charge_stop_limit")]
        [JsonProperty("primary_battery_custom_charge_stop_limit")]
        public int? PrimaryBatteryCustomChargeStopLimit { get; set; }
        
        
        [Alias("backup_battery_flag")]
        [ProtoMember(12, Name = "backup_battery_flag")]
        [JsonProperty("backup_battery_flag")]
        public byte[] BackupBatteryFlag { get; set; }
        
        
        [Alias("backup_battery_full_lifetime")]
        [ProtoMember(13, Name = "backup_battery_full_lifetime")]
        [JsonProperty("backup_battery_full_lifetime")]
        public long? BackupBatteryFullLifetime { get; set; }
        
        
        [Alias("backup_battery_life_percent")]
        [ProtoMember(14, Name = "backup_battery_life_percent")]
        [JsonProperty("backup_battery_life_percent")]
        public byte[] BackupBatteryLifePercent { get; set; }
        
        
        [Alias("backup_battery_lifetime")]
        [ProtoMember(15, Name = "backup_battery_lifetime")]
        [JsonProperty("backup_battery_lifetime")]
        public long? BackupBatteryLifetime { get; set; }
        
        
        [Alias("backup_battery_voltage")]
        [ProtoMember(16, Name = "backup_battery_voltage")]
        [JsonProperty("backup_battery_voltage")]
        public long? BackupBatteryVoltage { get; set; }
        
        
        [Alias("battery_average_current")]
        [ProtoMember(17, Name = "battery_average_current")]
        [JsonProperty("battery_average_current")]
        public int? BatteryAverageCurrent { get; set; }
        
        
        [Alias("battery_average_interval")]
        [ProtoMember(18, Name = "battery_average_interval")]
        [JsonProperty("battery_average_interval")]
        public long? BatteryAverageInterval { get; set; }
        
        
        [Alias("battery_charge_cycle")]
        [ProtoMember(19, Name = "battery_charge_cycle")]
        [JsonProperty("battery_charge_cycle")]
        public int? BatteryChargeCycle { get; set; }
        
        
        [Alias("battery_chemistry")]
        [ProtoMember(20, Name = "battery_chemistry")]
        [JsonProperty("battery_chemistry")]
        public byte[] BatteryChemistry { get; set; }
        
        
        [Alias("battery_current")]
        [ProtoMember(21, Name = "battery_current")]
        [JsonProperty("battery_current")]
        public int? BatteryCurrent { get; set; }
        
        
        [Alias("battery_flag")]
        [ProtoMember(22, Name = "battery_flag")]
        [JsonProperty("battery_flag")]
        public byte[] BatteryFlag { get; set; }
        
        
        [Alias("battery_full_lifetime")]
        [ProtoMember(23, Name = "battery_full_lifetime")]
        [JsonProperty("battery_full_lifetime")]
        public long? BatteryFullLifetime { get; set; }
        
        
        [Alias("battery_health")]
        [ProtoMember(24, Name = "battery_health")]
        [JsonProperty("battery_health")]
        public int? BatteryHealth { get; set; }
        
        
        [Alias("battery_mA_hour_consumed")]
        [ProtoMember(25, Name = "battery_mA_hour_consumed")]
        [JsonProperty("battery_mA_hour_consumed")]
        public int? BatteryMAHourConsumed { get; set; }
        
        
        [Alias("battery_manufacture_date")]
        [ProtoMember(26, Name = "battery_manufacture_date")]
        [JsonProperty("battery_manufacture_date")]
        public string BatteryManufactureDate { get; set; }
        
        
        [Alias("battery_part_number")]
        [ProtoMember(27, Name = "battery_part_number")]
        [JsonProperty("battery_part_number")]
        public string BatteryPartNumber { get; set; }
        
        
        [Alias("battery_serial_number")]
        [ProtoMember(28, Name = "battery_serial_number")]
        [JsonProperty("battery_serial_number")]
        public string BatterySerialNumber { get; set; }
        
        
        [Alias("battery_temperature")]
        [ProtoMember(29, Name = "battery_temperature")]
        [JsonProperty("battery_temperature")]
        public int? BatteryTemperature { get; set; }
        
        
        [Alias("battery_voltage")]
        [ProtoMember(30, Name = "battery_voltage")]
        [JsonProperty("battery_voltage")]
        public long? BatteryVoltage { get; set; }
        
        
        [Alias("management_capabilities")]
        [ProtoMember(31, Name = "management_capabilities")]
        [JsonProperty("management_capabilities")]
        public string ManagementCapabilities { get; set; }
        
        
        [Alias("management_supported")]
        [ProtoMember(32, Name = "management_supported")]
        [JsonProperty("management_supported")]
        public string ManagementSupported { get; set; }
        
        
        [Alias("power_state")]
        [ProtoMember(33, Name = "power_state")]
        [JsonProperty("power_state")]
        public string PowerState { get; set; }
        
        
        [Alias("power_supply_state")]
        [ProtoMember(34, Name = "power_supply_state")]
        [JsonProperty("power_supply_state")]
        public string PowerSupplyState { get; set; }
        
        
        /// <summary>
        /// BatteryChargeConfiguration
        /// </summary>
        [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_Power_BatteryChargeConfiguration")]
        [JsonConverter(typeof(StringEnumConverter))]
        public enum BatteryChargeConfiguration
        {
            DISABLED,
            STANDARD_CHARGE,
            EXPRESS_CHARGE,
            AC_USE,
            AUTO_CHARGE,
            CUSTOM_CHARGE
        }
    }
}
