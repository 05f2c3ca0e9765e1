namespace Ixvoto.Utilities.Utilities
{
    using System;

    /// <summary>
    /// Keeps an object in a weak reference field, making the reference on first use.
    /// </summary>
    public static class WeakReferenceUtilities
    {
        public static void WriteToWeakReference<T>(this T value, ref WeakReference<T> reference) where T : class
        {
            if (reference == null)
            {
                reference = new WeakReference<T>(value);
            }
            else
            {
                reference.SetTarget(value);
            }
        }

        /// <summary>
        /// The object, or null when none was kept or it has been collected.
        /// </summary>
        public static T ReadFromWeakReference<T>(this WeakReference<T> reference) where T : class
        {
            return reference != null && reference.TryGetTarget(out var value) ? value : null;
        }
    }
}
