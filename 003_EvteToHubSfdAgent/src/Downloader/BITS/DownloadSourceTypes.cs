/*
 * Combinable single-bit flags for download sources, with None as zero.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    [Flags]
    public enum DownloadSourceTypes
    {
        None = 0,
        P2P_BC = 1,
        CDN = 2,
        AW = 4,
        P2P = 8,
    }
}
