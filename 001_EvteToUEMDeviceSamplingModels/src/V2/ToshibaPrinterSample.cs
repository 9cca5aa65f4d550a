/*
 * Holds a Toshiba printer's settings as six optional payload groups and flattens the groups that
 * are present into text. DataContract attributes let a data-contract serializer read and write the
 * groups, and three of them use names that differ from their properties.
 * GetSampleValueToComputeHash appends the sample type, then goes through the groups in a fixed
 * order and appends chosen fields of each group that is present.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;
    using System.Runtime.Serialization;

    using EvteTo.UEM.DeviceSampling.Models.V2.Printers;
    using ToshibaPrinter = EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter;

    /// <summary>
    /// With DataContract applied, only members marked DataMember take part in data-contract
    /// serialization, so SampleType is left out of it.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public sealed class ToshibaPrinterSample : InterrogatorTypedSample
    {
        [DataMember]
        public ToshibaPrinter.ToshibaGeneralPayload? General { get; set; }

        /// <summary>
        /// Serialized as Control, not Device, just as WiFi uses WLAN and ZMode uses Zmode below.
        /// Changing a Name changes which key is read.
        /// </summary>
        [DataMember(Name = "Control")]
        public ToshibaPrinter.ToshibaDevicePayload? Device { get; set; }

        [DataMember]
        public ToshibaPrinter.ToshibaPowerPayload? Power { get; set; }

        [DataMember(Name = "WLAN")]
        public ToshibaPrinter.ToshibaWifiPayload? WiFi { get; set; }

        [DataMember]
        public ToshibaPrinter.ToshibaAdjustmentPayload? Adjustment { get; set; }

        [DataMember(Name = "Zmode")]
        public ToshibaPrinter.ToshibaZModePayload? ZMode { get; set; }

        /// <summary>
        /// Unknown is also the first value appended to the returned string.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.Unknown;

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null group is skipped entirely. A group that is present appends only the fields
            // listed, so other members of its payload type never affect the result.
            if (this.General != null)
            {
                stringBuilder.Append(this.General.FirmwareVersion);
                stringBuilder.Append(this.General.BatteryLevel);
                stringBuilder.Append(this.General.PrintMethod);
            }

            if (this.Device != null)
            {
                stringBuilder.Append(this.Device.HeadCheckPowerOn);
                stringBuilder.Append(this.Device.HeadCheckCoverClose);
                stringBuilder.Append(this.Device.PrintingBrokenDots);
                stringBuilder.Append(this.Device.FeedCoverClose);
                stringBuilder.Append(this.Device.AutoCalibPowerOn);
                stringBuilder.Append(this.Device.AutoCalibCoverClose);
                stringBuilder.Append(this.Device.SensorTypeAutoCalib);
                stringBuilder.Append(this.Device.AutoCalibFeedLength);
                stringBuilder.Append(this.Device.HeadOutputDivision);
                stringBuilder.Append(this.Device.IssueMode);
                stringBuilder.Append(this.Device.FeedStopPositionAfterPrinting);
                stringBuilder.Append(this.Device.BackfeedRestriction);
                stringBuilder.Append(this.Device.BackfeedAfterPeeloff);
            }

            if (this.Power != null)
            {
                stringBuilder.Append(this.Power.PowerSaveTime);
                stringBuilder.Append(this.Power.AutoPoweroffTime);
                stringBuilder.Append(this.Power.LcdBackLightoffTime);
                stringBuilder.Append(this.Power.PoweroffAfterError);
                stringBuilder.Append(this.Power.BatteryChargeMode);
            }

            if (this.WiFi != null)
            {
                // Address, port, DHCP and ESSID settings are all included, so any change to the
                // printer's WLAN setup changes the string.
                stringBuilder.Append(this.WiFi.StaticIpAddr);
                stringBuilder.Append(this.WiFi.PortNumber);
                stringBuilder.Append(this.WiFi.DhcpEnable);
                stringBuilder.Append(this.WiFi.WlanEssid);
            }

            if (this.Adjustment != null)
            {
                stringBuilder.Append(this.Adjustment.AdjustmentFeed);
                stringBuilder.Append(this.Adjustment.AdjustmentPeeloff);
                stringBuilder.Append(this.Adjustment.XCoordinate);
                stringBuilder.Append(this.Adjustment.DirectThermal);
            }

            if (this.ZMode != null)
            {
                stringBuilder.Append(this.ZMode.LabelLength);
                stringBuilder.Append(this.ZMode.LabelWidth);
                stringBuilder.Append(this.ZMode.Dpm);
            }

            // Returns the whole builder, including any text the caller had already appended.
            return stringBuilder.ToString();
        }
    }
}
