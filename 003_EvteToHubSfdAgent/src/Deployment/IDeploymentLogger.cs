using System.Runtime.CompilerServices;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IDeploymentLogger
    {
        /// <summary>
        /// The caller attributes are filled in by the compiler, so callers pass only level and
        /// message.
        /// </summary>
        void Log(int StatusCode,
                 string Message,
                 [CallerFilePath] string source = "",
                 [CallerMemberName] string method = "",
                 [CallerLineNumber] int lineNumber = 0);
    }
}
