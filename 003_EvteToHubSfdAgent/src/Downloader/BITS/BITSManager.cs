using System;
using BITSReference1_5;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Deployment.Cache;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    /// <summary>
    /// Provides methods for creating and getting an interface to BITS jobs.  This
    /// class wraps the interaction with the new BITS API.
    /// </summary>
    public class BITSManager : IBITSManager
    {
        // The BITS Manager instance
        private readonly IBackgroundCopyManager _manager;
        private readonly ICacheUtility deploymentCacheUtility;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deploymentCacheUtility"></param>
        public BITSManager(ICacheUtility deploymentCacheUtility)
        {
            // Creating the BITS 1.5 manager is a COM activation and throws if it fails, so the
            // null checks in CreateJob and GetJob only matter if this field is replaced.
            _manager = new BackgroundCopyManager1_5();
            this.deploymentCacheUtility = deploymentCacheUtility;
        }

        /// <summary>
        /// Creates a BITS job.
        /// </summary>
        /// <param name="displayName">
        /// The BITS job's display name that is used for <b>DisplayName</b> property.
        /// </param>
        /// <returns>
        /// Returns whether the job has been successfully created.
        /// If successful, an <see cref="IBITSJob"/> instance representing the created job is provided.
        /// </returns>
        public bool CreateJob(string displayName, out IBITSJob bitsJob)
        {
            // Cleared first so that every failure path returns false with a null job.
            bitsJob = null;
            // Check if the background copy manager was initialized correctly
            if (this._manager == null)
            {
                TraceSourceExtensions.Error(Logger.TraceSource, "_manager == NULL");
                return false;
            }

            try
            {
                // The job GUID from BITS is discarded here; the caller must read it from the
                // returned job if it needs to be persisted for a later GetJob.
                _manager.CreateJob(
                    displayName,
                    BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD,
                    out var id,
                    out var job);

                if (job != null)
                {
                    // Every job gets the shared default traits, so per-job timeout, retry or
                    // priority settings cannot be passed through this method.
                    bitsJob = new BITSJob(BITSTraits.Traits, job, deploymentCacheUtility);
                    return true;
                }
            }
            catch (Exception ex)
            {
                TraceSourceExtensions.Error(Logger.TraceSource, ex);
            }

            // Reached both after an exception and when BITS returns no job, so the log message
            // covers either case.
            TraceSourceExtensions.Error(Logger.TraceSource, $"CreateJob ({displayName}) failed.");
            return false;
        }


        /// <summary>
        /// Gets an existing BITS job.
        /// </summary>
        /// <param name="bitsJobId">The BITS job's GUID internal identifier</param>
        /// <returns>
        /// Returns whether the job is found, based on the job's internal GUID identifier.
        /// The internal GUID identifier is typicaly stored to a state record using the 1.5 API.
        /// In the client-agent, this identifier is stored in the content-manifest state record under BITSJob.
        /// If found, an <see cref="IBITSJob"/> instance is provided for job.
        /// </returns>
        public bool GetJob(string bitsJobId, out IBITSJob bitsJob)
        {
            bitsJob = null;
            // Check if the background copy manager was initialized correctly
            if (this._manager == null)
            {
                TraceSourceExtensions.Error(Logger.TraceSource, "_manager == NULL");
                return false;
            }

            try
            {
                // A malformed id does not throw here; FromString yields an empty GUID, and BITS
                // then fails the lookup, which lands in the catch block.
                var id = GUIDConverter.FromString(bitsJobId);
                // BITS signals an unknown or finished job by failing this call, so a stale stored
                // id ends in the catch block and returns false.
                _manager.GetJob(ref id, out var job);

                if (job != null)
                {
                    bitsJob = new BITSJob(BITSTraits.Traits, job, deploymentCacheUtility);
                    return true;
                }
            }
            catch (Exception ex)
            {
                TraceSourceExtensions.Error(Logger.TraceSource, ex);
            }

            TraceSourceExtensions.Error(Logger.TraceSource, $"GetJob ({bitsJobId}) failed.");
            return false;
        }
    }
}
