using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Checks a feature by its string id, in the form used by IAppSettings.SetExperimentalFeatures.
    /// </summary>
    public interface IExperimentalFeatures
    {
        /// <summary>
        /// Determines whether [is experimental feature on] [the specified feature id].
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <returns>
        ///   <c>true</c> if [is experimental feature on] [the specified feature id]; otherwise, <c>false</c>.
        /// </returns>
        Boolean IsExperimentalFeatureOn(String featureId);
    }
}
