/*
 * Declares helpers that link a BITS job to a cmId and its state record. They fetch the job, sync
 * its files with ContentManifestContent entries and save BranchCache statistics. Each takes a
 * logger and reports success as a bool.
 */
using System;
using System.Collections.Generic;
using BITSReference1_5;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Downloader.BITS;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment.Downloader.BITS
{
    public interface IBITSJobUtils
    {
        bool GetBitsJob(Guid cmId, IStateRecord cmRecord, IDeploymentLogger logger, out IBITSJob bitsJob);

        bool SyncJobWithContent(Guid cmId, IEnumerable<ContentManifestContent> contents, IBITSJob bitsJob, IDeploymentLogger logger);

        bool SaveBranchCacheStatisticsForJob(IBITSJob job, Guid contentManifestId, IStateRecord contentManifestRecord, IDeploymentLogger logger);
    }
}
