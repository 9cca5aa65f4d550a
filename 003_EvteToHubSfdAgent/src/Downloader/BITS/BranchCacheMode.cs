/*
 * Three levels: off, on without peers, and on with peers. Disabled is zero and therefore the
 * default.
 */
namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    internal enum BranchCacheMode
    {
        Disabled = 0,
        EnabledNoPeers = 1,
        EnabledWithPeers = 2,
    }
}
