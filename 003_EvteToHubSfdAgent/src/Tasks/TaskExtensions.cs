using Microsoft.Win32.TaskScheduler;
using System;
using System.Linq;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using Task = Microsoft.Win32.TaskScheduler.Task;

namespace EvteTo.Hub.SfdAgent.Tasks
{
    public static class TaskExtensions
    {
        /// <summary>
        /// HRESULT SCHED_E_TASK_NOT_RUNNING, reported as LastTaskResult when no instance is
        /// running.
        /// </summary>
        private const int TaskNotRunning = unchecked((int)0x8004130B);

        /// <summary>
        /// Schedules a Task to run at least ms (milliseconds) beyond the local time. Existing
        /// time triggers (triggers with TimeTrigger type) that have either past LastRunTime or
        /// default StartBoundary are removed, and new trigger is created. The function blocks
        /// until the new trigger schedule is register internally.
        /// </summary>
        /// <param name="task"> The task for the schedule. </param>
        /// <param name="ms"> Milliseconds. </param>
        public static bool Schedule(this Task task, int ms)
        {
            if (task == null)
            {
                return false;
            }

            try
            {
                // ToList copies the matches first, since removing from the collection while
                // enumerating it would throw. Only time triggers already fired or with no start
                // are dropped; future ones stay.
                foreach (var trigger in task.Definition.Triggers.Where(
                             trigger => trigger.TriggerType == TaskTriggerType.Time && (task.LastRunTime >= trigger.StartBoundary || trigger.StartBoundary.IsDefault())).ToList())
                {
                    task.Definition.Triggers.Remove(trigger);
                }

                {
                    // UTC start with ms added; for example ms 5000 fires about five seconds after
                    // now.
                    var trigger = new TimeTrigger { StartBoundary = DateTime.UtcNow.AddMilliseconds(ms) };
                    task.Definition.Triggers.Add(trigger);
                }

                // Nothing changes in the scheduler until the definition is registered again.
                task.RegisterChanges();
                return true;
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error($"Exception Scheduling task '{task?.Name}': {e}");
                return false;
            }
        }

        public static void ClearTriggers(this Task task, TaskTriggerType type)
        {
            try
            {
                foreach (var t in task.Definition.Triggers.Where(t => t.TriggerType == type).ToList())
                {
                    task.Definition.Triggers.Remove(t);
                }

                task.RegisterChanges();
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error($"Exception clearing triggers for task '{task?.Name}': {e}");
            }
        }

        /// <summary>
        /// Run running task and wait for completion.
        /// </summary>
        /// <param name="task"> An instance of running Task. </param>
        public static async Task<bool> RunAsync(this Task task, bool wait = true)
        {
            // Disabled or null tasks are not run and give false.
            if (task?.Enabled != true)
            {
                return false;
            }

            try
            {
                using var runningTask = task.Run(Array.Empty<string>());
                // Without waiting, success only means the instance did not report not-running at
                // start.
                if (wait == false) return runningTask.LastTaskResult != TaskNotRunning;

                // Polls every 500 ms while the task is queued or running; a missing instance also
                // ends the loop.
                while (runningTask.LastTaskResult != TaskNotRunning && (task.State == TaskState.Running || task.State == TaskState.Queued))
                {
                    await System.Threading.Tasks.Task.Delay(500).SuppressContextFlow();
                }

                // Only a task exit code of 0 counts as success.
                return runningTask.LastTaskResult == 0;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception running task '{task?.Name}': {ex}");
                return false;
            }
        }
    }
}
