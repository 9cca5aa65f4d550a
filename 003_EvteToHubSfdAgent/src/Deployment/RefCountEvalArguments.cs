/*
 * Packs six install options into one uint bit field and reads them back, so callers can pass the
 * whole set as a single argument. GetArgument sets one bit for each true flag, and each reader
 * tests that same bit, so the index constants tie the writing and reading sides together.
 */
using Microsoft.Extensions.Logging;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Capture these
    /// AllowDependencyCounting [16], HasDependencies [24], IsInstallAction [8], 
    /// </summary>
    public static class RefCountEvalArguments
    {
        #region CONSTANTS
        /// <summary>
        /// The first three options use bits 0 to 2 and the other three use bits 8, 16 and 24; every
        /// other bit stays zero.
        /// </summary>
        private const int AllowUserInstallIndex = 0;
        private const int IsRequiredAppIndex = 1;
        private const int HideNotificationsIndex = 2;

        private const int IsInstallActionIndex = 8;
        private const int AllowDependencyCountingIndex = 16;
        private const int HasDependenciesIndex = 24;
        #endregion

        /// <summary>
        /// Retrieve the argument to be passed to an rolling back dependency when its parent has failed.
        /// </summary>
        public static uint GetDependencyRollbackArgument(bool hideNotifications)
        {
            // Example: with hideNotifications false this sets bits 0, 8 and 16, giving 0x10101
            // (65793); passing true adds bit 2, giving 0x10105.
            return GetArgument(isInstallAction: true, allowUserInstall: true, hasDependencies: false, isDependencyCountingAllowed: true, isRequiredApp: false, hideNotifications: hideNotifications);
        }


        public static uint GetArgument(bool isInstallAction,
                                       bool allowUserInstall, 
                                       bool hasDependencies, 
                                       bool isDependencyCountingAllowed, 
                                       bool isRequiredApp,
                                       bool hideNotifications)
        {
            // Starting from zero leaves the bit clear for every flag passed as false.
            uint arg = 0;

            // INSTALL or UNINSTALL
            if (isInstallAction)
            {
                arg |= (1 << IsInstallActionIndex);
            }

            if (allowUserInstall)
            {
                arg = arg | (1 << AllowUserInstallIndex);
            }

            if (hasDependencies)
            {
                arg |= (1 << HasDependenciesIndex);
            }

            if (isDependencyCountingAllowed)
            {
                arg |= (1 << AllowDependencyCountingIndex);
            }

            if (isRequiredApp)
            {
                arg |= (1 << IsRequiredAppIndex);
            }

            if (hideNotifications)
            {
                arg |= (1 << HideNotificationsIndex);
            }

            return arg;
        }

        /// <summary>
        /// Each reader returns true when its own bit is set, whatever the other bits hold, so bits
        /// outside the six positions are ignored.
        /// </summary>
        public static bool IsInstallAction(uint arg) => (arg & (1 << IsInstallActionIndex)) > 0;
        public static bool AllowUserInstall(uint arg) => (arg & (1 << AllowUserInstallIndex)) > 0;
        public static bool HasDependencies(uint arg) => (arg & (1 << HasDependenciesIndex)) > 0;
        public static bool AllowDependencyCounting(uint arg) => (arg & (1 << AllowDependencyCountingIndex)) > 0;
        public static bool IsRequiredApp(uint arg) => (arg & (1 << IsRequiredAppIndex)) > 0;
        public static bool HideNotifications(uint arg) => (arg & (1 << HideNotificationsIndex)) > 0;
    }
}
