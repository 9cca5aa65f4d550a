/*
 * Packs a retry interval into the top 16 bits and a retry count into bits 8–15 of one uint;
 * interval 5, count 3 gives 0x00050300.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    public static class RetryStatus
    {
        public static uint GetRetryInfo(ushort retryInterval, byte retryCount)
        {
            return (uint)(((retryInterval << 16) & 0xFFFF0000) | ((retryCount << 8) & 0x0000FF00));
        }

        public static ushort GetRetryInterval(uint status)
        {
            return (ushort)((status >> 16) & 0x0000FFFF);
        }

        public static byte GetRetryCount(uint status)
        {
            return (byte)((status >> 8) & 0x000000FF);
        }
    }
}
