/*
 * Holds one reading of memory and storage counters as nullable numbers and flattens them for
 * hashing. Every property is optional: a null one adds nothing, while a value is written as
 * decimal digits with no separator. The text is therefore just the type name followed by the
 * present numbers, in the fixed order of the method.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Text;

    [Serializable]
    public class MemorySample : InterrogatorTypedSample
    {
        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.MemorySamples;

        /// <summary>
        /// The counts are uint? and the paired Unit fields are ushort?; this class does not
        /// interpret units, it only carries and hashes them.
        /// </summary>
        public uint? AvailablePageFile { get; set; }
        public uint? AvailablePhysicalMemory { get; set; }
        public ushort? AvailablePhysicalMemoryUnit { get; set; }
        public uint? AvailableVirtual { get; set; }
        public uint? MemoryLoad { get; set; }
        public uint? TotalPageFile { get; set; }
        public uint? TotalPhysicalMemory { get; set; }
        public ushort? TotalPhysicalMemoryUnit { get; set; }
        public uint? TotalVirtual { get; set; }
        public uint? TotalInternalStorage { get; set; }
        public ushort? TotalInternalStorageUnit { get; set; }
        public uint? AvailableInternalStorage { get; set; }
        public ushort? AvailableInternalStorageUnit { get; set; }
        public uint? TotalExternalStorage { get; set; }
        public ushort? TotalExternalStorageUnit { get; set; }
        public uint? AvailableExternalStorage { get; set; }
        public ushort? AvailableExternalStorageUnit { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // The order runs: available page file, physical memory and its unit, virtual, load,
            // then the totals and storage. For example, AvailablePageFile null,
            // AvailablePhysicalMemory 512 and AvailablePhysicalMemoryUnit 2 put "5122" right after
            // the type name.
            stringBuilder.Append(this.AvailablePageFile);
            stringBuilder.Append(this.AvailablePhysicalMemory);
            stringBuilder.Append(this.AvailablePhysicalMemoryUnit);
            stringBuilder.Append(this.AvailableVirtual);
            stringBuilder.Append(this.MemoryLoad);
            stringBuilder.Append(this.TotalPageFile);
            stringBuilder.Append(this.TotalPhysicalMemory);
            stringBuilder.Append(this.TotalPhysicalMemoryUnit);
            stringBuilder.Append(this.TotalVirtual);
            stringBuilder.Append(this.TotalInternalStorage);
            stringBuilder.Append(this.TotalInternalStorageUnit);
            stringBuilder.Append(this.AvailableInternalStorage);
            stringBuilder.Append(this.AvailableInternalStorageUnit);
            stringBuilder.Append(this.TotalExternalStorage);
            stringBuilder.Append(this.TotalExternalStorageUnit);
            stringBuilder.Append(this.AvailableExternalStorage);
            stringBuilder.Append(this.AvailableExternalStorageUnit);

            return stringBuilder.ToString();
        }
    }
}
