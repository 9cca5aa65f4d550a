/*
 * Wraps local file and folder operations so that most failures are logged and reported as a bool
 * instead of thrown. DeleteFileAsync, Delete and CreateFile first refuse any path whose drive root
 * reports a network drive type. DeleteFileAsync retries a delete on a 20 ms timer, while Delete
 * and CreateFile make a single attempt. For component removal, DeleteFolderComponent walks a
 * folder tree and calls DeleteFileComponent on each file. With renaming on, each file is moved
 * into the temp folder under a random name by the two-argument MoveFile, and the flags overload
 * then registers that temp copy for removal at the next reboot.
 */
namespace EvteTo.Hub.SfdAgent.Utils
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.AccessControl;
    using System.Threading.Tasks;

    using EvteTo.Hub.SfdAgent.Common;
    using EvteTo.Hub.SfdAgent.Diagnostics;
    using EvteTo.Hub.SfdAgent.Interop.Windows;

    public static class SysIO
    {
        /// <summary>
        /// Flag value passed to MoveFileEx; combined with a null destination, Windows removes the
        /// source file at the next system restart instead of moving it.
        /// </summary>
        private const uint MoveFileDelayUntilReboot = 4;

        /// <summary>
        /// Retries deletion every 20 ms until timeout milliseconds have passed; timeout 0 allows
        /// one attempt. A missing file counts as success; access denied, as for a read-only file, is
        /// retried like any other failure.
        /// </summary>
        public static async Task<bool> DeleteFileAsync(string path, int timeout = 0)
        {
            try
            {
                // IsNetworkPath logs and rethrows when the root cannot be resolved; the outer
                // catch turns that into the false return at the end.
                if (IsNetworkPath(path))
                {
                    return false;
                }

                var started = DateTime.UtcNow;

                for (;;)
                {
                    // Captured before the delete attempt, so the timeout check below measures time
                    // up to the start of this pass, not including the attempt itself.
                    var now = DateTime.UtcNow;

                    // Checked on every pass, so a file removed by someone else between retries
                    // ends the loop with success.
                    if (!File.Exists(path))
                    {
                        Logger.TraceSource.Information($@"Returning success due to file not found. ""{path}"".");
                        return true;
                    }

                    try
                    {
                        File.Delete(path);
                        Logger.TraceSource.Information($@"File deleted successfully ""{path}"".");
                        return true;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        Logger.TraceSource.Error($@"UnauthorizedAccessException ""{path}"".");
                    }
                    catch (FileNotFoundException)
                    {
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.TraceSource.Error($@"""{path}"": {ex}");
                    }

                    // Example with timeout 100: passes start at roughly 0, 20, 40 ... ms, and the
                    // loop stops after the first failed pass whose start time is more than 100 ms
                    // after started.
                    if (now.Subtract(started).TotalMilliseconds > timeout)
                    {
                        break;
                    }

                    await Task.Delay(20).SuppressContextFlow();
                    // Resets attributes before the next pass so that a read-only or similar
                    // attribute does not block File.Delete again.
                    File.SetAttributes(path, FileAttributes.Normal);
                }
            }
            catch (Exception ex)
            {
                // Reached by exceptions that escape the inner handlers, such as from IsNetworkPath
                // or SetAttributes, which end the retries at once.
                Logger.TraceSource.Error(ex);
            }

            Logger.TraceSource.Warning($@"Failed to delete file ""{path}"". %!WINERROR!");
            return false;
        }

        /// <summary>
        /// Determines whether the specified file or directory exists.
        /// </summary>
        /// <param name="path"> The file or directory to check. </param>
        public static bool Exists(string path)
        {
            try
            {
                var fileAttr = new FileInfo(path).Attributes;
                // An attribute value of -1 is read as a missing entry; any other value, file or
                // directory, counts as present.
                return fileAttr != (FileAttributes)(-1);
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                // Rethrown rather than returned as false, so callers see resolution errors as
                // exceptions.
                throw;
            }
        }

        /// <summary>
        /// Deletes the specified file or folder.
        /// </summary>
        /// <param name="path"> The file or folder to be deleted. </param>
        public static bool Delete(string path)
        {
            try
            {
                if (IsNetworkPath(path))
                {
                    return false;
                }

                // Both checks run, so whichever kind of entry the path names is removed.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                if (Directory.Exists(path))
                {
                    // Recursive, so a directory and all of its contents are removed in one call.
                    Directory.Delete(path, true);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"{path} {ex}");
                return false;
            }
        }

        public static bool CreateFile(string path, out FileStream stream, int bufferSize = 4096, FileOptions options = FileOptions.None, FileAttributes attributes = FileAttributes.Normal)
        {
            // Assigned first so that every false return leaves the out stream null unless
            // File.Create already succeeded.
            stream = null;

            try
            {
                if (IsNetworkPath(path))
                {
                    return false;
                }

                // On success the stream stays open and the caller owns it and must dispose it.
                stream = File.Create(path, bufferSize, options);
                // File.Create takes no attribute argument, so any attributes other than Normal are
                // applied by path after the file exists.
                if (attributes != FileAttributes.Normal)
                {
                    File.SetAttributes(path, attributes);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"{path} {ex}");
                return false;
            }
        }

        public static bool IsNetworkPath(string path)
        {
            try
            {
                // The root string decides the drive, so a path on a mapped network drive is
                // treated as network.
                var pathRoot = Path.GetPathRoot(path);
                var drive = new DriveInfo(pathRoot);
                return drive.DriveType == DriveType.Network;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [the directory path is invalid].
        /// </summary>
        ///
        /// <value>
        /// 	<c>true</c> if [is invalid path] otherwise, <c>false</c>
        /// </value>
        public static bool IsInvalidPath(string path)
        {
            // Null or empty counts as invalid; otherwise a single character from the platform's
            // invalid path set is enough.
            return string.IsNullOrEmpty(path) || path.Any(c => Path.GetInvalidPathChars().Contains(c));
        }

        public static bool IsInvalidFileName(string name)
        {
            // Uses the stricter file name set, which also rejects separators, so a full path fails
            // this check.
            return string.IsNullOrEmpty(name) || name.Any(c => Path.GetInvalidFileNameChars().Contains(c));
        }

        private static bool DeleteFile(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    return true;
                }

                File.Delete(file);
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Warning($"Failed to delete \"{file}\". Exception: {ex.Message}");
            }

            return false;
        }

        private static bool DeleteFolder(string folder)
        {
            try
            {
                if (!Directory.Exists(folder))
                {
                    return true;
                }

                // Non-recursive delete; if entries remain, the exception is caught below, a
                // warning is logged, and false is returned.
                Directory.Delete(folder);
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Warning($"Failed to delete \"{folder}\". Exception: {ex.Message}");
            }

            return false;
        }

        private static bool MoveFile(string source, string destination)
        {
            try
            {
                Logger.TraceSource.Information($"Moving file, source: \"{source}\", destination: \"{destination}\"");

                if (!File.Exists(source))
                {
                    Logger.TraceSource.Warning($"Failed to move file: File not found, source: \"{source}\"");
                    return false;
                }

                File.Move(source, destination);

                // Confirms the move by checking the destination afterwards, and reports false if
                // it is not found there.
                if (!File.Exists(destination))
                {
                    Logger.TraceSource.Warning($"Failed to move file. Operation failed. source: \"{source}\", destination: \"{destination}\"");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Failed to move \"{source}\". Exception: {ex.Message}");
            }

            return false;
        }

        private static bool MoveFile(string source, string destination, uint flags)
        {
            try
            {
                // The result and the last Win32 error reported here depend on the Kernel32 interop
                // declaration.
                var res = Kernel32.MoveFileEx(source, destination, flags);

                if (!res)
                {
                    Logger.TraceSource.Warning($"Failed to move file: LastError: {Marshal.GetLastWin32Error()}, source: \"{source}\", destination: \"{destination}\"");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Failed to move \"{source}\". Exception: {ex.Message}");
            }

            return false;
        }

        public static bool DeleteFolderComponent(string folder, bool renameFirst = true)
        {
            Logger.TraceSource.Information($"Deleting component folder: {folder}");
            try
            {
                if (!Directory.Exists(folder))
                {
                    Logger.TraceSource.Information($"Folder not found. Ignoring: {folder}");
                    return true;
                }

                // Each file result is not checked here; whether the folder can be removed is
                // decided by the file count taken afterwards.
                var files = Directory.GetFiles(folder);
                foreach (var file in files)
                {
                    DeleteFileComponent(file, renameFirst);
                }

                var folders = Directory.GetDirectories(folder);
                foreach (var subFolder in folders)
                {
                    // Recurses depth first, so subfolders are emptied and deleted before this
                    // folder's own delete is tried.
                    DeleteFolderComponent(subFolder, renameFirst);
                }

                // Example: after a pass, a folder with no files but one undeleted subfolder passes
                // this check, yet DeleteFolder fails because its delete is not recursive, so false
                // is returned.
                if (Directory.GetFiles(folder).Length == 0)
                {
                    Logger.TraceSource.Information($"Folder is empty. Deleting \"{folder}\"");
                    // Delete folder also
                    return DeleteFolder(folder);
                }
                else
                {
                    Logger.TraceSource.Warning($"Folder is NOT empty. Cannot delete \"{folder}\"");
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Failed to delete folder \"{folder}\". Exception: {ex}");
            }

            return false;
        }

        public static bool CheckLockingProcess { get; set; } = true;

        public static bool DeleteFileComponent(string file, bool renameFirst = false)
        {
            Logger.TraceSource.Information($"Deleting \"{file}\" component.");
            try
            {
                if (!File.Exists(file))
                {
                    Logger.TraceSource.Information($"File not found. Ignoring: {file}");
                    return true;
                }

                if (renameFirst)
                {
                    // Moving the file to a random temp name frees the original path at once, even
                    // when the file cannot be removed right away.
                    var tempOldFile = Path.Combine(Path.GetTempPath(), "NorleTro_" + Path.GetRandomFileName());
                    var res = MoveFile(file, tempOldFile);
                    if (res == false)
                    {
                        return false;
                    }

                    Logger.TraceSource.Information($"Component \"{file}\" renamed to \"{tempOldFile}\" and marking for deletion.");

                    // The null destination together with the reboot flag schedules the temp copy
                    // for removal at restart instead of deleting it now.
                    res = MoveFile(tempOldFile, null, MoveFileDelayUntilReboot);
                    if (res == false)
                    {
                        Logger.TraceSource.Warning($"Failed to mark file for deletion. LastError: {Marshal.GetLastWin32Error()}");
                        return false;
                    }
                }
                else
                {
                    // Immediate delete without renaming; DeleteFile logs a warning on failure, and
                    // this branch still returns true.
                    DeleteFile(file);
                    return true;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Failed to delete file \"{file}\". Exception: {ex}");
            }

            return false;
        }
    }
}
