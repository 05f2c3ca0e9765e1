using System;


namespace SimCentral.Client.IDataAndIBrowse.Wrapper
{
    /// <summary>
    /// Defines the <see cref="Disposable" />
    /// </summary>
    public abstract class Disposable : IDisposable
    {
        #region Public Methods

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            // Routes through the virtual overload so a derived class releases its own resources
            // there. The base overload does nothing, so a subclass that owns nothing need not
            // override it.
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose() will call this method with true
            // The destructor will call this method with false
            // If disposing equals false, the method has been called
            // by the runtime from inside the finalizer and you
            // should not reference other objects. Only unmanagedobjects created by this class should be disposed if disposing is false.
        }

        #endregion Protected Methods
    }
}
