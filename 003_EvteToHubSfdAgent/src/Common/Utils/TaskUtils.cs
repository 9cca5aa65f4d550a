using System;
using Microsoft.Win32.TaskScheduler;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Common.Utils
{
    public static class TaskUtils
    {
        /// <summary>
        /// Deletes every task of a Task Scheduler folder and the folder itself; true when the
        /// folder is gone or was never there.
        /// </summary>
        public static bool DeleteTasks(string folderPath)
        {
            try
            {
                using (var taskService = new TaskService())
                {
                    var folder = taskService.GetFolder(folderPath);
                    if (folder == null)
                    {
                        return true;
                    }

                    using (folder)
                    {
                        foreach (var task in folder.Tasks)
                        {
                            folder.DeleteTask(task.Name, false);
                        }
                    }

                    taskService.RootFolder.DeleteFolder(folderPath, false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception deleting tasks in '{folderPath}': {ex}");
                return false;
            }
        }
    }
}
