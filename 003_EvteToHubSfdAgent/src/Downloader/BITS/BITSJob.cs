/*
 * Wraps one Background Intelligent Transfer Service (BITS) copy job. The constructor applies
 * timeout, retry, proxy and priority policy from a traits object. Callers then add files and
 * attach a content manifest, a source, a logger and a progress callback, and
 * WaitForCompletionAsync resumes the job and polls its state until it completes, fails, is
 * cancelled or the token fires. On errors, HandleFileError suspends, retries or aborts; for a
 * remote-file error, SetNextUrl points the file at the next non-P2P source in the manifest.
 * HandleFileError aborts without a logger and manifest, so those setters must run before waiting
 * for failover to work.
 */
using BITSReference1_5;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
   /// <summary>
   /// Enumerating an instance yields the job's files through the BITS file enumerator, which is how
   /// GetBranchCacheStatisticsForJob visits each file.
   /// </summary>
   public class BITSJob : IEnumerable<IBackgroundCopyFile>, IBITSJob {
      /// <summary>
      /// Result codes of the completion loop: BITS_ERROR for local failures, and E_ABORT and
      /// E_PENDING as verdicts from HandleFileError; the loop also returns plain 0 and 1.
      /// </summary>
      private const uint BITS_ERROR = 0x80004005;
      private const uint E_ABORT = 0x80004004;
      private const uint E_PENDING = 0x8000000A;
      /// <summary>
      /// Compared against the signed job error that GetError yields, hence the unchecked conversion
      /// to int.
      /// </summary>
      private const int BG_E_NETWORK_DISCONNECTED = unchecked((int)0x80200010);

      /// <summary>
      /// Every public operation delegates to this COM job; _jobId is read once in the constructor
      /// and formatted by JobId.
      /// </summary>
      private readonly IBackgroundCopyJob _job;
      private readonly GUID _jobId;
      /// <summary>
      /// The manifest and the current source feed both the progress callback and SetNextUrl; the
      /// source changes whenever failover picks a new URL.
      /// </summary>
      private ContentManifest _contentManifest;
      private ContentManifestContentSource _contentManifestContentSource;
      private IDownloadProgress _downloadProgressCallback;
      /// <summary>
      /// Bit flags built up by UpdateJobDownloadSourceTypes; they are only OR-ed in, so they record
      /// every source type the job has used.
      /// </summary>
      private DownloadSourceTypes _downloadSourceTypes;
      private IDeploymentLogger _logger;
      private readonly ICacheUtility deploymentCacheUtility;

      /// <summary>
      /// Throws on a null job but accepts null traits, falling back to BITSTraits.Traits. Any COM
      /// failure while applying policy is logged and rethrown, so no partly configured instance is
      /// returned.
      /// </summary>
      public BITSJob(IBITSTraits traits, IBackgroundCopyJob job, ICacheUtility deploymentCacheUtility) {
         this.deploymentCacheUtility = deploymentCacheUtility;
         if (job == null) {
            Logger.TraceSource.Error("ArgumentNull job");
            throw new ArgumentNullException(nameof(job));
         }

         Traits = traits ?? BITSTraits.Traits;

         try {
            this._job = job;
            // Reading the id here lets JobId format it later without another COM call.
            this._job.GetId(out this._jobId);

            // Define Policy for Job
            this._job.SetNoProgressTimeout(Traits.NoProgressTimeout);
            this._job.SetMinimumRetryDelay(Traits.MinimumRetryDelay);
            BG_JOB_PROXY_USAGE proxyMode = Traits.GetProxySettings(out string proxyList, out string bypassList);
            this._job.SetProxySettings(proxyMode, proxyList, bypassList);
            this._job.SetPriority(Traits.Priority);

            // HTTP-GET-only mode needs the BITS 5.0 job interface; when the job does not expose
            // it, this is only logged and the job keeps the policy set above.
            if (Traits.IsHttpGetOnly) {

               BITSReference5_0.IBackgroundCopyJob5 job5 = this._job as BITSReference5_0.IBackgroundCopyJob5;
               if (job5 != null) {
                  var propertyValue = new BITSReference5_0.BITS_JOB_PROPERTY_VALUE {
                     Enable = 1
                  };

                  // Adjust BITS job priority to prevent download from being throttled.
                  if (Traits.Priority != BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND) {
                     job5.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND);
                  }

                  // The dynamic-content property makes BITS fetch the files with plain GET
                  // requests; Enable = 1 turns it on.
                  job5.SetProperty(BITSReference5_0.BITS_JOB_PROPERTY_ID.BITS_JOB_PROPERTY_DYNAMIC_CONTENT, propertyValue);
               } else {
                  Logger.TraceSource.Error("No such interface: IBackgroundCopyJob5");
               }
            }
         }
         catch (Exception e) {
            Logger.TraceSource.Error(e);
            throw;
         }
      }

      /// <summary>
      /// Recomputed from _jobId on each access.
      /// </summary>
      public string JobId => this._jobId.ToGuid().AsString();
      private IBITSTraits Traits { get; }
      public void SetProgressCallback(IDownloadProgress progressCallback) {
         _downloadProgressCallback = progressCallback;
      }
      public void SetLogger(IDeploymentLogger logger) {
         _logger = logger;
      }

      /// <summary>
      /// Sends a zero progress report at once so the callback learns the manifest id before any
      /// bytes move; the callback must already be set for this report to reach anyone.
      /// </summary>
      public void SetContentManifest(ContentManifest contentManifest) {
         _contentManifest = contentManifest;
         OnDownloadProgress(0, 0);
      }

      public void SetContentManifestContentSource(ContentManifestContentSource contentManifestContentSource) {
         _contentManifestContentSource = contentManifestContentSource;
      }


      /// <summary>
      /// Returns 0 when the job completed or BITS cancelled it, 1 when the loop sees the token
      /// cancelled or a network disconnect suspended the job, the job's error code when an error is
      /// not handled, BITS_ERROR for local failures, and an exception's HResult otherwise.
      /// </summary>
      public async Task<uint> WaitForCompletionAsync(CancellationToken cancellationToken) {
         // Run off the main task
         return await Task.Run<uint>(async () => {
            Logger.TraceSource.Information($"IsCancellationTokenNone: {cancellationToken == CancellationToken.None}");

            if (this._job == null) {
               Logger.TraceSource.Error("_job == NULL");
               return BITS_ERROR;
            }

            var timer = System.Diagnostics.Stopwatch.StartNew();

            // This flag will prevent continually dumping "Queued" messages while
            // a download is in the BG_JOB_STATE_QUEUED state.
            bool wroteQueuedMsg = false;
            // wroteConnecting works like wroteQueuedMsg for the CONNECTING state; both are reset
            // after a handled error so the next queue or connect phase is logged again.
            bool wroteConnecting = false;
            // Set when HandleFileError suspended the job on network loss, which makes the method
            // return 1 instead of 0.
            bool transientErrorExit = false;
            try {
               // To actually initiate the transfer process, a BITS application must Resume the job.
               if (!Resume()) {
                  // A failed first resume is only a warning: the loop still reads the state and
                  // resumes again if it sees SUSPENDED.
                  Logger.TraceSource.Warning("Resume Failed.");
               }

               // Each pass reads the state once and reacts to it; cancellation is checked here and
               // through the delay at the end of the pass.
               while (!cancellationToken.IsCancellationRequested) {
                  this._job.GetState(out BG_JOB_STATE state);
                  if (state == BG_JOB_STATE.BG_JOB_STATE_SUSPENDED) {
                     if (!Resume()) {
                        Logger.TraceSource.Error("Resume Failed.");
                        return BITS_ERROR;
                     }
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_TRANSIENT_ERROR) {
                     Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] BITS download has encountered a transient error: ");

                     // GetError also logs the error; if the error cannot be read, the wait ends
                     // with BITS_ERROR.
                     if (!GetError(out BG_ERROR_CONTEXT context, out int jobError, out string errMsg, out IBackgroundCopyError err)) {
                        Logger.TraceSource.Error($"{JobId} - GetError failed.");
                        return BITS_ERROR;
                     }

                     // Verdicts for a transient error: 1 means the job was suspended on network
                     // loss and the wait ends, E_PENDING keeps polling, E_ABORT returns the job's
                     // error code, and SUCCESS means the job was resumed.
                     uint handleFileErrorResult = HandleFileError(false, err);
                     if (handleFileErrorResult == 1) {
                        transientErrorExit = true;
                        Logger.TraceSource.Information("Transient error will be resolved later.  Exiting function.");
                        break;
                     } else if (handleFileErrorResult == E_PENDING) {
                        Logger.TraceSource.Information("Transient error occurred, handler returned E_PENDING.");
                     } else if (handleFileErrorResult == E_ABORT) {
                        Logger.TraceSource.Information("Transient error has not been resolved.  Aborting.");
                        return (uint)jobError;
                     } else if (handleFileErrorResult == ErrorCode.SUCCESS) {
                        Logger.TraceSource.Information("HandleFileError has handled the transient error.  Resuming operation.");
                        wroteQueuedMsg = false;
                        wroteConnecting = false;
                        // The result of this resume is ignored; a failure shows up as a state on a
                        // later pass.
                        Resume();
                     }
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_ERROR) {
                     Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] BITS download has encountered an error: ");

                     if (!GetError(out BG_ERROR_CONTEXT context, out int jobError, out string errMsg, out IBackgroundCopyError err)) {
                        Logger.TraceSource.Error($"{JobId} - GetError failed.");
                        return BITS_ERROR;
                     }

                     // For a hard error, only a successful switch to the next manifest URL keeps
                     // the job alive; any other verdict returns the job's error code.
                     if (HandleFileError(true, err) == ErrorCode.SUCCESS) {
                        Logger.TraceSource.Information("HandleFileError has handled the error.  Resuming operation.");
                        wroteQueuedMsg = false;
                        wroteConnecting = false;
                        Resume();
                     }
                     else
                        return (uint)jobError;
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED) {
                     // The job must be completed before the downloaded files appear under their
                     // local names. A failure here is logged and reported as an error.
                     if (!Complete()) {
                        Logger.TraceSource.Warning($"{JobId} - Complete failed.");
                        return BITS_ERROR;
                     }

                     Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] Download job completed.");
                     break;
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_QUEUED) {
                     if (!wroteQueuedMsg)
                        Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] Download job queued.");
                     wroteQueuedMsg = true;
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_CONNECTING) {
                     if (!wroteConnecting)
                        Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] Download job connecting.");
                     wroteConnecting = true;
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRING) {
                     // Before BITS knows the size, BytesTotal is BG_SIZE_UNKNOWN, the all-ones
                     // value, which the cast in OnDownloadProgress turns into -1.
                     this._job.GetProgress(out _BG_JOB_PROGRESS progress);
                     Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] Download progress {progress.BytesTransferred} of {progress.BytesTotal} bytes");
                     OnDownloadProgress(progress.BytesTransferred, progress.BytesTotal);
                  } else if (state == BG_JOB_STATE.BG_JOB_STATE_CANCELLED) {
                     Logger.TraceSource.Information($"[{timer.Elapsed.TotalMilliseconds}] Download job cancelled.");
                     // The state is read again, and Cancel runs only if it is no longer CANCELLED;
                     // a job BITS already cancelled is reported as success.
                     this._job.GetState(out BG_JOB_STATE _state);
                     if (_state != BG_JOB_STATE.BG_JOB_STATE_CANCELLED) {
                        this.Cancel();
                     }

                     // Operation successful
                     return 0;
                  }

                  // Cancelling the token during this delay throws into the catch below, so that
                  // path returns the exception's HResult rather than 1.
                  await Task.Delay(Traits.PollInterval, cancellationToken).SuppressContextFlow();
               }

               // Reached after a break (completed or network disconnect) or when the loop
               // condition sees the token cancelled.
               if (cancellationToken.IsCancellationRequested || transientErrorExit) {
                  return 1;
               }
               return 0;
            }
            catch (Exception e) {
               Logger.TraceSource.Error(e);
               // HResult is reinterpreted as uint, so failure codes with the top bit set come back
               // as their unsigned form.
               return (uint)e.HResult;
            }
         }).ConfigureAwait(false);
      }


      /// <summary>
      /// Reports progress keyed by the manifest identity GUID and the current source. An unparsable
      /// id still sends the report with an empty GUID, and a missing or unknown source type becomes
      /// the SourceType default. Any exception, including one from an unset manifest, is logged and
      /// swallowed so reporting cannot stop the polling loop.
      /// </summary>
      private void OnDownloadProgress(ulong bytesTransferred, ulong bytesTotal) {
         Guid id = default;
         try {
            if (!(_contentManifest.Identity?.Id).FromString(ref id)) {
               Logger.TraceSource.Error($"{JobId} - Unable to et CMID!");
            }

            _downloadProgressCallback?.OnDownloadProgress(
                             id,
                             (long)bytesTransferred,
                             (long)bytesTotal,
                             Enum.TryParse(
                                 _contentManifestContentSource?.Type,
                                 true,
                                 out SourceType contentSourceType)
                                 ? contentSourceType
                                 : default,
                             _contentManifestContentSource?.Value);
         }
         catch (Exception e) {
            Logger.TraceSource.Error(e);
         }
      }

      /// <summary>
      /// All four outputs get neutral values first, so callers can read them even on failure.
      /// Returns true whenever the call succeeded, even when BITS had no error object; in that case
      /// context stays NONE and jobError stays 0.
      /// </summary>
      private bool GetError(
         out BG_ERROR_CONTEXT context,
         out int jobError,
         out string errMsg,
         out IBackgroundCopyError error) {
         context = BG_ERROR_CONTEXT.BG_ERROR_CONTEXT_NONE;
         jobError = 0;
         errMsg = null;
         error = null;

         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            this._job.GetError(out error);
            if (error != null) {
               uint lang = 0;
               error.GetErrorDescription(lang, out errMsg);
               error.GetError(out context, out jobError);

               Logger.TraceSource.Error($"{JobId} - 0x{jobError:X} - {errMsg}");
            }

            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error(e);
            return false;
         }
      }


      /// <summary>
      /// Cancel, Resume, Complete and Suspend share one pattern: log the id, refuse a null job, and
      /// turn any COM exception into false so the polling loop decides what follows.
      /// </summary>
      public bool Cancel() {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            this._job.Cancel();
            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error($"{JobId} - {e}");
            return false;
         }
      }

      public bool Resume() {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            this._job.Resume();
            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error($"{JobId} - {e}");
            return false;
         }
      }

      /// <summary>
      /// The loop calls this only after TRANSFERRED; once Complete succeeds, BITS no longer holds
      /// the job for further state polling or resumes.
      /// </summary>
      public bool Complete() {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            this._job.Complete();
            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error($"{JobId} - {e}");
            return false;
         }
      }

      /// <summary>
      /// Used on network disconnect; the job stays suspended until something resumes it.
      /// </summary>
      public bool Suspend() {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            this._job.Suspend();
            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error($"{JobId} - {e}");
            return false;
         }
      }

      /// <summary>
      /// Decides how to treat the job's current error and returns SUCCESS, 1, E_PENDING or E_ABORT
      /// for WaitForCompletionAsync. Context and code are read again through GetError; the passed
      /// error object is used only to find the failing file.
      /// </summary>
      private uint HandleFileError(bool hardError, IBackgroundCopyError error) {
         uint result = ErrorCode.SUCCESS;

         BG_ERROR_CONTEXT context;
         int jobError;
         string errMsg;
         IBackgroundCopyError err;
         if (!this.GetError(out context, out jobError, out errMsg, out err)) {
            // A failed error read counts as pending, so a transient-error caller keeps polling.
            return E_PENDING;
         }

         // Failover needs both the logger and the manifest, so without either the error is not
         // handled at all.
         if (_logger == null) {
            Logger.TraceSource.Error($"NULL IPluginLogger object. A valid IPluginLogger object must be specified.");
            return E_ABORT;
         }

         if (_contentManifest == null) {
            Logger.TraceSource.Error($"NULL IContentManifest object. A valid IContentManifest object must be specified.");
            return E_ABORT;
         }

         if (hardError) {
            _logger.Log(0, $"BITS download has encountered an error: ");
            _logger.Log(0, errMsg);
            bool success = false;
            // Only errors tied to the remote file can fail over. The file must expose the BITS 4.0
            // IBackgroundCopyFile2 interface to change its URL, and success needs both a next URL
            // and a working resume; any other hard error ends in E_ABORT.
            if (context == BG_ERROR_CONTEXT.BG_ERROR_CONTEXT_REMOTE_FILE) {
               error.GetFile(out IBackgroundCopyFile remoteFileObj);

               if (remoteFileObj != null) {
                  var bc4043_jobFile = remoteFileObj as BITSReference4_0.IBackgroundCopyFile2;
                  if (bc4043_jobFile != null) {
                     if (this.SetNextUrl(this, _contentManifest, bc4043_jobFile, _logger)) {
                        success = Resume();
                     }
                  }
               }
            }

            if (!success) {
               result = E_ABORT;
            }
         } else {
            _logger.Log(0, $"BITS download has encountered a transient error: ");
            _logger.Log(0, errMsg);

            // Suspend when no connection, resume job on transient error
            if (jobError == BG_E_NETWORK_DISCONNECTED) {
               _logger.Log(0, $"Network disconnect detected. Suspending.");
               // Returning 1 makes WaitForCompletionAsync end with 1 and leave the job suspended.
               result = 1;
               Suspend();
               return result;
            }

            // Any other transient error is retried by resuming the job; only a failed resume
            // aborts.
            _logger.Log(0, $"error code: 0x{jobError:X}, context: {context}. Resuming job to retry after unknown transient error.");
            if (!this.Resume()) {
               Logger.TraceSource.Error(this.JobId + " - Resume job from transient error failed.");
               result = E_ABORT;
            }
         }

         return result;
      }

      /// <summary>
      /// Moves a failed file to the next usable download source. The file's local path is mapped
      /// back to a manifest content entry by removing the cache directory. Its sources are then
      /// walked in order, and the first non-P2P source after the one equal to the current URL is
      /// picked. Example: sources CDN1, P2P, CDN2 with CDN1 current skip P2P and choose CDN2; with
      /// CDN2 current nothing follows, so false is returned.
      /// </summary>
      private bool SetNextUrl(
         BITSJob job,
         ContentManifest contentManifest,
         BITSReference4_0.IBackgroundCopyFile2 file,
         IDeploymentLogger logger) {

         if (job == null || contentManifest == null || file == null || logger == null) {
            Logger.TraceSource.Error(
                $"ArgumentNull. {nameof(job)}:{job}, " +
                $"{nameof(contentManifest)}:{contentManifest}, " +
                $"{nameof(file)}:{file}, {nameof(logger)}:{logger}");
            return false;
         }

         Guid contentkey = default;
         if (!(contentManifest.Identity?.Id).FromString(ref contentkey)) {
            Logger.TraceSource.Error($"Guid Parse Failed {contentManifest.Identity?.Id}");
            return false;
         }

         // GetCache supplies the directory that is stripped from the local path below.
         if (!deploymentCacheUtility.GetCache(contentkey, out var cacheDir)) {
            Logger.TraceSource.Error($"GetCache ({contentkey}) failed.");
            return false;
         }

         try {
            // Local cache dir and file path.
            file.GetLocalName(out string localPath);
            if (string.IsNullOrEmpty(localPath)) {
               Logger.TraceSource.Error("GetLocalName failed.");
               return false;
            }

            file.GetRemoteName(out string currentRemote);
            if (string.IsNullOrEmpty(currentRemote)) {
               Logger.TraceSource.Error("GetRemoteName failed.");
               return false;
            }

            // Remove cache dir to get file path relative to cache dir
            if (localPath.Length <= cacheDir.Length) {
               Logger.TraceSource.Error($"Invalid local file path. {localPath}. cacheDir: {cacheDir}");
               return false;
            }

            // Only cacheDir's length is removed; its prefix is not compared. Example: cacheDir
            // C:\cache\id and local path C:\cache\id\pkg\a.bin leave \pkg\a.bin, trimmed to
            // pkg\a.bin, which must equal a content's LocalName exactly (ordinal, case-sensitive).
            string localName = localPath.Substring(cacheDir.Length).Trim(Path.DirectorySeparatorChar);

            // Content manifest content that corresponds to the file
            if ((contentManifest.Contents?.Where(c => string.Equals(c.LocalName, localName)).FirstOrDefault()) is not {} content) {
               Logger.TraceSource.Error($"No content with local name {localName}");
               return false;
            }

            // Update the download source on BITS job
            bool currentRemoteMatched = false;
            // currentRemoteMatched turns on at the source equal to the current URL, so only later
            // entries qualify; if the current URL is not listed at all, nothing is chosen.
            foreach (ContentManifestContentSource source in content.Source) {
               if (string.Equals(currentRemote, source.Value)) {
                  currentRemoteMatched = true;
               } else if (currentRemoteMatched && source.Type != "P2P") {
                  logger.Log(0, $"Trying next remote, Source Type: {source.Type}, URL: {source.Value}");

                  try {
                     // Update the download progress callback
                     SetContentManifestContentSource(source);

                     // A zero report tells the callback which source is now in use before bytes
                     // flow from it.
                     OnDownloadProgress(0, 0);
                     file.SetRemoteName(source.Value);
                     // Adds the new source type to the job's accumulated flags; the result is not
                     // checked.
                     job.UpdateJobDownloadSourceTypes(source.Type);
                     return true;
                  }
                  catch (ArgumentException e) {
                     // An ArgumentException at this step moves on to the next source instead of
                     // ending the search.
                     Logger.TraceSource.Error($"{source.Type}: {source.Value} {e}");
                  }
               }
            }
         }
         catch (Exception e) {
            Logger.TraceSource.Error(e);
         }

         return false;
      }

      /// <summary>
      /// Parses the type by enum name, ignoring case, and ORs it into the flag set; empty or
      /// unknown names leave the flags unchanged and return false.
      /// </summary>
      public bool UpdateJobDownloadSourceTypes(string sourceType) {
         if (string.IsNullOrEmpty(sourceType)) {
            Logger.TraceSource.Error("Invalid Arg. sourceType: " + sourceType);
            return false;
         }

         if (!Enum.TryParse(sourceType, true, out DownloadSourceTypes newDownloadSourceType)) {
            Logger.TraceSource.Error("Error: unrecognized download source type: " + sourceType + ", for the BITS job " + JobId + ".");
            return false;
         }
         _downloadSourceTypes |= newDownloadSourceType;
         Logger.TraceSource.Information("Updated download source types with: " + sourceType + ", for the BITS job " + JobId + ".");
         return true;
      }

      /// <summary>
      /// BITS registers the file directly; a rejected add is logged and returned as false instead
      /// of thrown.
      /// </summary>
      public bool AddFile(string remoteUrl, string localName) {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            this._job.AddFile(remoteUrl, localName);
            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error($"{JobId} - {e}");
            return false;
         }
      }

      /// <summary>
      /// Sizes at or below the threshold leave priority as it is and still return true; this method
      /// never lowers priority.
      /// </summary>
      public bool UpdateJobPriority(long downloadSize) {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         // Update the job priority to high, if package size is greater than 200 MB.
         if (downloadSize > 209715200L) {
            try {
               this._job.GetPriority(out BG_JOB_PRIORITY currentPriority);

               // Check if the job's current priority is already HIGH.
               if (currentPriority == BG_JOB_PRIORITY.BG_JOB_PRIORITY_HIGH) {
                  Logger.TraceSource.Information($"BITS job priority is already set to high.");
                  return true;
               }
               this._job.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_HIGH);
               Logger.TraceSource.Information($"BITS job priority successfully set to high.");
               return true;
            }
            catch (Exception e) {
               Logger.TraceSource.Error(e);
               return false;
            }
         } else {
            return true;
         }
      }

      /// <summary>
      /// Totals peer-cache statistics over the job's files. filesWithInvalidStats is GetCount minus
      /// the number of items the enumerator produced. Files without IBackgroundCopyFile4, or whose
      /// stats calls throw, still count as seen, so they add nothing to it. Example: GetCount 3
      /// with 2 items produced gives 1.
      /// </summary>
      public bool GetBranchCacheStatisticsForJob(
         out long bytesFromCache,
         out long bytesFromServer,
         out bool downloadedFromPeer,
         out int filesWithInvalidStats) {

         bytesFromCache = 0;
         bytesFromServer = 0;
         downloadedFromPeer = false;
         filesWithInvalidStats = 0;

         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return false;
         }

         try {
            var totalFiles = this.GetCount();
            int filesCount = 0;
            foreach (var item in this) {
               ++filesCount;
               var bc4043_jobFile = item as BITSReference4_0.IBackgroundCopyFile4;
               if (bc4043_jobFile == null) {
                  Logger.TraceSource.Error(this.JobId + " - BITS file: failed to initialize IBackgroundCopyFile4");
                  continue;
               }

               try {
                  // Check if file was downloaded from peer caching.
                  bc4043_jobFile.IsDownloadedFromPeer(out int downloadedFromPeerOut);
                  Logger.TraceSource.Information($"{this.JobId} - BITS file: downloaded from peer = {(downloadedFromPeerOut > 0 ? "true" : "false")}");

                  // Get number of bytes served from peers and remote server.
                  bc4043_jobFile.GetPeerDownloadStats(out ulong bytesFromServerOut, out ulong bytesFromCacheOut);
                  Logger.TraceSource.Information($"{this.JobId} - BITS file: bytes downloaded from cache = {bytesFromCacheOut}");
                  Logger.TraceSource.Information($"{this.JobId} - BITS file: bytes downloaded from server = {bytesFromServerOut}");

                  // Accumulate the statistics for the files in the job.
                  bytesFromCache += (long)bytesFromCacheOut;
                  bytesFromServer += (long)bytesFromServerOut;

                  if (downloadedFromPeerOut > 0 && !downloadedFromPeer) {
                     downloadedFromPeer = true;
                  }
               }
               catch (Exception e) {
                  Logger.TraceSource.Error(e);
               }
            }

            // Skipped when GetCount returns 0, which is also its failure value.
            if (totalFiles > 0) {
               filesWithInvalidStats = totalFiles - filesCount;
            }
            return true;
         }
         catch (Exception e) {
            Logger.TraceSource.Error(e);
            return false;
         }
      }

      public DownloadSourceTypes GetJobDownloadSourceTypes() {
         return _downloadSourceTypes;
      }

      /// <summary>
      /// Returns 0 both for an empty job and for any failure, so callers cannot tell these apart.
      /// </summary>
      public int GetCount() {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            return 0;
         }

         try {
            this._job.EnumFiles(out IEnumBackgroundCopyFiles enumer);
            if (enumer == null) {
               Logger.TraceSource.Error(this.JobId + " - EnumFiles failed.");
               return 0;
            }

            enumer.GetCount(out uint count);
            Logger.TraceSource.Verbose($"{JobId} - count: {count}");
            return (int)count;
         }
         catch (Exception e) {
            Logger.TraceSource.Error(e);
            return 0;
         }
      }


      /// <summary>
      /// Fetches files one at a time. The count is read once up front, and a null item from Next is
      /// skipped rather than ending the loop. As an iterator, the null-job check and EnumFiles run
      /// on the first MoveNext, and COM exceptions from EnumFiles or Next reach the caller.
      /// </summary>
      public IEnumerator<IBackgroundCopyFile> GetEnumerator() {
         Logger.TraceSource.Information(this.JobId ?? "");
         if (this._job == null) {
            Logger.TraceSource.Error(this.JobId + " - _job == NULL");
            yield break;
         }

         this._job.EnumFiles(out IEnumBackgroundCopyFiles enumer);
         if (enumer == null) {
            Logger.TraceSource.Error(this.JobId + " - EnumFiles failed.");
            yield break;
         };

         enumer.GetCount(out uint count);
         Logger.TraceSource.Verbose($"{JobId} - count: {count}");

         // fetchCount is passed by ref to receive how many items Next returned; only the returned
         // item is checked.
         uint fetchCount = 1;
         for (int i = 0; i < count; i++) {
            enumer.Next(1, out var ptr, ref fetchCount);
            if (ptr != null) {
               yield return ptr;
            }
         }
      }

      /// <summary>
      /// Non-generic enumeration uses the same iterator.
      /// </summary>
      IEnumerator IEnumerable.GetEnumerator() {
         return GetEnumerator();
      }
   }
}
