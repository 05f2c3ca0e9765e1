namespace Ixvoto.Utilities.Utilities
{
    using System;

    public static partial class Extensions
    {
        /// <summary>
        /// Hands the object to use and gives it back when use succeeds. When use returns false the
        /// object is disposed and null comes back (callers read null as "could not be taken into
        /// use"); when use throws, the object is disposed and the exception goes on.
        /// </summary>
        public static T DisposeOnlyOnFailure<T>(this T disposable, Func<T, bool> use) where T : class, IDisposable
        {
            bool succeeded;
            try
            {
                succeeded = use(disposable);
            }
            catch
            {
                disposable.Dispose();
                throw;
            }

            if (!succeeded)
            {
                disposable.Dispose();
                return null;
            }

            return disposable;
        }
    }
}
