/*
 * Resolves and prepares the agent's data folders. The base path comes from an environment variable
 * or the common application data folder, and each Folder value maps to a subfolder under it. Other
 * methods check whether a folder exists, create it on request, or test whether it can be listed.
 * Failures in those checks are traced and returned as false.
 */
using System;
using System.IO;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Common
{
    public interface IAppDataFolder
    {
        string GetPath(SfdConstants.Folder folder);

        bool GetPath(SfdConstants.Folder folder, bool create, out string path);

        bool EnsureFolder(string path, bool create);

        bool TryFolderAccess(string path);
    }

    /// <summary>
    /// The agent's data folder: %ProgramData%\EvteTo\SfdAgent, or the folder that the
    /// SFDAGENT_DATA environment variable names.
    /// </summary>
    public class AppDataFolder : IAppDataFolder
    {
        public const string DataFolderVariable = "SFDAGENT_DATA";

        public static string GetBasePathStatic()
        {
            var configured = Environment.GetEnvironmentVariable(DataFolderVariable);
            // An unset variable and an empty one both select the default under
            // CommonApplicationData.
            return string.IsNullOrEmpty(configured)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EvteTo", "SfdAgent")
                : configured;
        }

        public string GetPath(SfdConstants.Folder folder)
        {
            var basePath = GetBasePathStatic();
            switch (folder)
            {
                case SfdConstants.Folder.CacheDir:
                    // The cache sits inside the AppDeploymentCache folder, as
                    // base\AppDeploymentCache\Cache, not in a folder named CacheDir.
                    return Path.Combine(basePath, SfdConstants.Folder.AppDeploymentCache.ToString(), "Cache");
                case SfdConstants.Folder.CacheLink:
                    // The short path that links to CacheDir.
                    return Path.Combine(basePath, "c");
                default:
                    // Any other value uses its enum name as the folder name, so renaming a member
                    // moves its folder.
                    return Path.Combine(basePath, folder.ToString());
            }
        }

        public bool GetPath(SfdConstants.Folder folder, bool create, out string path)
        {
            path = GetPath(folder);
            // The path is set even when the folder is missing and create is false, so callers get
            // it along with the false result.
            return EnsureFolder(path, create);
        }

        /// <summary>
        /// True when the folder exists, or was created because create is set.
        /// </summary>
        public bool EnsureFolder(string path, bool create)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    return true;
                }

                if (!create)
                {
                    return false;
                }

                // CreateDirectory also creates missing parent folders, so the base folder need not
                // exist first.
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        public bool TryFolderAccess(string path)
        {
            try
            {
                // Listing the entries is the access test; a denied or missing folder throws and is
                // traced as a warning rather than an error.
                Directory.GetFileSystemEntries(path);
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Warning($"{path}: {ex.Message}");
                return false;
            }
        }
    }
}
