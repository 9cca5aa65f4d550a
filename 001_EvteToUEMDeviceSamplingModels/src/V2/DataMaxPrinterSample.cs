/*
 * Holds a DataMax printer's settings as twelve optional payload groups and flattens them into one
 * string for hashing. Serialized names come from the [DataMember] attributes, and several of those
 * replace the property name with a spaced or upper-case name. GetSampleValueToComputeHash appends
 * the sample type and then walks the groups in a fixed order. It skips any null group and, for
 * each present group, appends a hand-written list of that group's properties. Custom settings come
 * last as key/value pairs. Reordering the groups, or the properties inside a group, changes the
 * resulting string for the same data.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// With [DataContract] present, DataContractSerializer writes only the members marked
    /// [DataMember] from this class, under the Name given where one is set.
    /// </summary>
    [Serializable]
    [DataContract]
    public sealed class DataMaxPrinterSample : InterrogatorTypedSample
    {
        /// <summary>
        /// General has no Name, so it serializes as "General". Its values are the first ones
        /// appended after the sample type.
        /// </summary>
        [DataMember]
        public DataMaxGeneralPayload General { get; set; }

        /// <summary>
        /// Serialized under the name "Auto Update", with a space. Incoming data must use that exact
        /// name, not the property name, to fill this group.
        /// </summary>
        [DataMember(Name = "Auto Update")]
        public DataMaxAutoUpdatePayload AutoUpdate { get; set; }
        /// <summary>
        /// Battery, Bluetooth and Miscellaneous keep their property names when serialized.
        /// </summary>
        [DataMember]
        public DataMaxBatteryPayload Battery { get; set; }

        [DataMember]
        public DataMaxBluetoothPayload Bluetooth { get; set; }

        /// <summary>
        /// Serialized as "General Network".
        /// </summary>
        [DataMember(Name = "General Network")]
        public DataMaxGeneralNetworkPayload GeneralNetwork { get; set; }
        /// <summary>
        /// Serialized as "Media Label".
        /// </summary>
        [DataMember(Name = "Media Label")]
        public DataMaxMediaLabelPayload MediaLabel { get; set; }
        [DataMember]
        public DataMaxMiscellaneousPayload Miscellaneous { get; set; }
        /// <summary>
        /// Serialized as "Print Control".
        /// </summary>
        [DataMember(Name = "Print Control")]
        public DataMaxPrintControlPayload PrintControl { get; set; }

        /// <summary>
        /// Serialized as "System Settings".
        /// </summary>
        [DataMember(Name = "System Settings")]
        public DataMaxSystemSettingsPayload SystemSettings { get; set; }

        /// <summary>
        /// Serialized as upper-case "WIFI". Data contract member names are matched
        /// case-sensitively, so "WiFi" in input would not bind here.
        /// </summary>
        [DataMember(Name = "WIFI")]
        public DataMaxWiFiPayload WiFi { get; set; }

        /// <summary>
        /// Serialized as "RS232".
        /// </summary>
        [DataMember(Name = "RS232")]
        public DataMaxRS232Payload Rs232 { get; set; }

        /// <summary>
        /// Serialized as "Custom Settings". This is the only group that is hashed by looping over
        /// entries instead of a fixed list of properties.
        /// </summary>
        [DataMember(Name = "Custom Settings")]
        public DataMaxCustomSettingPayload CustomSettings { get; set; }

        /// <summary>
        /// This fixed override makes the hash string start with the enum name "Unknown", after any
        /// text already in the builder.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.Unknown;

        /// <summary>
        /// Each group has its own null check, so a missing group adds nothing and leaves no marker,
        /// and the next present group's values follow directly. Inside a present group, a null
        /// string or nullable value appends nothing. Example: if only Rs232 is set, BaudRate
        /// renders as 9600 and the other four are null, the builder gains "Unknown9600". A property
        /// added to a payload class has no effect on the string until a matching Append line is
        /// added here.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);

            // General contributes 14 values, starting with printer name, model number and serial
            // number.
            if (General != null)
            {
                // Values go in back to back with no separators, and each is rendered by the Append
                // overload or ToString of its type.
                stringBuilder.Append(General.PrinterName);
                stringBuilder.Append(General.ModelNumber);
                stringBuilder.Append(General.PrinterSerialNo);
                stringBuilder.Append(General.DateTime);
                stringBuilder.Append(General.Boot1Version);
                stringBuilder.Append(General.Boot1Architecture);
                stringBuilder.Append(General.Boot2Version);
                stringBuilder.Append(General.Boot2Architecture);
                stringBuilder.Append(General.VersionInfo);
                stringBuilder.Append(General.FirmwareBuild);
                stringBuilder.Append(General.WIFIMACAddress);
                stringBuilder.Append(General.WIFIType);
                stringBuilder.Append(General.Odometer);
                stringBuilder.Append(General.BluetoothDeviceAddress);
            }
            // AutoUpdate contributes 14 values. The FTP user name and password are among them, so
            // changing only the password changes the string.
            if (AutoUpdate != null)
            {
                stringBuilder.Append(AutoUpdate.UpdateType);
                stringBuilder.Append(AutoUpdate.ConfigFilename);
                stringBuilder.Append(AutoUpdate.TFTPSerIPAddr);
                stringBuilder.Append(AutoUpdate.TFTPSerPort);
                stringBuilder.Append(AutoUpdate.BeeperEnabled);
                stringBuilder.Append(AutoUpdate.SCFileFormat);
                stringBuilder.Append(AutoUpdate.PrintStatus);
                stringBuilder.Append(AutoUpdate.FTPUserName);
                stringBuilder.Append(AutoUpdate.FTPPassword);
                stringBuilder.Append(AutoUpdate.FTPServer);
                stringBuilder.Append(AutoUpdate.FTPServerPort);
                stringBuilder.Append(AutoUpdate.PrintSerIPAddr);
                stringBuilder.Append(AutoUpdate.PrintSerName);
                stringBuilder.Append(AutoUpdate.PrintSerPort);

            }
            // Battery contributes 9 values, from state of charge through temperature and voltage.
            if (Battery != null)
            {
                stringBuilder.Append(Battery.StateOfCharge);
                stringBuilder.Append(Battery.AverageCurrent);
                stringBuilder.Append(Battery.Current);
                stringBuilder.Append(Battery.CycleCount);
                stringBuilder.Append(Battery.ManufactureDate);
                stringBuilder.Append(Battery.SerialNumber);
                stringBuilder.Append(Battery.Status);
                stringBuilder.Append(Battery.Temperature);
                stringBuilder.Append(Battery.Voltage);
            }
            // Bluetooth contributes 10 values. BluetoothDeviceAddress is also appended from
            // General, so an address can appear twice in the string.
            if (Bluetooth != null)
            {
                stringBuilder.Append(Bluetooth.DeviceName);
                stringBuilder.Append(Bluetooth.Discoverable);
                stringBuilder.Append(Bluetooth.Connectable);
                stringBuilder.Append(Bluetooth.Bondable);
                stringBuilder.Append(Bluetooth.AuthenticationReq);
                stringBuilder.Append(Bluetooth.Encryption);
                stringBuilder.Append(Bluetooth.Passkey);
                stringBuilder.Append(Bluetooth.InactiveDisconnect);
                stringBuilder.Append(Bluetooth.PowerDownTime);
                stringBuilder.Append(Bluetooth.BluetoothDeviceAddress);
            }
            // GeneralNetwork contributes 11 values; the network password is the second of them.
            if (GeneralNetwork != null)
            {
                stringBuilder.Append(GeneralNetwork.ActiveInterface);
                stringBuilder.Append(GeneralNetwork.NetworkPassword);
                stringBuilder.Append(GeneralNetwork.SNMPEnable);
                stringBuilder.Append(GeneralNetwork.TelnetEnable);
                stringBuilder.Append(GeneralNetwork.FTPServerEnable);
                stringBuilder.Append(GeneralNetwork.HTTPServerEnable);
                stringBuilder.Append(GeneralNetwork.LPDPrintEnable);
                stringBuilder.Append(GeneralNetwork.TCPPrintEnable);
                stringBuilder.Append(GeneralNetwork.NetCenterEnable);
                stringBuilder.Append(GeneralNetwork.GratuitousARPPeriod);
                stringBuilder.Append(GeneralNetwork.WiFiOptionType);
            }
            // MediaLabel contributes 13 values, starting with the unit of measure.
            if (MediaLabel != null)
            {
                stringBuilder.Append(MediaLabel.UnitOfMeasure);
                stringBuilder.Append(MediaLabel.PresentDistance);
                stringBuilder.Append(MediaLabel.AllowPrsentBackup);
                stringBuilder.Append(MediaLabel.LabelLength);
                stringBuilder.Append(MediaLabel.MaximumLabelLength);
                stringBuilder.Append(MediaLabel.SensorType);
                stringBuilder.Append(MediaLabel.GapAlternateMode);
                stringBuilder.Append(MediaLabel.BackAfterPrint);
                stringBuilder.Append(MediaLabel.LabelWidth);
                stringBuilder.Append(MediaLabel.PaperOutDistance);
                stringBuilder.Append(MediaLabel.TOFPrecedence);
                stringBuilder.Append(MediaLabel.CleanHeadCounter);
                stringBuilder.Append(MediaLabel.StopLocation);
            }
            // Miscellaneous contributes 18 values, appended exactly as the property names stand.
            if (Miscellaneous != null)
            {
                stringBuilder.Append(Miscellaneous.PresentSensor);
                stringBuilder.Append(Miscellaneous.Cutter);
                stringBuilder.Append(Miscellaneous.ControlCodes);
                stringBuilder.Append(Miscellaneous.FeedbackCharacters);
                stringBuilder.Append(Miscellaneous.PauseMode);
                stringBuilder.Append(Miscellaneous.PeelMode);
                stringBuilder.Append(Miscellaneous.HeatCommand);
                stringBuilder.Append(Miscellaneous.SpeedCommands);
                stringBuilder.Append(Miscellaneous.TofSensingCommands);
                stringBuilder.Append(Miscellaneous.BritishPound);
                stringBuilder.Append(Miscellaneous.ControlCodesData);
                stringBuilder.Append(Miscellaneous.STX_V_SW_Settings);
                stringBuilder.Append(Miscellaneous.MaxLengthCommand);
                stringBuilder.Append(Miscellaneous.ProcessSOHData);
                stringBuilder.Append(Miscellaneous.WD);
                stringBuilder.Append(Miscellaneous.DelayRate);
                stringBuilder.Append(Miscellaneous.USBDeviceClass);
                stringBuilder.Append(Miscellaneous.DNSDisplayMode);
            }
            // PrintControl contributes 13 values, covering offsets, darkness and heat, four
            // speeds, the delay, the three adjustments and Contrast.
            if (PrintControl != null)
            {
                stringBuilder.Append(PrintControl.RowOffset);
                stringBuilder.Append(PrintControl.ColumnOffset);
                stringBuilder.Append(PrintControl.Darkness);
                stringBuilder.Append(PrintControl.Heat);
                stringBuilder.Append(PrintControl.ReverseSpeed);
                stringBuilder.Append(PrintControl.FeedSpeed);
                stringBuilder.Append(PrintControl.PrintSpeed);
                stringBuilder.Append(PrintControl.SlewSpeed);
                stringBuilder.Append(PrintControl.BackupDelay);
                stringBuilder.Append(PrintControl.ColumnAdjust);
                stringBuilder.Append(PrintControl.PresentAdjust);
                stringBuilder.Append(PrintControl.RowAdjust);
                stringBuilder.Append(PrintControl.Contrast);

            }
            // SystemSettings contributes 35 values, the second-largest group after WiFi. Its fault
            // handling, power-down, backlight and script settings all take part.
            if (SystemSettings != null)
            {
                stringBuilder.Append(SystemSettings.EscSequences);
                stringBuilder.Append(SystemSettings.SingleByteSymbols);
                stringBuilder.Append(SystemSettings.DoubleByteSymbols);
                stringBuilder.Append(SystemSettings.FormatAttributes);
                stringBuilder.Append(SystemSettings.SopEmulation);
                stringBuilder.Append(SystemSettings.DefaultModule);
                stringBuilder.Append(SystemSettings.ImagingMode);
                stringBuilder.Append(SystemSettings.DpiEmulation);
                stringBuilder.Append(SystemSettings.HostTimeout);
                stringBuilder.Append(SystemSettings.MenuLanguage);
                stringBuilder.Append(SystemSettings.ScaleableFontCache);
                stringBuilder.Append(SystemSettings.FaultHandlingLevel);
                stringBuilder.Append(SystemSettings.FaultHandlingRetryCount);
                stringBuilder.Append(SystemSettings.FaultHandlingVoidDistance);
                stringBuilder.Append(SystemSettings.FaultHandlingRetract);
                stringBuilder.Append(SystemSettings.ColumnEmulation);
                stringBuilder.Append(SystemSettings.RowEmulation);
                stringBuilder.Append(SystemSettings.SymbolSetCommand);
                stringBuilder.Append(SystemSettings.FontEmulation);
                stringBuilder.Append(SystemSettings.InputMode);
                stringBuilder.Append(SystemSettings.RetractDelay);
                stringBuilder.Append(SystemSettings.LabelRotation);
                stringBuilder.Append(SystemSettings.LabelStore);
                stringBuilder.Append(SystemSettings.Buzzer);
                stringBuilder.Append(SystemSettings.MenuMode);
                stringBuilder.Append(SystemSettings.SYSSleepTime);
                stringBuilder.Append(SystemSettings.SYSPowerDownTime);
                stringBuilder.Append(SystemSettings.RFPowerDownTime);
                stringBuilder.Append(SystemSettings.BacklightMode);
                stringBuilder.Append(SystemSettings.BackltAutoOnTimer);
                stringBuilder.Append(SystemSettings.UserLabelMode);
                stringBuilder.Append(SystemSettings.StartupScript);
                stringBuilder.Append(SystemSettings.RunOnceScript);
                stringBuilder.Append(SystemSettings.StartupConfig);
                stringBuilder.Append(SystemSettings.TopLevelMenu);
            }
            // WiFi contributes 49 values, the largest group. They cover DNS, static and active
            // addressing, ports, authentication credentials, four WEP keys and radio scan timing.
            if (WiFi != null)
            {
                stringBuilder.Append(WiFi.EnableStaticDNS);
                stringBuilder.Append(WiFi.PreferredDNSServer);
                stringBuilder.Append(WiFi.SecondaryDNSServer);
                stringBuilder.Append(WiFi.DNSSuffix);
                stringBuilder.Append(WiFi.InActiveTimeout);
                stringBuilder.Append(WiFi.IpAddressMethod);
                stringBuilder.Append(WiFi.PrinterDNSName);
                stringBuilder.Append(WiFi.RegisterToDNS);
                stringBuilder.Append(WiFi.UseDNSSuffix);
                stringBuilder.Append(WiFi.UDPPort);
                stringBuilder.Append(WiFi.TCPPort);
                stringBuilder.Append(WiFi.StatusReport);
                stringBuilder.Append(WiFi.DHCPUserClassOption);
                stringBuilder.Append(WiFi.StaticIPAddress);
                stringBuilder.Append(WiFi.StaticSubnetMask);
                stringBuilder.Append(WiFi.StaticGateway);
                stringBuilder.Append(WiFi.LPDPort);
                stringBuilder.Append(WiFi.LPDEnable);
                stringBuilder.Append(WiFi.NetworkType);
                stringBuilder.Append(WiFi.ESSID);
                stringBuilder.Append(WiFi.NetworkAuthenType);
                stringBuilder.Append(WiFi.EAPType);
                stringBuilder.Append(WiFi.Phase2Method);
                stringBuilder.Append(WiFi.UserName);
                stringBuilder.Append(WiFi.Password);
                stringBuilder.Append(WiFi.PassPhrase);
                stringBuilder.Append(WiFi.WEPDataEncryption);
                stringBuilder.Append(WiFi.WEP_AP_Authen);
                stringBuilder.Append(WiFi.WEP_SelectedKey);
                stringBuilder.Append(WiFi.WEPKey1);
                stringBuilder.Append(WiFi.WEPKey2);
                stringBuilder.Append(WiFi.WEPKey3);
                stringBuilder.Append(WiFi.WEPKey4);
                stringBuilder.Append(WiFi.SignalIndicator);
                stringBuilder.Append(WiFi.PowerSavingMode);
                stringBuilder.Append(WiFi.GroupCipher);
                stringBuilder.Append(WiFi.RegulatoryDomain);
                stringBuilder.Append(WiFi.RadioPhysicalMode);
                stringBuilder.Append(WiFi.MinimumDwellTime);
                stringBuilder.Append(WiFi.MaximumDwellTime);
                stringBuilder.Append(WiFi.ScanChannelSelection);
                stringBuilder.Append(WiFi.HexadecimalPassPhase);
                stringBuilder.Append(WiFi.UseHexadecimalPass);
                stringBuilder.Append(WiFi.WIFITestingMode);
                stringBuilder.Append(WiFi.UseClientCertificate);
                stringBuilder.Append(WiFi.ActiveIPAddress);
                stringBuilder.Append(WiFi.ActiveSubnetMask);
                stringBuilder.Append(WiFi.ActiveGateway);
                stringBuilder.Append(WiFi.SSL_Port);
            }
            // Rs232 contributes 5 serial-port values: baud rate, protocol, parity, data bits and
            // stop bits.
            if (Rs232 != null)
            {
                stringBuilder.Append(Rs232.BaudRate);
                stringBuilder.Append(Rs232.Protocol);
                stringBuilder.Append(Rs232.Parity);
                stringBuilder.Append(Rs232.DataBits);
                stringBuilder.Append(Rs232.StopBits);
            }
            // The null-conditional skips this block when either CustomSettings or its KeyValue is
            // null.
            if (CustomSettings?.KeyValue != null)
            {
                // Pairs are appended key before value, in the order KeyValue enumerates them. The
                // same settings enumerated in another order give a different string.
                foreach (var p in CustomSettings.KeyValue)
                {
                    stringBuilder.Append(p.Key);
                    stringBuilder.Append(p.Value);
                }
            }

            // Returns the whole builder, including any text present before the call.
            return stringBuilder.ToString();
        }
    }
}
