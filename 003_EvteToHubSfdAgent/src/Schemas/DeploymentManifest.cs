using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Deployment.Utils;

namespace EvteTo.Hub.SfdAgent.Schemas
{
    public enum DeploymentManifestIdentityArchitecture
    {
        x86,
        x64,
        arm64,
    }

    public enum DeploymentManifestMethodID
    {
        Install,
        Uninstall,
        Cleanup,
        CMD,
        PowerShell,
        ExtractPackage,
    }

    /// <summary>
    /// An app as the device-management channel describes it:
    /// <code>
    /// &lt;DeploymentManifest&gt;
    ///   &lt;Identity Id="{...}" Name="App" Publisher="..." Version="1.0" Architecture="x64"/&gt;
    ///   &lt;ContentManifest Id="{...}"/&gt;
    ///   &lt;Dependencies&gt;&lt;Dependency Id="Runtime" DeploymentManifestId="{...}" AutoInstall="true" Fatal="true"&gt;
    ///     &lt;Condition&gt;rule&lt;/Condition&gt;&lt;/Dependency&gt;&lt;/Dependencies&gt;
    ///   &lt;Requirements&gt;&lt;Requirement&gt;rule&lt;/Requirement&gt;&lt;/Requirements&gt;
    ///   &lt;Properties&gt;&lt;Property Name="AppVersion" Type="File" Path="%ProgramFiles%\App\app.exe"/&gt;
    ///     &lt;Property Name="UPGRADECODE" Type="Msi"&gt;&lt;MSIQuery UpgradeCode="{...}"/&gt;&lt;/Property&gt;&lt;/Properties&gt;
    ///   &lt;Methods&gt;&lt;Method Id="Install" Type="Exec"&gt;&lt;Parameter Name="CommandLine"&gt;...&lt;/Parameter&gt;&lt;/Method&gt;
    ///     &lt;Method Id="PowerShell"&gt;&lt;Rule&gt;detection rule&lt;/Rule&gt;&lt;/Method&gt;&lt;/Methods&gt;
    /// &lt;/DeploymentManifest&gt;
    /// </code>
    /// </summary>
    [XmlRoot("DeploymentManifest")]
    public class DeploymentManifest
    {
        public DeploymentManifestIdentity Identity { get; set; }

        public DeploymentManifestContentManifest ContentManifest { get; set; }

        [XmlArrayItem("Dependency")]
        public DeploymentManifestDependency[] Dependencies { get; set; }

        [XmlArrayItem("Requirement")]
        public string[] Requirements { get; set; }

        [XmlArrayItem("Property")]
        public DeploymentManifestProperty[] Properties { get; set; }

        [XmlArrayItem("Method")]
        public DeploymentManifestMethod[] Methods { get; set; }

        public int GetDependencyCount() => Dependencies?.Length ?? 0;

        public bool GetDependencyInfo(uint index, ref DeploymentManifestDependency dependency)
        {
            if (index >= GetDependencyCount())
            {
                return false;
            }

            dependency = Dependencies[index];
            return true;
        }

        public bool GetContentManifestId(out Guid contentManifestId)
        {
            contentManifestId = Guid.Empty;
            return ContentManifest?.Id != null && ContentManifest.Id.FromString(ref contentManifestId);
        }

        /// <summary>
        /// The UpgradeCode of the "UPGRADECODE" property's MSIQuery.
        /// </summary>
        public bool GetUpgradeCode(out Guid upgradeCode)
        {
            upgradeCode = Guid.Empty;
            return GetProperty<MSIQuery>("UPGRADECODE")?.UpgradeCode is string code && code.FromString(ref upgradeCode);
        }

        /// <summary>
        /// Detection is a condition when the PowerShell method carries rules instead of a script.
        /// </summary>
        public bool IsDetectionMethodCondition() => GetMethod(DeploymentManifestMethodID.PowerShell)?.Rules?.Length > 0;

        internal DeploymentManifestMethod GetMethod(DeploymentManifestMethodID id) => Methods?.FirstOrDefault(m => m.Id == id);

        /// <summary>
        /// The method's handler type (such as "Exec") and its parameters by name.
        /// </summary>
        public bool GetMethod(DeploymentManifestMethodID id, out string type, out IDictionary<string, object> parameters)
        {
            var method = GetMethod(id);
            type = method?.Type;
            parameters = method?.Parameters?.ToDictionary(p => p.Name, p => (object)p.Value, StringComparer.OrdinalIgnoreCase)
                         ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            return method != null;
        }

        public bool GetMethodProperty(DeploymentManifestMethodID id, string name, out string type, out string value)
        {
            var parameter = GetMethod(id)?.Parameters?.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            type = parameter?.Type;
            value = parameter?.Value;
            return parameter != null;
        }

