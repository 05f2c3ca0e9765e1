namespace Ixvoto.Utilities.Utilities
{
    public static partial class Extensions
    {
        /// <summary>The object as the given type, or null when it is not one.</summary>
        public static T As<T>(this object value)
            where T : class
        {
            return value as T;
        }
    }
}
