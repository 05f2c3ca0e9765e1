namespace Ixvoto.Utilities.Utilities
{
    using System;

    /// <summary>
    /// Small helpers on paths and settings the client reads.
    /// </summary>
    public static class Helper
    {
        /// <summary>The text with each %NAME% replaced by the environment variable's value.</summary>
        public static string ExpandEnvironmentVariables(string text)
        {
            return text == null ? null : Environment.ExpandEnvironmentVariables(text);
        }
    }
}
