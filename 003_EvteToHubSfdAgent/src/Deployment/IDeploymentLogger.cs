using System.Runtime.CompilerServices;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IDeploymentLogger
    {
        /// <summary>
        /// The caller attributes are filled in by the compiler, so callers pass only the status
        /// code, which the log reads as its level, and the message.
        /// </summary>
        void Log(int StatusCode,
                 string Message,
                 [CallerFilePath] string source = "",
                 [CallerMemberName] string method = "",
                 [CallerLineNumber] int lineNumber = 0);
    }
}