        /// <summary>
        /// The named property's element of type T (such as MSIQuery), or null.
        /// </summary>
        public T GetProperty<T>(string name) where T : class
        {
            return Properties?.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.GetElement<T>();
        }
    }

    public class DeploymentManifestIdentity
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Publisher { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public DeploymentManifestIdentityArchitecture Architecture { get; set; } = DeploymentManifestIdentityArchitecture.x64;
    }

    public class DeploymentManifestContentManifest
    {
        [XmlAttribute]
        public string Id { get; set; }
    }

    public class DeploymentManifestDependency
    {
        /// <summary>
        /// The name under which rules read whether the dependency is installed.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string DeploymentManifestId { get; set; }

        [XmlAttribute]
        public bool AutoInstall { get; set; }

        [XmlAttribute]
        public bool Fatal { get; set; }

        [XmlElement("Condition")]
        public string[] Condition { get; set; }
    }

    /// <summary>
    /// A property rules read: a file's version, a registry value, an MSI product's version or a
    /// disk's free bytes.
    /// </summary>
    public class DeploymentManifestProperty
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public PropertyType Type { get; set; }

        /// <summary>
        /// The file, the registry key ("HKLM\..."), or the disk.
        /// </summary>
        [XmlAttribute]
        public string Path { get; set; }

        /// <summary>
        /// The registry value's name.
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; }

        [XmlAnyElement]
        public XmlElement[] Elements { get; set; }

        public T GetElement<T>() where T : class
        {
            var element = Elements?.FirstOrDefault(e => e.Name == typeof(T).Name);
            return element == null ? null : (T)new XmlSerializer(typeof(T)).Deserialize(new XmlNodeReader(element));
        }
    }

    public class MSIQuery
    {
        [XmlAttribute]
        public string UpgradeCode { get; set; }

        [XmlAttribute]
        public string ProductCode { get; set; }
    }

    public class DeploymentManifestMethod
    {
        [XmlAttribute]
        public DeploymentManifestMethodID Id { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlElement("Parameter")]
        public DeploymentManifestMethodParameter[] Parameters { get; set; }

        [XmlElement("Rule")]
        public string[] Rules { get; set; }
    }

    public class DeploymentManifestMethodParameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// The files of an app's content:
    /// <code>
    /// &lt;ContentManifest&gt;&lt;Identity Id="{...}"/&gt;&lt;Contents&gt;
    ///   &lt;Content LocalName="setup.zip" FileSize="1024" SHA256="hex" Transform="DecompressZip"&gt;
    ///     &lt;Source Type="HTTP"&gt;http://...&lt;/Source&gt;&lt;/Content&gt;&lt;/Contents&gt;&lt;/ContentManifest&gt;
    /// </code>
    /// </summary>
    [XmlRoot("ContentManifest")]
    public class ContentManifest
    {
        public ContentManifestIdentity Identity { get; set; }

        [XmlArrayItem("Content")]
        public ContentManifestContent[] Contents { get; set; }

        /// <summary>
        /// The content at a path relative to the cache, whichever separator the path uses.
        /// </summary>
        public bool GetContent(string localName, out ContentManifestContent content)
        {
            content = Contents?.FirstOrDefault(c => string.Equals(Normalize(c.LocalName), Normalize(localName), StringComparison.OrdinalIgnoreCase));
            return content != null;
        }

        private static string Normalize(string path) => path?.Replace('\\', '/').Trim('/');
    }

    public class ContentManifestIdentity
    {
        [XmlAttribute]
        public string Id { get; set; }
    }

    public class ContentManifestContent
    {
        [XmlAttribute]
        public string LocalName { get; set; }

        [XmlAttribute]
        public string FileSize { get; set; }

        /// <summary>
        /// The file's SHA-256 as hex.
        /// </summary>
        [XmlAttribute]
        public string SHA256 { get; set; }

        /// <summary>
        /// What to do with the file once cached ("DecompressZip"), if anything.
        /// </summary>
        [XmlAttribute]
        public string Transform { get; set; }

        [XmlElement("Source")]
        public ContentManifestContentSource[] Source { get; set; }
    }

    public class ContentManifestContentSource
    {
        /// <summary>
        /// Where the file comes from: "HTTP", "P2P" (the peer-to-peer client's content id), ...
        /// </summary>
        [XmlAttribute]
        public string Type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    public static class DeploymentManifestExtensions
    {
        public static T Deserialize<T>(this string xml) => Serialization.Xml.Deserialize<T>(xml);

        /// <summary>
        /// The method's handler type and its rules. An extension, so that calls with "out var"
        /// still bind to DeploymentManifest's own overload (the parameters).
        /// </summary>
        public static bool GetMethod(this DeploymentManifest manifest, DeploymentManifestMethodID id, out string type, out IEnumerable<string> rules)
        {
            var method = manifest.GetMethod(id);
            type = method?.Type;
            rules = method?.Rules;
            return method != null;
        }
    }
}
