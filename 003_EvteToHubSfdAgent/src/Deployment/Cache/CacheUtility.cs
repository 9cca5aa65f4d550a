/*
 * Manages per-ID content cache folders under an app data root that is reached through a directory
 * symbolic link. GetCacheRoot resolves and, when asked, creates the root folder and its link;
 * CreateCacheRoot and CreateCache layer ACL setup on top, and GetCache builds each cache path
 * under the link. The async methods walk or transform a cache against the content manifest from
 * the deployment object cache: they sum file sizes, delete files that fail manifest checks, unzip
 * entries marked for decompression, or list entries still to fetch. Every public method reports
 * failure through a bool or -1 and the log rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Converters;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;

namespace EvteTo.Hub.SfdAgent.Deployment.Cache
{
   /// <summary>
   /// Each operation resolves paths afresh through appDataFolder and keeps no cache state of its
   /// own between calls.
   /// </summary>
   public class CacheUtility : ICacheUtility
   {
      #region Fields

      /// <summary>
      /// Source of the ContentManifest for a cache ID, which sanitizing, transforming and delta
      /// listing all read.
      /// </summary>
      private readonly IDeploymentObjectCache deploymentObjectCache;
      /// <summary>
      /// Applies or resets directory ACLs on the cache root and on each cache folder.
      /// </summary>
      private readonly IAccessControl accessControl;
      /// <summary>
      /// Resolves the cache root and link paths and creates or probes folders.
      /// </summary>
      private readonly IAppDataFolder appDataFolder;

      #endregion

      #region Constructors

      public CacheUtility(IDeploymentObjectCache deploymentObjectCache, IAccessControl accessControl, IAppDataFolder appDataFolder)
      {
         this.deploymentObjectCache = deploymentObjectCache;
         this.accessControl = accessControl;
         this.appDataFolder = appDataFolder;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Gets the path for the cache root folder.
      /// This method assumes the ACLs are setup already in case of creation.
      /// </summary>
      public bool GetCacheRoot(bool create, out string cacheDir, out string cacheRootLink)
      {
         // Timed in a finally block so the duration is logged on every return path, including
         // early failures.
         var stopwatch = new Stopwatch();
         stopwatch.Start();

         try
         {
            // Both out values are assigned before any check can return, so callers still get the
            // paths when the method returns false.
            cacheDir = appDataFolder.GetPath(SfdConstants.Folder.CacheDir);
            cacheRootLink = appDataFolder.GetPath(SfdConstants.Folder.CacheLink);

            Logger.TraceSource.Information($"Calling EnsureFolder ({create}): {cacheDir}");
            // With create false this only checks for the folder, so GetCache fails when the root
            // has never been created.
            if (!appDataFolder.EnsureFolder(cacheDir, create))
            {
               Logger.TraceSource.Error($"EnsureFolder({cacheDir}, create: {create}) failed!");
               return false;
            }

            Logger.TraceSource.Information("Cache root path: " + cacheDir);

            // FileSystemInfo reports attributes of -1 for a path that does not exist, so the link
            // is created only when nothing is at that path yet; the target folder was ensured just
            // above, so the link points at an existing directory.
            var symbolicLinkInfo = new FileInfo(cacheRootLink);
            if (symbolicLinkInfo.Attributes == ((FileAttributes)(-1)) &&
                !Kernel32.CreateSymbolicLink(cacheRootLink, cacheDir, SymbolicLinkFlag.Directory))
            {
               Logger.TraceSource.Warning($"CreateSymbolicLink ({cacheRootLink}) failed! Error: {Marshal.GetLastWin32Error()}");
               return false;
            }

            // Runs through the link itself, so a link that resolves to a missing or wrong target
            // also fails here.
            if (!appDataFolder.EnsureFolder(cacheRootLink, create))
            {
               Logger.TraceSource.Error("EnsureFolder(" + cacheRootLink + ") failed!");
               return false;
            }

            // A final probe through the link; a link that exists but can't be opened still makes
            // the whole call fail.
            if (!appDataFolder.TryFolderAccess(cacheRootLink))
            {
               Logger.TraceSource.Warning("Unable to access symbolic link (" + cacheRootLink + ")!");
               return false;
            }

            Logger.TraceSource.Information("Cache root dir '" + cacheDir + "' with short path '" + cacheRootLink + "'");

            return true;
         }
         finally
         {
            stopwatch.Stop();
            Logger.TraceSource.Information($"GetCacheRoot done in {stopwatch.Elapsed.TotalSeconds:0.###} seconds.");
         }
      }

      /// <summary>
      /// Returns true both for a new root (created set) and for an existing one whose ACLs were
      /// reapplied; any failure is logged, cacheRoot is nulled and false is returned.
      /// </summary>
      public bool CreateCacheRoot(out string cacheRoot, out bool created)
      {
         created = false;
         cacheRoot = appDataFolder.GetPath(SfdConstants.Folder.CacheDir);

         try
         {
            // Check if we are creating it the first time or modifying an existing one
            if (Directory.Exists(cacheRoot) && GetCacheRoot(true, out cacheRoot, out string cacheRootLink))
            {
               Logger.TraceSource.Information("Cache root already exists, setting ACLs.");

               // ACLs are set here only for an existing root; a newly created root gets none from
               // this method, matching GetCacheRoot's assumption that ACLs are already in place.
               if (!accessControl.SetDirectorySecurity(new DirectoryInfo(cacheRoot), (SecurityIdentifier)null, true))
               {
                  throw new Exception("Unable to set security information on cache root, error.");
               }

               Logger.TraceSource.Information("Set ACLs done.");

               return true;
            }

            // Reached when the root folder was missing, or when it existed but GetCacheRoot failed
            // (for example at the link step), so the same root is retried once before giving up.
            if (!GetCacheRoot(true, out cacheRoot, out string _))
            {
               throw new Exception("Failed to create cache root, error.");
            }

            created = true;

            Logger.TraceSource.Information("Created cache root: " + cacheRoot);

            return true;
         }
         catch (Exception ex)
         {
            Logger.TraceSource.Error(ex);
            cacheRoot = null;
            return false;
         }
      }

      /// <summary>
      /// Gets the specific path for the cache.
      /// </summary>
      public bool GetCache(Guid cmId, out string path)
      {
         // Uses the link path rather than the real folder, so every cache path is built under the
         // link; create is false, so nothing is made here.
         if (!GetCacheRoot(false, out string _, out string shortPath))
         {
            Logger.TraceSource.Error("GetCacheRoot failed for full path!");
            path = null;
            return false;
         }

         path = Path.Combine(shortPath, cmId.AsString());
         return true;
      }

      /// <summary>
      /// Creates a cache with the given ID.
      /// </summary>
      public bool CreateCache(Guid cmId, SecurityIdentifier sid, out bool created)
      {
         // CreateCacheRoot runs first so the root and its link exist before the per-ID folder is
         // made beneath the link.
         Logger.TraceSource.Information($"Creating cache. cmId: {cmId} sid: {sid}");

         var stopwatch = new Stopwatch();
         stopwatch.Start();

         created = false;

         try
         {
            if (!CreateCacheRoot(out string cacheRoot, out bool _))
            {
               Logger.TraceSource.Error("CreateCacheRoot failed");
               return false;
            }

            if (!GetCache(cmId, out string cache))
            {
               Logger.TraceSource.Error($"GetCache({cmId}) failed.");
               return false;
            }

            // An existing cache keeps its contents and only has its ACLs reset for the given SID;
            // created stays false in that case.
            if (Directory.Exists(cache))
            {
               Logger.TraceSource.Information($"Cache already exists, resetting ACLs. cmId: {cmId}");

               if (!accessControl.ResetDirectorySecurity(new DirectoryInfo(cache), sid, false))
               {
                  Logger.TraceSource.Error("Unable to reset security information on cache, error.");
                  return false;
               }
            }
            else
            {
               // A new folder gets its ACLs set right after creation, and created is true only on
               // this branch.
               if (!accessControl.SetDirectorySecurity(Directory.CreateDirectory(cache), sid, false))
               {
                  Logger.TraceSource.Error("Unable to set security information on cache, error.");
                  return false;
               }

               created = true;
            }

            return true;
         }
         catch (Exception ex)
         {
            Logger.TraceSource.Error(ex);
            return false;
         }
         finally
         {
            stopwatch.Stop();
            Logger.TraceSource.Information($"CreateCache done in {stopwatch.Elapsed.TotalSeconds:0.###} seconds.");
         }
      }

      /// <summary>
      /// Removes the cache with the given ID.
      /// </summary>
      public bool RemoveCache(Guid cmId)
      {
         Logger.TraceSource.Information($"Removing cache. cmId: {cmId}");

         try
         {
            // A cache that can't be resolved or doesn't exist counts as already removed and
            // returns true.
            if (!GetCache(cmId, out string path) || !Directory.Exists(path))
            {
               Logger.TraceSource.Warning("Cache root folder does not exist.");
               return true;
            }

            Directory.Delete(path, true);
            return true;
         }
         catch (Exception ex)
         {
            Logger.TraceSource.Error(ex);
            return false;
         }
      }

      /// <summary>
      /// Gets the current size of the cache.
      /// </summary>
      public async Task<long> GetCacheSizeAsync(Guid cmId)
      {
         if (!GetCache(cmId, out string cacheDir))
         {
            Logger.TraceSource.Error($"GetCache({cmId}) failed");
            return -1;
         }

         // The walk starts at 0 and adds each file's length; any folder that couldn't be listed
         // turns the whole result into -1 even though a partial sum was gathered.
         var (success, size) = await WalkDirectoryTreeAsync<long>(cacheDir, 0, OnCountSize).SuppressContextFlow();

         return success ? size : -1;
      }

      /// <summary>
      /// Depth-first walk with an explicit stack, run on the thread pool: each directory's files
      /// are passed to func, then the directory itself, and its subdirectories are popped later.
      /// The context value is threaded through every call and returned with a flag that is false if
      /// any listing failed.
      /// </summary>
      private static async Task<(bool, T)> WalkDirectoryTreeAsync<T>(string cacheDir, T context, Func<FileSystemInfo, T, T> func)
      {
         if (!Directory.Exists(cacheDir))
         {
            Logger.TraceSource.Error("cacheDir " + cacheDir + " does not exists!");
            return (false, context);
         }

         return await Task.Run(() =>
         {
            bool failed = false;
            var stack = new Stack<DirectoryInfo>();
            stack.Push(new DirectoryInfo(cacheDir));

            while (stack.Count > 0)
            {
               var directory = stack.Pop();
               try
               {
                  // If subdirectories can't be listed, the directory's files and its own callback
                  // are skipped, and the walk moves on to the rest of the stack.
                  foreach (var subDir in directory.GetDirectories())
                     stack.Push(subDir);
               }
               catch (Exception ex)
               {
                  Logger.TraceSource.Error(ex);
                  failed = true;
                  continue;
               }

               try
               {
                  // A failure while listing or handling files still lets the directory callback
                  // below run.
                  foreach (var subFile in directory.GetFiles())
                     context = func.Invoke(subFile, context);
               }
               catch (Exception ex)
               {
                  Logger.TraceSource.Error(ex);
                  failed = true;
               }

               context = func.Invoke(directory, context);
            }

            return (!failed, context);
         }).SuppressContextFlow();
      }

      /// <summary>
      /// validateContent toggles both the size and the SHA256 checks; with it false, only files
      /// absent from the manifest are deleted.
      /// </summary>
      public async Task<bool> SanitizeCacheAsync(Guid cmId, bool validateContent)
      {
         if (!GetCache(cmId, out string path))
         {
            Logger.TraceSource.Error($"GetCache({cmId}) failed");
            return false;
         }

         var context = new CacheValidationContext
         {
            FailedDeletions = 0,
            BasePathLength = path.Length,
            ValidateSize = validateContent,
            ValidateSHA256 = validateContent
         };

         if (!deploymentObjectCache.GetContentManifest(cmId, out ContentManifest manifest))
         {
            Logger.TraceSource.Error($"GetContentManifest({cmId}) failed");
            return false;
         }

         context.ContentManifest = manifest;
         bool success = false;

         (success, context) = await WalkDirectoryTreeAsync<CacheValidationContext>(path, context, OnValidateCache).SuppressContextFlow();
         // Any unlistable folder or any failed deletion makes the sanitize call fail, even though
         // the remaining files were still checked.
         if (!success)
         {
            Logger.TraceSource.Error("WalkDirectoryTree failed");
            return false;
         }

         if (context.FailedDeletions > 0)
         {
            Logger.TraceSource.Error($"Failed to delete {context.FailedDeletions} files");
            return false;
         }

         return true;
      }

      /// <summary>
      /// Entries are processed in manifest order and the loop stops at the first failure; archives
      /// already extracted by then stay on disk.
      /// </summary>
      public async Task<bool> TransformCacheAsync(Guid cmId)
      {
         if (!GetCache(cmId, out var cacheDir))
         {
            return false;
         }
         Logger.TraceSource.Information($"CMID: {cmId} Enter");

         if (!deploymentObjectCache.GetContentManifest(cmId, out ContentManifest manifest))
         {
            Logger.TraceSource.Error($"GetContentManifest {cmId} failed");
            return false;
         }

         // A manifest with no contents has nothing to transform and counts as success.
         if (manifest.Contents == null || manifest.Contents.Length == 0)
         {
            return true;
         }

         foreach (var content in manifest.Contents)
         {
            var fileName = content.LocalName;
            var fullFilePath = Path.Combine(cacheDir, fileName);
            var method = content.Transform;
            // An entry without a Transform is left as is.
            if (string.IsNullOrEmpty(method))
            {
               Logger.TraceSource.Information("Skipping tranform for file: " + fullFilePath);
               continue;
            }

            FileAttributes fileAttributes;
            try
            {
               fileAttributes = File.GetAttributes(fullFilePath);
            }
            catch (Exception e)
            {
               Logger.TraceSource.Error($"GetFileAttributes failed for file: {fullFilePath}. {e}");
               return false;
            }

            if (fileAttributes.HasFlag(FileAttributes.Directory))
            {
               Logger.TraceSource.Error("GetFileAttributes returned directory attribute for file: " + fullFilePath);
               return false;
            }

            // DecompressZip, matched case-insensitively, is the only transform accepted; any other
            // value fails the whole call.
            if (!string.Equals(method, "DecompressZip", StringComparison.OrdinalIgnoreCase))
            {
               Logger.TraceSource.Error("Unsupported transform method: " + method + ", for file: " + fullFilePath);
               return false;
            }

            Logger.TraceSource.Information($"CMID: {cmId} - Unzipping file: {fullFilePath}");
            if (!await Task.Run(() => UnzipFile(fullFilePath)).SuppressContextFlow())
            {
               Logger.TraceSource.Error($"UnzipFile {fullFilePath} failed");
               return false;
            }

            Logger.TraceSource.Information($"UnzipFile {fullFilePath} succeeded");
         }
         return true;
      }

      /// <summary>
      /// Extracts into the folder that holds the archive, so entries land beside the zip inside the
      /// same cache.
      /// </summary>
      public bool UnzipFile(string fileName)
      {
         if (!File.Exists(fileName))
         {
            Logger.TraceSource.Error("File " + fileName + " does not exists!");
            return false;
         }

         // Opening or extraction errors are logged and reported as false rather than thrown.
         try
         {
            // Get directory where the file is located
            var directory = Path.GetDirectoryName(fileName);

            using FileStream fileStream = File.OpenRead(fileName);
            using ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read, false, CodePagesEncodingProvider.Instance.GetEncoding(437));

            // Code page 437 (set just above) is the ZIP format's default encoding for entry names
            // without the UTF-8 flag.
            archive.ExtractToDirectory(directory, OverwriteMode.Never);

            return true;
         }
         catch (Exception ex)
         {
            Logger.TraceSource.Error(ex);
            return false;
         }
      }
      #endregion

      #region Private

      /// <summary>
      /// Walk callback for SanitizeCacheAsync: deletes files that are absent from the manifest or
      /// fail the enabled checks, and counts valid files per parent folder. Example: with base
      /// C:\link\{id}, the file C:\link\{id}\a\b.txt gives relPath a\b.txt, and when valid it
      /// raises the count under key a.
      /// </summary>
      private CacheValidationContext OnValidateCache(FileSystemInfo info, CacheValidationContext context)
      {
         var filePath = info.FullName;
         var relPath = filePath.Substring(context.BasePathLength).Trim(Path.DirectorySeparatorChar);
         if (string.IsNullOrEmpty(relPath))
         {
            // Don't delete this "relative" root directory (e.g. %sfdRoot%\cache\{cacheGuid})
            return context;
         }

         // A directory is removed only when the map holds an entry for it whose count is zero, and
         // the delete is non-recursive, so a folder that still has contents fails and is counted
         // in FailedDeletions.
         if (info.Attributes.HasFlag(FileAttributes.Directory))
         {
            if (context.ValidFilesInDirMap.TryGetValue(relPath, out int fileCounts) && fileCounts == 0)
            {
               try
               {
                  Directory.Delete(filePath, false);
                  Logger.TraceSource.Information("Removed directory '" + filePath + "'");
               }
               catch (Exception e)
               {
                  Logger.TraceSource.Error($"Failed removing directory '{filePath}'. {e}");
                  context.FailedDeletions++;
               }
            }
            return context;
         }

         var valid = true;
         if (context.ContentManifest.GetContent(relPath, out var item))
         {
            // An unparsable FileSize, or an unparsable SHA256 below, returns early and leaves the
            // file in place without marking it invalid.
            if (!long.TryParse(item.FileSize, out long expectedSize))
            {
               Logger.TraceSource.Error("content.FileSize parse failed ('" + filePath + "': " + item.FileSize + ")");
               return context;
            }

            if (context.ValidateSize)
            {
               // Only FileInfo entries are size-checked, since a directory has no length to
               // compare.
               if (info is FileInfo fileInfo)
               {
                  long foundSize = fileInfo.Length;
                  if (expectedSize != foundSize)
                  {
                     Logger.TraceSource.Information($"File '{filePath}' size mismatch (expected {expectedSize}, found {foundSize}");
                     valid = false;
                  }
               }
            }

            if (context.ValidateSHA256)
            {
               if (!ByteConverter.FromHexString(item.SHA256, out byte[] expectedHash))
               {
                  Logger.TraceSource.Error("content.SHA256 parse failed ('" + filePath + "': " + item.SHA256 + ")");
                  return context;
               }

               // The full file is hashed and compared with the manifest digest decoded from hex.
               if (!Crypto.VerifyFileSHA256(filePath, expectedHash))
               {
                  Logger.TraceSource.Error("File '" + filePath + "' SHA256 mismatch");
                  valid = false;
               }
            }
         }
         else
         {
            // Files the manifest doesn't list are always treated as invalid and deleted.
            valid = false;
         }

         if (!valid)
         {
            try
            {
               File.Delete(filePath);
               Logger.TraceSource.Information("Removed file '" + filePath + "'");
            }
            catch (Exception ex)
            {
               // A failed delete doesn't stop the walk; SanitizeCacheAsync turns a nonzero count
               // into a false result.
               context.FailedDeletions++;
               Logger.TraceSource.Error($"Failed removing file '{filePath}' {ex}");
            }
         }
         else
         {
            // Files directly in the cache root have an empty parent name and are not counted.
            var directory = Path.GetDirectoryName(relPath);
            if (!string.IsNullOrEmpty(directory))
            {
               context.ValidFilesInDirMap.TryGetValue(directory, out int fileCounts);
               context.ValidFilesInDirMap[directory] = ++fileCounts;
            }
         }

         return context;
      }

      /// <summary>
      /// Walk callback for GetCacheSizeAsync: directories add nothing and each file adds its
      /// length, so a/1.bin of 10 bytes and b.bin of 5 bytes give 15.
      /// </summary>
      private static long OnCountSize(FileSystemInfo info, long size)
      {
         if (info.Attributes.HasFlag(FileAttributes.Directory))
            return size;

         return size + (info as FileInfo).Length;
      }


      /// <summary>
      /// Lists the manifest entries that still need content: those whose file is missing, plus
      /// existing files whose attributes are exactly Temporary. A null Contents array gives an
      /// empty list and true.
      /// </summary>
      public bool GetDeltaCache(Guid cmId, out IEnumerable<ContentManifestContent> deltaContents)
      {
         deltaContents = null;

         if (!GetCache(cmId, out string cachePath))
         {
            Logger.TraceSource.Error($"GetCache({cmId}) failed!");
            return false;
         }

         if (!deploymentObjectCache.GetContentManifest(cmId, out ContentManifest manifest))
         {
            Logger.TraceSource.Error($"GetContentManifest({cmId}) failed!");
            return false;
         }

         var output = new List<ContentManifestContent>();

         foreach (var content in manifest.Contents ?? Array.Empty<ContentManifestContent>())
         {
            // An entry without LocalName can't be mapped to a file, so the whole call fails and
            // deltaContents stays null.
            if (string.IsNullOrEmpty(content.LocalName))
            {
               Logger.TraceSource.Error($"{cmId} - Invalid ContentManifestContent(LocalName).");
               return false;
            }

            try
            {
               var contentFile = Path.Combine(cachePath, content.LocalName);
               if (File.Exists(contentFile))
               {
                  var attr = File.GetAttributes(contentFile);
                  // Exact equality, so a file whose attributes combine Temporary with any other
                  // flag counts as present and is skipped.
                  if (attr != FileAttributes.Temporary)
                     continue;
               }

               output.Add(content);
            }
            catch (Exception ex)
            {
               Logger.TraceSource.Error(ex);
               return false;
            }
         }

         // deltaContents is set only on success; every failure path leaves it null.
         deltaContents = output;

         return true;
      }

      #endregion
   }
}
