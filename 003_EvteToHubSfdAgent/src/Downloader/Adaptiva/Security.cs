/*
 * Authentication modes numbered 0 to 3, with None as the default value.
 */
namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    internal enum Security
    {
        None = 0,
        Password = 1,
        Windows = 2,
        ThreadToken = 3,
    }
}
