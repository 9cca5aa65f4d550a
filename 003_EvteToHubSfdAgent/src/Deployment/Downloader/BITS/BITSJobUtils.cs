/*
 * Keeps one BITS download job per content manifest and lines it up with the manifest's file list.
 * GetBitsJob reopens the job whose ID is stored under "BITSJob" in the manifest's state record, or
 * creates one named after the manifest ID and stores its ID there. That job is then passed to
 * SyncJobWithContent, which maps the job's files to paths under the manifest's cache directory,
 * repoints or adds files, and sets the job priority from the total size.
 * SaveBranchCacheStatisticsForJob reads the same job's BranchCache byte counts, logs them and
 * saves them to the state record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Downloader.BITS;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment.Downloader.BITS
{
    public class BITSJobUtils : IBITSJobUtils
    {
        /// <summary>
        /// Settable manager; while it is null, GetBITSManager builds a fresh manager on every call,
        /// so setting it shares one manager across calls or swaps in another implementation.
        /// </summary>
        public IBITSManager BITSManager { get; set; }

        /// <summary>
        /// Used both to construct default managers and to resolve the per-manifest cache directory
        /// in SyncJobWithContent.
        /// </summary>
        private readonly ICacheUtility deploymentCacheUtility;
        /// <summary>
        /// Only read by SaveBranchCacheStatisticsForJob.
        /// </summary>
        private readonly IBranchCache branchCache;

        public BITSJobUtils(ICacheUtility deploymentCacheUtility, IBranchCache branchCache)
        {
            this.deploymentCacheUtility = deploymentCacheUtility;
            this.branchCache = branchCache;
        }

        public IBITSManager GetBITSManager()
        {
            // The newly built manager is not stored back into BITSManager, so each call without it
            // set gets a separate instance.
            return BITSManager ?? new BITSManager(deploymentCacheUtility);
        }

        /// <summary>
        /// Returns true only when a job is open in bitsJob and, if it was newly created, its ID was
        /// saved to the record; callers must check the result before using bitsJob.
        /// </summary>
        public bool GetBitsJob(Guid cmId, IStateRecord cmRecord, IDeploymentLogger logger, out IBITSJob bitsJob)
        {
            // Checked before the try block, and bitsJob must still be assigned because it is an
            // out parameter.
            if (cmRecord == null || logger == null)
            {
                Logger.TraceSource.Error("cmRecord or logger cannot be null.");
                bitsJob = null;
                return false;
            }

            try
            {
                Logger.TraceSource.Information(" -- Entry");
                bool isNewJob = false;
                string cmIdString = cmId.AsString();
                IBITSManager bitsManager = GetBITSManager();

                // A stored ID means an earlier call already created a job for this manifest, so
                // that job is reopened instead of starting over.
                if (cmRecord.GetValue("BITSJob", out string bitsJobId))
                {
                    // When the stored job cannot be opened, a replacement is created and the stale
                    // ID in the record is overwritten below.
                    if (!bitsManager.GetJob(bitsJobId, out bitsJob))
                    {
                        Logger.TraceSource.Information("Pre-existing job might be gone. Create new job.");
                        if (!bitsManager.CreateJob(displayName: cmIdString, out bitsJob))
                        {
                            Logger.TraceSource.Error("CreateJob( " + cmIdString + " ) failed.");
                            return false;
                        }

                        bitsJobId = bitsJob.JobId;
                        // Marks that the record does not yet hold this job's ID, which triggers
                        // the single SetValue after logging.
                        isNewJob = true;
                    }
                }
                else
                {
                    Logger.TraceSource.Information("Create new job.");
                    if (!bitsManager.CreateJob(displayName: cmIdString, out bitsJob))
                    {
                        Logger.TraceSource.Error("CreateJob( " + cmIdString + " ) failed.");
                        return false;
                    }

                    bitsJobId = bitsJob.JobId;
                    isNewJob = true;
                }

                logger.Log((int)TraceEventType.Verbose, "Using BITS job " + bitsJobId + ".");

                //update BITS ID to DB (only once as this is a one time action)
                if (isNewJob && !cmRecord.SetValue("BITSJob", bitsJobId))
                {
                    // The created job stays in bitsJob but is not recorded, so a later call will
                    // not find it through the record and will create another job.
                    Logger.TraceSource.Error($"{cmId} SetValue(BITSJob, {bitsJobId}) failed.");
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any exception from the manager or the record ends here with bitsJob reset to
                // null.
                Logger.TraceSource.Error($"Error:'{exception}'");
                bitsJob = null;
                return false;
            }
        }

        /// <summary>
        /// Sync job with content
        /// </summary>
        /// <param name="contents">Content from manifest</param>
        /// <param name="bitsJob">Job</param>
        /// <param name="logger">Logger</param>
        /// <returns>true if successful; false if not</returns>
        public bool SyncJobWithContent(Guid cmId, IEnumerable<ContentManifestContent> contents, IBITSJob bitsJob,
            IDeploymentLogger logger)
        {
            // Iterate through job and gather files
            var cachedFiles = new Dictionary<string, BITSReference1_5.IBackgroundCopyFile>();
            // Every file key below is a path relative to this directory, so it must be resolved
            // before reading the job's files.
            if (!deploymentCacheUtility.GetCache(cmId, out string cacheDirectory))
            {
                Logger.TraceSource.Error($"{nameof(deploymentCacheUtility.GetCache)} ({cmId}) failed.");
                return false;
            }
            // Each enumerated item is one file of the job, and its local path is turned into a
            // lookup key.
            foreach (var job in bitsJob)
            {
                try
                {
                    job.GetLocalName(out string localPath);
                    if (string.IsNullOrEmpty(localPath))
                    {
                        Logger.TraceSource.Error(
                            $"{nameof(job.GetLocalName)} failed. hr={Marshal.GetLastWin32Error()}");
                        return false;
                    }
                    // Only the lengths are compared; the path must be strictly longer so that a
                    // relative remainder is left after the cut.
                    if (localPath.Length <= cacheDirectory.Length)
                    {
                        Logger.TraceSource.Error($"local path size invalid. local: {localPath}, cache:{cacheDirectory}");
                        return false;
                    }
                    // Example: cache "C:\c\m" and local "C:\c\m\pkg\a.cab" leave "\pkg\a.cab",
                    // trimmed to "pkg\a.cab", the same form as a manifest LocalName; duplicate
                    // keys keep the last file.
                    cachedFiles[localPath.Substring(cacheDirectory.Length).Trim(Path.DirectorySeparatorChar)] = job;
                }
                catch (Exception exception)
                {
                    Logger.TraceSource.Error(exception);
                    return false;
                }
            }

            // Iterate through contents and establish what's in list and what needs to be downloaded
            long priority = 0;
            // Any failure inside this loop returns at once, so files added for earlier contents
            // stay in the job.
            foreach (ContentManifestContent content in contents)
            {
                string fileKey = content.LocalName;
                // FileSize arrives as text, and one unparsable value fails the whole sync.
                if (!long.TryParse(content.FileSize, out long fileSize))
                {
                    Logger.TraceSource.Error($"Parse FileSize ({content.FileSize}) failed.");
                    return false;
                }
                // Priority is the total size of all listed contents, counting files already in the
                // job as well as new ones.
                priority += fileSize;
                // The dictionary uses the default string comparer, so LocalName must match the
                // derived key exactly, including case.
                if (cachedFiles.TryGetValue(fileKey, out BITSReference1_5.IBackgroundCopyFile cachedFile))
                {
                    // Found matching file, check if remote URL is correct
                    try
                    {
                        cachedFile.GetRemoteName(out string jobFileRemoteName);

                        // A file already pointing at any of the content's sources, compared
                        // ignoring case, is left unchanged.
                        ContentManifestContentSource matchingSource = content.Source?.FirstOrDefault(s =>
                            string.Equals(s.Value, jobFileRemoteName, StringComparison.OrdinalIgnoreCase));

                        // With no matching source, the file is repointed to the first source; when
                        // the content has no sources, the existing file is kept as it is.
                        if (matchingSource == null && (content.Source?.Length ?? 0) > 0)
                        {
                            // Changing a file's remote URL needs the BITS 4.0 IBackgroundCopyFile2
                            // interface, which the older file interface lacks.
                            if (!(cachedFile is BITSReference4_0.IBackgroundCopyFile2 job))
                            {
                                Logger.TraceSource.Error($"Unable to cast to IBackgroundCopyFile2");
                                return false;
                            }

                            matchingSource = content.Source[0];
                            // The job-level source and source types are updated to the chosen
                            // source before the file's URL is changed.
                            bitsJob.SetContentManifestContentSource(matchingSource);
                            job.SetRemoteName(matchingSource.Value);
                            bitsJob.UpdateJobDownloadSourceTypes(matchingSource.Type);
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.TraceSource.Error(exception);
                        return false;
                    }
                }
                else
                {
                    // New files are placed under the cache directory by LocalName, which
                    // reproduces the key format built in the first loop.
                    string localPath = Path.Combine(cacheDirectory, fileKey);

                    ContentManifestContentSource firstSource = content.Source?.FirstOrDefault();

                    // Without a source there is no URL to download from, so the sync fails.
                    if (firstSource == null)
                    {
                        Logger.TraceSource.Error($"{cmId} No content source found.");
                        return false;
                    }

                    Logger.TraceSource.Information($"Adding download job. Local path: \"{localPath}\"");
                    logger.Log((int)TraceEventType.Verbose, "Download Source Type: " + firstSource.Type + ", URL: " + firstSource.Value);

                    // Set the source type of first item as default for the job
                    bitsJob.SetContentManifestContentSource(firstSource);
                    // These job-level calls run again for every new file, each time with that
                    // file's first source.
                    bitsJob.UpdateJobDownloadSourceTypes(firstSource.Type);

                    // A failed add logs the same message as a missing source.
                    if (!bitsJob.AddFile(firstSource.Value, localPath))
                    {
                        Logger.TraceSource.Error($"{cmId} No content source found.");
                        return false;
                    }
                }
            }

            // Check for BITS job priority updates and make job updates if necessary
            if (!bitsJob.UpdateJobPriority(priority))
            {
                // This should not fail the deployment
                Logger.TraceSource.Warning("Job priority is not updated.");
            }

            // The result reflects file reconciliation only; a failed priority update has already
            // been reduced to a warning.
            return true;
        }

        /// <summary>
        /// Save BranchCache statistics (such as bytes used) associated with the content manifest
        /// </summary>
        /// <param name="job">Associated BITS job</param>
        /// <param name="contentManifestId">Content manifest ID</param>
        /// <param name="contentManifestRecord">Content manifest state record</param>
        /// <param name="logger">Dep logger</param>
        /// <returns>false if any argument is invalid; true otherwise</returns>
        public bool SaveBranchCacheStatisticsForJob(IBITSJob job, Guid contentManifestId, IStateRecord contentManifestRecord, IDeploymentLogger logger)
        {
            // Only these argument checks can make the method return false.
            if (job == null || contentManifestId.IsEmpty() || contentManifestRecord == null || logger == null)
            {
                Logger.TraceSource.Error($@"Invalid Args {nameof(job)}: {job}, " +
                    $@"{nameof(contentManifestId)}: {contentManifestId}, {nameof(logger)}: {logger}");
                return false;
            }

            // On failure the out values are still logged and saved below, together with the count
            // of files whose statistics were invalid.
            if (!job.GetBranchCacheStatisticsForJob(out long bytesFromCache, out long bytesFromServer,
                out bool downloadedFromPeer, out int numFilesInvalidStats))
            {
                logger.Log((int)TraceEventType.Verbose, "BITS job: error when obtaining BranchCache statistics.");
                logger.Log((int)TraceEventType.Verbose, $@"BITS job: number of files with invalid BranchCache statistics = {numFilesInvalidStats}");
            }

            logger.Log((int)TraceEventType.Verbose, @"BITS job: downloaded from peer = " + (downloadedFromPeer ? "true" : "false"));
            logger.Log((int)TraceEventType.Verbose, $@"BITS job: bytes downloaded from cache = {bytesFromCache}");
            logger.Log((int)TraceEventType.Verbose, $@"BITS job: bytes downloaded from server = {bytesFromServer}");

            // The call's return value is ignored, and whatever ends up in value is logged and
            // saved as the service state.
            branchCache.GetBranchCacheServiceEnableValue(out bool value);
            logger.Log((int)TraceEventType.Verbose, $@"BITS job: BranchCache service is " + (value ? "enabled" : "disabled"));

            // Saving is best-effort: a failure is only logged at verbose level and the method
            // still returns true.
            if (branchCache.SaveBranchCacheStatistics(contentManifestRecord, bytesFromCache, bytesFromServer,
                downloadedFromPeer, value, job.GetJobDownloadSourceTypes()))
            {
                logger.Log((int)TraceEventType.Verbose, @"BITS job: successfully saved BranchCache statistics for CMID " + contentManifestId.AsString());
            }
            else
            {
                logger.Log((int)TraceEventType.Verbose, @"BITS job: failed to save BranchCache statistics for CMID " + contentManifestId.AsString() + ".");
            }

            return true;
        }
    }
}
