/*
 * Creates a BITS job under a display name, or reopens one by an id string that matches
 * IBITSJob.JobId.
 */
using BITSReference1_5;
using EvteTo.Hub.SfdAgent.Configuration;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    public interface IBITSManager
    {
        bool CreateJob(string displayName, out IBITSJob bitsJob);

        bool GetJob(string bitsJobId, out IBITSJob bitsJob);
    }
}
