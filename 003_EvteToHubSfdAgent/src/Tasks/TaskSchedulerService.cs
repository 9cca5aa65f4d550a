/*
 * Uses the Microsoft.Win32.TaskScheduler library to look up scheduled tasks and to install the
 * agent's tasks from XML definitions embedded in the assembly. EnsureTasks first clears the legacy
 * task folder and makes sure the current tasks folder exists. It then registers each missing task
 * and enables it, still trying the remaining tasks after one fails. An existing task is kept and
 * only re-enabled, so an updated embedded definition does not replace an installed task.
 * DeleteTasksFolders clears the tasks under the base, current and legacy folders.
 */
using System;
using Microsoft.Win32.TaskScheduler;
using EvteTo.Hub.SfdAgent.Resources;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Common.Utils;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Tasks
{
    public class TaskSchedulerService
    {
        /// <summary>
        /// Gets a task.
        /// </summary>
        /// <param name="taskPath">The task patch.</param>
        /// <returns>The task instance.</returns>
        public Task GetTask(string taskPath)
        {
            // Uses the library's shared TaskService instance; any exception from the lookup
            // reaches the caller.
            return TaskService.Instance.GetTask(taskPath);
        }

        /// <summary>
        /// Gets a task.
        /// </summary>
        /// <param name="taskPath">The path of the task.</param>
        /// <param name="task">The task instance.</param>
        /// <returns>Task instance exists.</returns>
        public bool GetTask(string taskPath, out Task task)
        {
            try
            {
                task = TaskService.Instance.GetTask(taskPath);
                // Also returns false when the path resolves to no task, and in that case task is
                // null.
                return task != null;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception getting task '{taskPath}': {ex}");
            }

            task = null;
            return false;
        }

        /// <summary>
        /// Gets a task.
        /// </summary>
        /// <param name="taskPath">The path of the task.</param>
        /// <param name="task">The task instance.</param>
        /// <returns>true if got instance.</returns>
        public bool TryGetTask(string taskPath, out Task task)
        {
            try
            {
                // Returns true whenever the lookup does not throw, even if the task is null. The
                // other overload additionally requires that a task is found.
                task = GetTask(taskPath);
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception getting task '{taskPath}': {ex}");
            }

            task = null;
            return false;
        }

        /// <summary>
        /// Creates the required service tasks from the embedded xml definitions and ensures they are enabled.
        /// </summary>
        /// <returns>True on success</returns>
        public bool EnsureTasks()
        {
            Logger.TraceSource.Information("EnsureTasks executing");

            try
            {
                // Legacy removal runs first and handles its own errors, so a failure there does
                // not stop the current tasks from being ensured.
                EnsureLegacyTasksRemoved();

                using (TaskService taskService = new TaskService())
                {
                    TaskFolder taskFolder = taskService.GetFolder(SfdConstants.Tasks.TasksFolder);
                    if (taskFolder == null)
                    {
                        taskFolder = taskService.RootFolder.CreateFolder(SfdConstants.Tasks.TasksFolder, null, true);
                    }

                    // Each of the three tasks is attempted even if an earlier one fails; success
                    // ends up false if any one of them fails.
                    bool success = true;

                    // The folder object is held only so that it is disposed; the tasks themselves
                    // are found and registered by full path from the root folder.
                    using (taskFolder)
                    {
                        // uninstall
                        if (!EnsureTask(taskService, SfdConstants.Tasks.InstallValidationPath, Files.UninstallTask))
                        {
                            Logger.TraceSource.Error("Unable to create task " + SfdConstants.Tasks.InstallValidationPath);
                            success = false;
                        }

                        // check for required apps
                        if (!EnsureTask(taskService, SfdConstants.Tasks.RequiredAppsCheckPath, Files.RequiredAppsCheckTask))
                        {
                            Logger.TraceSource.Error("Unable to create task " + SfdConstants.Tasks.RequiredAppsCheckPath);
                            success = false;
                        }

                        // continue deployments
                        if (!EnsureTask(taskService, SfdConstants.Tasks.DeploymentQueuePath, Files.ProcessQueueTask))
                        {
                            Logger.TraceSource.Error("Unable to create task " + SfdConstants.Tasks.DeploymentQueuePath);
                            success = false;
                        }
                    }

                    Logger.TraceSource.Information($"Created tasks {success}");
                    return success;
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception ensuring tasks: {ex}");
                return false;
            }
        }

        /// <summary>
        /// Deletes all tasks folders.
        /// </summary>
        public void DeleteTasksFolders()
        {
            Logger.TraceSource.Error("Deleting all tasks folders.");

            // delete all possible tasks
            TaskUtils.DeleteTasks(SfdConstants.Tasks.TasksFolderBase);
            TaskUtils.DeleteTasks(SfdConstants.Tasks.TasksFolder);
            TaskUtils.DeleteTasks(SfdConstants.Tasks.TasksFolderLegacy);
        }

        #region Private functions

        /// <summary>
        /// Returns false when the embedded resource cannot be read or any step throws. Otherwise
        /// the result comes from making sure the task is enabled.
        /// </summary>
        private bool EnsureTask(TaskService taskService, string taskpath, string taskFilePath)
        {
            try
            {
                // task definition
                if (!Files.ReadFileResource(taskFilePath, out var xml))
                {
                    Logger.TraceSource.Error("Unable to read resource " + taskFilePath);
                    return false;
                }

                // check/update existing
                var task = taskService.GetTask(taskpath);
                if (task == null)
                {
                    // create new task
                    task = taskService.RootFolder.RegisterTask(taskpath, xml, TaskCreation.CreateOrUpdate, null, null, TaskLogonType.ServiceAccount, null);
                }

                // ensure is enabled
                using (task)
                {
                    return SetTaskEnabled(task);
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception ensuring task '{taskpath}': {ex}");
                return false;
            }
        }

        private void EnsureLegacyTasksRemoved()
        {
            Logger.TraceSource.Information("EnsureLegacyTasksRemoved executing");

            try
            {
                // Errors are logged and not rethrown, so EnsureTasks carries on.
                TaskUtils.DeleteTasks(SfdConstants.Tasks.TasksFolderLegacy);
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error($"Exception ensuring legacy tasks removed: {ex}");
            }
        }

        private bool SetTaskEnabled(Task task)
        {
            try
            {
                if (task == null)
                {
                    Logger.TraceSource.Error("Unable to register null task");
                    return false;
                }

                // A task that is already enabled is left unchanged and counts as success.
                if (task.Definition.Settings.Enabled)
                {
                    Logger.TraceSource.Error("Already registered task " + task.Name);
                    return true;
                }

                // ensure task is enabled
                task.Definition.Settings.Enabled = true;
                // RegisterChanges writes the changed definition back to the scheduler; setting
                // Enabled alone changes only the in-memory definition.
                task.RegisterChanges();
                Logger.TraceSource.Error($"Successfully registered task " + task.Name);
                return true;
            }
            catch (Exception e)
            {
                // Any scheduler error while reading or saving the definition is returned as false
                // rather than thrown.
                Logger.TraceSource.Error($"Exception enabling task '{task?.Name}': {e}");
                return false;
            }
        }

        #endregion
    }
}
