/*
 * Runs one pass of the deployment manager on the thread pool and waits until the run finishes, the
 * sink reports a stop, or the caller's token is cancelled, whichever comes first. The manager is
 * then stopped in every case. If the sink has left a WaitTime other than -1, the deployment queue
 * task is rescheduled to run again after that delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Tasks;

namespace EvteTo.Hub.SfdAgent.Deployment
{
   public class OperationQueueProcessor
   {
      private readonly IDeploymentManager deployMgr;
      private readonly TaskSchedulerService taskSchedulerService;
      private readonly ISfdFlags sfdFlags;

      public OperationQueueProcessor(IDeploymentManager deployMgr, TaskSchedulerService taskSchedulerService, ISfdFlags sfdFlags)
      {
         this.deployMgr = deployMgr;
         this.taskSchedulerService = taskSchedulerService;
         this.sfdFlags = sfdFlags;
      }

      /// <summary>
      /// Returns false only when rescheduling throws; the value the run itself produces does not
      /// change what this method returns.
      /// </summary>
      public async Task<bool> RunAsync(DeploymentEventSink deployEventSink, CancellationToken cancellationToken, bool idleWorker = false)
      {
         Logger.TraceSource.Information();

         // The sink is attached before the run starts, because its stopped handle and WaitTime are
         // read later in this method.
         deployMgr.Advise(deployEventSink);

         // Start the task. Task returns true if everything was successful. Captures unhandled exception and returns false.
         var completedEvent = new AutoResetEvent(false);
         var cancelEvent = new AutoResetEvent(false);

         // The callback only signals cancelEvent; the catch keeps an exception thrown by Set from
         // escaping into the code that cancels the token.
         cancellationToken.Register(() =>
         {
            try
            {
               cancelEvent.Set();
            }
            catch (Exception ex)
            {
               Logger.TraceSource.Warning($"Exception due to task disposal: {ex}");
            }
         });

         // Not awaited: the caller's wait is on the three handles below, so a fault here is only
         // logged; completedEvent is set either way.
         Task.Run<bool>(async () =>
         {
            try
            {
               var rv = await deployMgr.RunAsync(cancellationToken).ConfigureAwait(false);
               return rv;
            }
            catch (Exception ex)
            {
               Logger.TraceSource.Error($"Exception. {ex}");
            }
            finally
            {
               completedEvent.Set();
            }

            return false;
         });

         // DeploymentManager started notification, or completion, or Cancel.
         var waitHandles = new WaitHandle[] { cancelEvent, deployEventSink.GetStoppedWaitHandle(), completedEvent };

         Logger.TraceSource.Information($"Wait for event...");

         var setEventIndex = await waitHandles.WaitAnyAsync().ConfigureAwait(false);

         Logger.TraceSource.Information($"Wait satisfied by: {setEventIndex}");

         // If the operation is canceled, waitHandles[0] would be triggered.
         if (!await deployMgr.StopAsync().SuppressContextFlow())
         {
            Logger.TraceSource.Error("DeploymentManager->Stop failed");
         }

         // Index 1 or 2 gets this message; a cancellation (index 0) skips it but still goes
         // through the same stop and scheduling steps.
         if (setEventIndex > 0)
         {
            Logger.TraceSource.Information("DeploymentQueueTask is completed.");
         }

         // If the event handler had set a value for wait time
         if (deployEventSink.WaitTime != -1)
         {
            Logger.TraceSource.Information($"Scheduling next execution in {(deployEventSink.WaitTime / 1000)}sec");
            try
            {
               // The task object is disposed as soon as the next run has been scheduled.
               using (var deploymentQueueTask = taskSchedulerService.GetTask(SfdConstants.Tasks.DeploymentQueuePath))
               {
                  deploymentQueueTask.Schedule(deployEventSink.WaitTime);
               }
            }
            catch (Exception ex)
            {
               Logger.TraceSource.Error($"Unable to schedule deployment queue task, err {ex}");
               // A failure to schedule is the only path that returns false.
               return false;
            }
         }
         else
         {
            Logger.TraceSource.Information("next invocation will be event driven.");
         }

         Logger.TraceSource.Information("Operation Complete");

         return true;
      }
   }
}
