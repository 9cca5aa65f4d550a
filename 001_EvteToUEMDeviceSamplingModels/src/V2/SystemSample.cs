/*
 * Reports basic platform data: OS version parts, processor details, OEM and platform strings and
 * the integrity protection flag. Every property is nullable or a reference type, so unreported
 * values stay null. The hash text is the sample type followed by every property, and
 * SystemSampleV2 builds on this text by calling it first.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using FluentValidation;
using Newtonsoft.Json;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class SystemSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType
        {
            get { return SampleTypes.SystemSamples; }
        }

        public uint? PlatformID { get; set; }

        public uint? OSVersionMajor { get; set; }

        public uint? OSVersionMinor { get; set; }

        public uint? OSVersionBuild { get; set; }

        public uint? InstructionSet { get; set; }

        public ushort? ProcessorArchitecture { get; set; }

        public ushort? ProcessorLevel { get; set; }

        public ushort? ProcessorRevision { get; set; }

        public string OEMInfo { get; set; }

        public string PlatformType { get; set; }

        public bool? SystemIntegrityProtectionEnabled { get; set; }

        /// <summary>
        /// Appends twelve values with no separators and returns the whole builder. Null numbers add
        /// nothing, so OSVersionMajor 1 with OSVersionMinor 23 gives the same text as 12 with 3.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(PlatformID);
            stringBuilder.Append(OSVersionMajor);
            stringBuilder.Append(OSVersionMinor);
            stringBuilder.Append(OSVersionBuild);
            stringBuilder.Append(InstructionSet);
            stringBuilder.Append(ProcessorArchitecture);
            stringBuilder.Append(ProcessorLevel);
            stringBuilder.Append(ProcessorRevision);
            stringBuilder.Append(OEMInfo);
            stringBuilder.Append(PlatformType);
            stringBuilder.Append(SystemIntegrityProtectionEnabled);
            return stringBuilder.ToString();
        }
    }
}
