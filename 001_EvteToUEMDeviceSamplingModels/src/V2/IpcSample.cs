/*
 * Holds five optional payload groups (Mirror, WiFi, Power, Device and WebLink) as a data contract,
 * and flattens them into one string for hashing. GetSampleValueToComputeHash writes the sample
 * type first. Then, for each payload that is not null, it writes that payload's fields in a fixed
 * order, with no separators between values. A null payload adds nothing, so the text depends only
 * on which payloads are present and how their fields render. The StringBuilder belongs to the
 * caller and is appended to, never cleared, so the returned string also holds anything written to
 * it before the call.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;
    using EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter;

    /// <summary>
    /// With [DataContract], the DataContractSerializer writes only members marked [DataMember], so
    /// a new payload property needs that attribute to be serialized with the sample.
    /// </summary>
    [Serializable]
    [DataContract]
    public class IpcSample : InterrogatorTypedSample
    {
        [DataMember]
        public MirrorPayload Mirror { get; set; }

        /// <summary>
        /// The serialized key is "Wi-Fi", not the property name, so renaming the property keeps the
        /// wire format, while changing Name changes it.
        /// </summary>
        [DataMember(Name = "Wi-Fi")]
        public WifiPayload WiFi { get; set; }

        [DataMember]
        public PowerPayload Power { get; set; }

        [DataMember]
        public DevicePayload Device { get; set; }

        [DataMember]
        public WebLinkPayload WebLink { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.Unknown;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The type always goes first; SampleTypes.Unknown is appended through its ToString, so
            // the text starts with the enum member name.
            stringBuilder.Append(this.SampleType);
            // Each group is guarded separately: when Mirror is null and WiFi.WlanEssid renders as
            // "Lab", the text so far is the type name followed directly by "Lab".
            if (this.Mirror != null)
            {
                // The order of these Append calls is part of the output; reordering, removing or
                // adding a field changes the string for the same data and anything derived from
                // it.
                stringBuilder.Append(this.Mirror.IpMirrorAuto);
                stringBuilder.Append(this.Mirror.IpMirrorUsername);
                stringBuilder.Append(this.Mirror.IpMirrorPassword);
                stringBuilder.Append(this.Mirror.IpMirrorServer);
                stringBuilder.Append(this.Mirror.IpMirrorpath);
                stringBuilder.Append(this.Mirror.IpMirrorFeedbackAuto);
                stringBuilder.Append(this.Mirror.IpMirrorFeedbackPath);
                stringBuilder.Append(this.Mirror.IpMirrorMode);
                stringBuilder.Append(this.Mirror.IpMirrorSuccess);
                stringBuilder.Append(this.Mirror.IpMirrorLastError);
            }

            // Null values inside a present payload also add nothing, so adjacent values run
            // together with no marker between them.
            if (this.WiFi != null)
            {
                stringBuilder.Append(this.WiFi.WlanEssid);
                stringBuilder.Append(this.WiFi.IpDhcpEnable);
                stringBuilder.Append(this.WiFi.InterfaceNetworkActiveIpAddr);
                stringBuilder.Append(this.WiFi.InterfaceNetworkActiveProtocol);
                stringBuilder.Append(this.WiFi.WlanIpPort);
                stringBuilder.Append(this.WiFi.WlanIpTimeoutEnable);
                stringBuilder.Append(this.WiFi.WlanIpTimeoutValue);
                stringBuilder.Append(this.WiFi.WlanIpPortAlternate);
                stringBuilder.Append(this.WiFi.WlanIpSgdJsonPort);
                stringBuilder.Append(this.WiFi.SecurityType);
                stringBuilder.Append(this.WiFi.UserID);
                stringBuilder.Append(this.WiFi.Password);
                stringBuilder.Append(this.WiFi.IdentityCertificate);
                stringBuilder.Append(this.WiFi.RootCertificate);
                stringBuilder.Append(this.WiFi.InterfaceNetworkActivePrintserver);
                stringBuilder.Append(this.WiFi.InterfaceNetworkActiveNetmask);
                stringBuilder.Append(this.WiFi.InterfaceNetworkActiveGateway);
                stringBuilder.Append(this.WiFi.InterfaceNetworkActiveServerAddress);
                stringBuilder.Append(this.WiFi.IpDiscoveryEnable);
                stringBuilder.Append(this.WiFi.IpDiscoveryPort);
            }

            // Power fields come third, after any Mirror and WiFi text.
            if (this.Power != null)
            {
                stringBuilder.Append(this.Power.PowerLowBatteryTimeout);
                stringBuilder.Append(this.Power.PowerInactivityTimeout);
                stringBuilder.Append(this.Power.PowerLowBatteryAudioAlert);
                stringBuilder.Append(this.Power.PowerCradleShutdownTimeout);
                stringBuilder.Append(this.Power.PowerLabelQueueShutdown);
                stringBuilder.Append(this.Power.PercentFull);
                stringBuilder.Append(this.Power.Status);
                stringBuilder.Append(this.Power.PowerOnCycles);
                stringBuilder.Append(this.Power.Health);
            }

            // Device fields come fourth; as with the other groups, only a non-null Device is read.
            if (this.Device != null)
            {
                stringBuilder.Append(this.Device.DeviceLocation);
                stringBuilder.Append(this.Device.DeviceIdleDisplayFormat);
                stringBuilder.Append(this.Device.DeviceIdleDisplayValue);
                stringBuilder.Append(this.Device.DeviceCphEnable);
                stringBuilder.Append(this.Device.DeviceCphInterval);
                stringBuilder.Append(this.Device.DeviceUserP1);
                stringBuilder.Append(this.Device.DeviceUserP2);
                stringBuilder.Append(this.Device.DeviceDownloadConnectionTimeout);
                stringBuilder.Append(this.Device.MediaSpeed);
                stringBuilder.Append(this.Device.PrintTone);
                stringBuilder.Append(this.Device.ApplName);
                stringBuilder.Append(this.Device.ProductName);
                stringBuilder.Append(this.Device.UniqueId);
                stringBuilder.Append(this.Device.PnpString);
                stringBuilder.Append(this.Device.HostIdentification);
                stringBuilder.Append(this.Device.HostStatus);
                stringBuilder.Append(this.Device.InputCapture);
                stringBuilder.Append(this.Device.UsbConnected);
                stringBuilder.Append(this.Device.MediaStatus);
                stringBuilder.Append(this.Device.FriendlyName);
            }

            // WebLink fields close the sequence: two connections of three fields each, connection
            // 1 before connection 2.
            if (this.WebLink != null)
            {
                stringBuilder.Append(this.WebLink.IpConn1Location);
                stringBuilder.Append(this.WebLink.IpConn1Proxy);
                stringBuilder.Append(this.WebLink.IpConn1AuthenticationEntries);
                stringBuilder.Append(this.WebLink.IpConn2Location);
                stringBuilder.Append(this.WebLink.IpConn2Proxy);
                stringBuilder.Append(this.WebLink.IpConn2AuthenticationEntries);
            }

            // Returns the whole builder content, not just what this call added.
            return stringBuilder.ToString();
        }
    }
}
