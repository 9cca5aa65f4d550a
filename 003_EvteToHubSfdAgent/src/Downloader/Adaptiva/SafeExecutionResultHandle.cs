/*
 * Wraps a native result pointer as an owning SafeBuffer whose release work the caller supplies
 * through SetReleaseHandler.
 */
using System;
using System.Buffers;
using System.Runtime.InteropServices;

namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    internal class SafeExecutionResultHandle : SafeBuffer
    {
        private Func<IntPtr, bool> _releaseHandler;
        public SafeExecutionResultHandle()
            : base(true)
        {
        }

        public SafeExecutionResultHandle(IntPtr handle)
            : base(true)
        {
            this.SetHandle(handle);
        }

        public void SetReleaseHandler(Func<IntPtr, bool> releaseHandler)
        {
            _releaseHandler = releaseHandler;
        }

        /// <summary>
        /// If no handler was set, release reports failure by returning false.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            return _releaseHandler?.Invoke(handle) ?? false;
        }
    }
}
