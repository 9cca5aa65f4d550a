/*
 * Lets a caller learn when an execution item has finished running.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IExecutionCallback
    {
        void OnExecutionComplete(IExecutionItem exec);
    }
}
