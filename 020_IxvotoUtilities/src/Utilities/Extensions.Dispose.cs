namespace Ixvoto.Utilities.Utilities
{
    using System;

    public static partial class Extensions
    {
        /// <summary>
        /// Hands the object to use and gives it back when use succeeds; when use throws or returns
        /// false, the object is disposed (and a false result throws InvalidOperationException).
        /// </summary>
        public static T DisposeOnlyOnFailure<T>(this T disposable, Func<T, bool> use) where T : IDisposable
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
                throw new InvalidOperationException(typeof(T).Name + " could not be taken into use.");
            }

            return disposable;
        }
    }
}
