namespace SimCentral.Server.Shared
{
    public static class Validate
    {
        /// <summary>
        /// Check whether the value is null or an empty string
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <returns>True if value is null or an empty string, false otherwise.</returns>
        public static bool IsNullOrEmpty(object value)
        {
            // Anything whose ToString() returns an empty string counts as empty, not only strings.
            return value == null || string.IsNullOrEmpty(value.ToString());
        }
    }
}
