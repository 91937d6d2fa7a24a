using System;
using System.Threading;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// Represent a base class for an object that can be disposed thanks to Dispose(bool) pattern
    /// </summary>
    public abstract class ADisposable : IDisposable
    {
        /// <summary>
        /// Indicate if current object is yet Disposed
        /// </summary>
        public bool IsDisposed => disposed > 0;

        /// <summary>
        /// Overridable Disposer.
        /// <para>It's called when Dispose function is called by developer</para>
        /// </summary>
        /// <param name="isDisposingManagedResources">True if object is requested for Dispose.</param>
        protected abstract void OnDisposing(bool isDisposingManagedResources);

        /// <summary>
        /// Number of disposal requests, incremented atomically
        /// </summary>
        private int disposed;

        ~ADisposable()
        {
            Dispose(isDisposingManagedResources: false);
        }

        /// <summary>
        /// Consumer function to call by the owner of object to dispose it
        /// </summary>
        public void Dispose()
        {
            Dispose(isDisposingManagedResources: true);
            // Once disposed, finalizing would only reach the guard and return, so suppressing it
            // skips that work.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposingManagedResources)
        {
            // Only dispose once
            if (Interlocked.Increment(ref this.disposed) > 1)
            {
                // Every call after the first, from any thread or the finalizer, returns here; the
                // counter keeps rising, so IsDisposed stays true.
                return;
            }

            // To avoid crash due to not handled exception during Diposal
            Ex.Try(() => OnDisposing(isDisposingManagedResources));
        }

        /// <summary>
        /// Helper function to dispose an ADisposable object and free its reference
        /// <para>Use instead of var.Dispose() that can leave usable memory reference</para>
        /// </summary>
        public static void Dispose<TDisposable>(ref TDisposable disposable)
            where TDisposable : class, IDisposable
        {
            // The reference is cleared before Dispose runs, so the caller's variable is null even
            // if Dispose throws; a null argument does nothing.
            var disposed = disposable;
            disposable = null;
            disposed?.Dispose();
        }
    }
}
