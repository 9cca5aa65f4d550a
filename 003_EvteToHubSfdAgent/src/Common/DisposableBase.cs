/*
 * Lets a subclass put its cleanup in OnDispose. The first call to Dispose runs OnDispose and sets
 * a flag, and any later call returns at once.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Common
{
    /// <summary>
    /// Runs OnDispose once, on the first Dispose.
    /// </summary>
    public abstract class DisposableBase : IDisposable
    {
        private bool disposed;

        protected virtual void OnDispose()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // When disposing is false, OnDispose is skipped, but the object is still marked as
            // disposed.
            if (disposing)
            {
                OnDispose();
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
