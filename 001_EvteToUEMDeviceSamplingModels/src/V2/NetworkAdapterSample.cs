/*
 * Holds one network adapter's addressing, DHCP lease and WINS details and flattens them for
 * hashing. Scalar fields go first in a fixed order, then every entry of IPAddresses, then every
 * entry of Gateways, then the primary and secondary WINS servers. Each AdapterIPAddress is written
 * as its IPAddress, IPMask and Context. Null scalars, lists and servers add nothing, so a null
 * Gateways and an empty one give the same text.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class NetworkAdapterSample : InterrogatorTypedSample
    {
        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.NetworkAdapterSamples;

        /// <summary>
        /// Type, HaveWINS and DHCPEnabled are numeric codes kept as uint? or ushort?; they are
        /// hashed as digits and not interpreted here.
        /// </summary>
        public uint? Type { get; set; }

        public ushort? HaveWINS { get; set; }

        public string MacAddress { get; set; }

        public string CurrentIPAddress { get; set; }

        public string CurrentIPMask { get; set; }

        public uint? CurrentContext { get; set; }

        public ushort? DHCPEnabled { get; set; }

        public string DHCPIPAddress { get; set; }

        public string DHCPIPMask { get; set; }

        public uint? DHCPContext { get; set; }

        public DateTime? LeaseObtained { get; set; }

        public DateTime? LeaseExpires { get; set; }

        public string AdapterName { get; set; }

        public string AdapterDescription { get; set; }

        public List<AdapterIPAddress> IPAddresses { get; set; }

        public List<AdapterIPAddress> Gateways { get; set; }

        public AdapterIPAddress PrimaryWINSServer { get; set; }

        public AdapterIPAddress SecondaryWINSServer { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.Type);
            stringBuilder.Append(this.HaveWINS);
            stringBuilder.Append(this.MacAddress);
            stringBuilder.Append(this.CurrentIPAddress);
            stringBuilder.Append(this.CurrentIPMask);
            stringBuilder.Append(this.CurrentContext);
            stringBuilder.Append(this.DHCPEnabled);
            stringBuilder.Append(this.DHCPIPAddress);
            stringBuilder.Append(this.DHCPIPMask);
            stringBuilder.Append(this.DHCPContext);
            // The lease times are DateTime? appended through ToString, so a null adds nothing and
            // a value follows the current culture.
            stringBuilder.Append(this.LeaseObtained);
            stringBuilder.Append(this.LeaseExpires);
            stringBuilder.Append(this.AdapterName);
            stringBuilder.Append(this.AdapterDescription);
            if (this.IPAddresses != null)
            {
                // Each element is dereferenced, so the list may be null but its elements are
                // expected to be non-null.
                foreach (var e in this.IPAddresses)
                {
                    stringBuilder.Append(e.IPAddress);
                    stringBuilder.Append(e.IPMask);
                    stringBuilder.Append(e.Context);
                }
            }

            if (this.Gateways != null)
            {
                foreach (var e in this.Gateways)
                {
                    stringBuilder.Append(e.IPAddress);
                    stringBuilder.Append(e.IPMask);
                    stringBuilder.Append(e.Context);
                }
            }

            // The WINS servers are written after both lists, primary first, so the same address in
            // a different slot yields different text.
            if (this.PrimaryWINSServer != null)
            {
                stringBuilder.Append(this.PrimaryWINSServer.IPAddress);
                stringBuilder.Append(this.PrimaryWINSServer.IPMask);
                stringBuilder.Append(this.PrimaryWINSServer.Context);
            }

            if (this.SecondaryWINSServer != null)
            {
                stringBuilder.Append(this.SecondaryWINSServer.IPAddress);
                stringBuilder.Append(this.SecondaryWINSServer.IPMask);
                stringBuilder.Append(this.SecondaryWINSServer.Context);
            }

            return stringBuilder.ToString();
        }
    }
}
