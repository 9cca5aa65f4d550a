/*
 * Plain serializable record of one OEM update entry: thirteen strings and two nullable dates, with
 * no logic of its own; OemUpdateListSample hashes its fields.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    [Serializable]
    public class OemUpdateSampleEntity
    {
        public string Level { get; set; }

        /// <summary>
        /// Being nullable, a missing date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? InstalledDate { get; set; }

        public string Message { get; set; }

        public string Type { get; set; }

        public string Process { get; set; }

        public string ReleaseID { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Criticality { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string UpdateType { get; set; }

        public string Category { get; set; }

        public string Framework { get; set; }

        public string Reboot { get; set; }

        public string Status { get; set; }
    }
}
