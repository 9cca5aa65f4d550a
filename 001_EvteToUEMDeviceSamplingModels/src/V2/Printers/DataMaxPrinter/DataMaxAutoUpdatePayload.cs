namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="DataMaxAutoUpdatePayload" />
    /// </summary>
    [DataContract]
    public class DataMaxAutoUpdatePayload
    {
        /// <summary>
        /// Gets or sets the UpdateType
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.UpdateType")]
        public string UpdateType { get; set; }

        /// <summary>
        /// Gets or sets the ConfigFilename
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.ConfigFilename")]
        public string ConfigFilename { get; set; }

        /// <summary>
        /// Gets or sets the TFTPSerIPAddr
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.TFTP_SerIP_Addr")]
        public string TFTPSerIPAddr { get; set; }

        /// <summary>
        /// Gets or sets the TFTPSerPort
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.TFTP_SerPort")]
        public string TFTPSerPort { get; set; }

        /// <summary>
        /// Gets or sets the BeeperEnabled
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.BeeperEnabled")]
        public string BeeperEnabled { get; set; }

        /// <summary>
        /// Gets or sets the SCFileFormat
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.SC_FileFormat")]
        public string SCFileFormat { get; set; }

        /// <summary>
        /// Gets or sets the PrintStatus
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.PrintStatus")]
        public string PrintStatus { get; set; }

        /// <summary>
        /// Gets or sets the FTPUserName
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.FTP_UserName")]
        public string FTPUserName { get; set; }

        /// <summary>
        /// Gets or sets the FTPPassword
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.FTP_PASSWORD")]
        public string FTPPassword { get; set; }

        /// <summary>
        /// Gets or sets the FTPServer
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.FTP_Server")]
        public string FTPServer { get; set; }

        /// <summary>
        /// Gets or sets the FTPServerPort
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.FTP_ServerPort")]
        public string FTPServerPort { get; set; }

        /// <summary>
        /// Gets or sets the PrintSerIPAddr
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.PrintSerIP_Addr")]
        public string PrintSerIPAddr { get; set; }

        /// <summary>
        /// Gets or sets the PrintSerName
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.PrintSerName")]
        public string PrintSerName { get; set; }

        /// <summary>
        /// Gets or sets the PrintSerPort
        /// </summary>
        [DataMember(Name = "sys.AutoUpdate.PrintSerPort")]
        public string PrintSerPort { get; set; }
    }
}
