/*
 * Printer sample whose nine data members hold mirror, Wi-Fi, power, device, ZPL, CPCL, web link,
 * custom settings and additional parameter payloads. Its override appends the SampleType name and
 * then, payload by payload in a fixed order, a fixed list of each payload's fields, skipping null
 * payloads, while null fields add nothing. Values are joined without separators, and DataMember
 * key names play no part in that string. A member added to a payload stays out of the string until
 * a line for it is added here, and reordering lines changes the string for the same data.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// ZebraPrinter Sample.
    /// </summary>
    [Serializable, DataContract]
    public sealed class ZebraPrinterSample : InterrogatorTypedSample
    {
        #region Properties
        /// <summary>
        /// Members without a Name serialize under their property name, so ZPL and CPCL keep that
        /// exact casing. Nested payloads then use their own DataMember keys, such as ip.mirror.auto
        /// inside Mirror.
        /// </summary>
        [DataMember]
        public MirrorPayload Mirror { get; set; }
        /// <summary>
        /// Wi-Fi contains a hyphen, which a C# identifier cannot, so the key is set explicitly.
        /// </summary>
        [DataMember(Name = "Wi-Fi")]
        public WifiPayload WiFi { get; set; }
        [DataMember]
        public PowerPayload Power { get; set; }
        [DataMember]
        public DevicePayload Device { get; set; }
        [DataMember]
        public ZplPayload ZPL { get; set; }
        [DataMember]
        public CpclPayload CPCL { get; set; }
        [DataMember]
        public WebLinkPayload WebLink { get; set; }
        [DataMember]
        public ZebraCustomSettingsPayload CustomSettings { get; set; }
        [DataMember]
        public ZebraAdditionalParameterPayload AdditionalParameters { get; set; }
        #endregion

        /// <summary>
        /// Reports SampleTypes.Unknown, so after any caller text the returned string starts with
        /// that enum's name.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.Unknown;
        /// <summary>
        /// With an empty builder, where only Mirror is set and IpMirrorAuto is "on", the result is
        /// "Unknownon". Adding Power with PercentFull "80" gives "Unknownon80", because Mirror is
        /// appended before Power.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The builder is not cleared, so text the caller already appended stays at the front
            // of the returned string.
            stringBuilder.Append(SampleType);

            // Mirror values follow MirrorPayload's declaration order, and the username and
            // password are part of the returned text.
            if (Mirror != null)
            {
                stringBuilder.Append(Mirror.IpMirrorAuto);
                stringBuilder.Append(Mirror.IpMirrorUsername);
                stringBuilder.Append(Mirror.IpMirrorPassword);
                stringBuilder.Append(Mirror.IpMirrorServer);
                stringBuilder.Append(Mirror.IpMirrorpath);
                stringBuilder.Append(Mirror.IpMirrorFeedbackAuto);
                stringBuilder.Append(Mirror.IpMirrorFeedbackPath);
                stringBuilder.Append(Mirror.IpMirrorMode);
                stringBuilder.Append(Mirror.IpMirrorSuccess);
                stringBuilder.Append(Mirror.IpMirrorLastError);
            }
            // Wi-Fi contributes twenty values in the order listed, including the user id, the
            // password and both certificates.
            if (WiFi != null)
            {
                stringBuilder.Append(WiFi.WlanEssid);
                stringBuilder.Append(WiFi.IpDhcpEnable);
                stringBuilder.Append(WiFi.InterfaceNetworkActiveIpAddr);
                stringBuilder.Append(WiFi.InterfaceNetworkActiveProtocol);
                stringBuilder.Append(WiFi.WlanIpPort);
                stringBuilder.Append(WiFi.WlanIpTimeoutEnable);
                stringBuilder.Append(WiFi.WlanIpTimeoutValue);
                stringBuilder.Append(WiFi.WlanIpPortAlternate);
                stringBuilder.Append(WiFi.WlanIpSgdJsonPort);
                stringBuilder.Append(WiFi.SecurityType);
                stringBuilder.Append(WiFi.UserID);
                stringBuilder.Append(WiFi.Password);
                stringBuilder.Append(WiFi.IdentityCertificate);
                stringBuilder.Append(WiFi.RootCertificate);
                stringBuilder.Append(WiFi.InterfaceNetworkActivePrintserver);
                stringBuilder.Append(WiFi.InterfaceNetworkActiveNetmask);
                stringBuilder.Append(WiFi.InterfaceNetworkActiveGateway);
                stringBuilder.Append(WiFi.InterfaceNetworkActiveServerAddress);
                stringBuilder.Append(WiFi.IpDiscoveryEnable);
                stringBuilder.Append(WiFi.IpDiscoveryPort);
            }
            // All nine power values: the five always written come first, then the four omitted
            // from serialization when null.
            if (Power != null)
            {
                stringBuilder.Append(Power.PowerLowBatteryTimeout);
                stringBuilder.Append(Power.PowerInactivityTimeout);
                stringBuilder.Append(Power.PowerLowBatteryAudioAlert);
                stringBuilder.Append(Power.PowerCradleShutdownTimeout);
                stringBuilder.Append(Power.PowerLabelQueueShutdown);
                stringBuilder.Append(Power.PercentFull);
                stringBuilder.Append(Power.Status);
                stringBuilder.Append(Power.PowerOnCycles);
                stringBuilder.Append(Power.Health);
            }
            // All twenty device values in DevicePayload's declaration order, including media speed
            // and print tone.
            if (Device != null)
            {
                stringBuilder.Append(Device.DeviceLocation);
                stringBuilder.Append(Device.DeviceIdleDisplayFormat);
                stringBuilder.Append(Device.DeviceIdleDisplayValue);
                stringBuilder.Append(Device.DeviceCphEnable);
                stringBuilder.Append(Device.DeviceCphInterval);
                stringBuilder.Append(Device.DeviceUserP1);
                stringBuilder.Append(Device.DeviceUserP2);
                stringBuilder.Append(Device.DeviceDownloadConnectionTimeout);
                stringBuilder.Append(Device.MediaSpeed);
                stringBuilder.Append(Device.PrintTone);
                stringBuilder.Append(Device.ApplName);
                stringBuilder.Append(Device.ProductName);
                stringBuilder.Append(Device.UniqueId);
                stringBuilder.Append(Device.PnpString);
                stringBuilder.Append(Device.HostIdentification);
                stringBuilder.Append(Device.HostStatus);
                stringBuilder.Append(Device.InputCapture);
                stringBuilder.Append(Device.UsbConnected);
                stringBuilder.Append(Device.MediaStatus);
                stringBuilder.Append(Device.FriendlyName);
            }
            // Fourteen ZPL values, from label length through system error.
            if (ZPL != null)
            {
                stringBuilder.Append(ZPL.ZplLabelLength);
                stringBuilder.Append(ZPL.ZplLeftPosition);
                stringBuilder.Append(ZPL.AplEnable);
                stringBuilder.Append(ZPL.EzplPrintWidth);
                stringBuilder.Append(ZPL.EzplMediaType);
                stringBuilder.Append(ZPL.EzplPrintMethod);
                stringBuilder.Append(ZPL.EzplTearOff);
                stringBuilder.Append(ZPL.EzplPrintMode);
                stringBuilder.Append(ZPL.EzplHeadCloseAction);
                stringBuilder.Append(ZPL.EzplPowerUpAction);                
                stringBuilder.Append(ZPL.ZbiState);
                stringBuilder.Append(ZPL.ZbirunningProgramName);                
                stringBuilder.Append(ZPL.ZplSystemStatus);
                stringBuilder.Append(ZPL.ZplSystemError);                
            }
            // All seven CPCL values in declaration order.
            if (CPCL != null)
            {
                stringBuilder.Append(CPCL.MediaSenseMode);
                stringBuilder.Append(CPCL.MediaTof);
                stringBuilder.Append(CPCL.MediaType);
                stringBuilder.Append(CPCL.MediaPrintMode);
                stringBuilder.Append(CPCL.MediaFeedLength);
                stringBuilder.Append(CPCL.MediaFeedSkip);
                stringBuilder.Append(CPCL.LinePrintBufferHeight);
            }
            // Both web link connections, with conn1's three values before conn2's.
            if (WebLink != null)
            {
                stringBuilder.Append(WebLink.IpConn1Location);
                stringBuilder.Append(WebLink.IpConn1Proxy);
                stringBuilder.Append(WebLink.IpConn1AuthenticationEntries);
                stringBuilder.Append(WebLink.IpConn2Location);
                stringBuilder.Append(WebLink.IpConn2Proxy);
                stringBuilder.Append(WebLink.IpConn2AuthenticationEntries);
            }
            // Only the single CustomSettings member is appended, in whatever text form Append
            // gives its type.
            if (CustomSettings != null)
            {
                stringBuilder.Append(CustomSettings.CustomSettings);
            }
            // The MAC address, then the network adapter, close the string.
            if (AdditionalParameters != null)
            {
                stringBuilder.Append(AdditionalParameters.MacAddress);
                stringBuilder.Append(AdditionalParameters.NetworkAdapter);
            }
            return stringBuilder.ToString();
        }
    }
}
