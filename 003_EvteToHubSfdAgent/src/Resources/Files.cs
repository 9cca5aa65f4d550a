using System;
using System.IO;
using System.Reflection;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Resources
{
    /// <summary>
    /// Static class for accessing embedded file resources
    /// </summary>
    internal static class Files
    {
        private const string RootNamespace = "EvteTo.Hub.SfdAgent";

        private static readonly string ResourceNamespace = "EvteTo.Hub.SfdAgent.Resources";

        private static readonly string TasksResourceNamespace = ResourceNamespace + ".Tasks";

        public static readonly string UninstallTask = TasksResourceNamespace + ".Uninstall.xml";

        public static readonly string ProcessQueueTask = TasksResourceNamespace + ".ProcessQueue.xml";

        public static readonly string RequiredAppsCheckTask = TasksResourceNamespace + ".RequiredAppsCheck.xml";

        /// <summary>
        /// Reads the embedded file resource
        /// </summary>
        /// <param name="name">Name of the file relative to the root namespace</param>
        /// <param name="content">Content of the file</param>
        /// <returns>Whether or not the resource was loaded</returns>
        public static bool ReadFileResource(string name, out string content)
        {
            // Null or empty names fail without touching the assembly.
            if (string.IsNullOrEmpty(name))
            {
                content = null;
                return false;
            }

            // Names not starting with the root namespace are treated as relative, e.g.
            // "Tasks.Uninstall.xml" becomes "EvteTo.Hub.SfdAgent.Resources.Tasks.Uninstall.xml".
            if (!name.StartsWith(RootNamespace))
            {
                name = $"{ResourceNamespace}.{name}";
            }

            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    // A null stream means no resource by that exact, case-sensitive name is
                    // embedded.
                    if (stream != null)
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            content = reader.ReadToEnd();
                            return true;
                        }
                    }
                }
                Logger.TraceSource.Error("Resource not found: " + name);
                content = null;
                return false;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                content = null;
                return false;
            }
        }
    }
}
