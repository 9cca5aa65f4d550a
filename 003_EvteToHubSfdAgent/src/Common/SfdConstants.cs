namespace EvteTo.Hub.SfdAgent.Common
{
    /// <summary>
    /// Names the agent's folders, policies, stores and scheduled tasks share.
    /// </summary>
    public static class SfdConstants
    {
        /// <summary>
        /// Folders under the agent's data folder (see IAppDataFolder.GetPath); the names of
        /// AppDeploymentCache and Support are also their folder names.
        /// </summary>
        public enum Folder
        {
            AppDeploymentCache,
            CacheDir,
            CacheLink,
            Support,
            Temp,
        }

        public static class PolicyNames
        {
            public const string CachePolicy = "CachePolicy";
            public const string KeepAppData = "KeepAppData";
            public const string KeepApps = "KeepApps";
        }

        public static class StoreNames
        {
            public const string Default = "Default";
        }

        public static class Tasks
        {
            public const string TasksFolderBase = @"\EvteTo";
            public const string TasksFolder = TasksFolderBase + @"\SfdAgent";
            public const string TasksFolderLegacy = TasksFolderBase + @"\SfD";
            public const string DeploymentQueuePath = TasksFolder + @"\ProcessQueue";
            public const string InstallValidationPath = TasksFolder + @"\Uninstall";
            public const string RequiredAppsCheckPath = TasksFolder + @"\RequiredAppsCheck";
        }
    }

    /// <summary>
    /// Flags kept in the state store with the time they were set.
    /// </summary>
    public enum FlagName
    {
        RequiredAppsLastRun,
    }
}
