using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Marked as not CLS-compliant, so languages limited to the CLS may be unable to use this type.
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IBrowseHierachiesBrowseFilterWrapper<T>
    {
        /// <summary>
        /// Filters the specified browse filter.
        /// </summary>
        /// <param name="browseFilter">The browse filter.</param>
        IReadOnlyList<T> Filter(BrowseFilter browseFilter);
    }
}
