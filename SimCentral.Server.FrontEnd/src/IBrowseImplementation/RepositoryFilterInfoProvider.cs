using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Factory class to create the object that provides filter information based on user's
    /// inquiry criteria.
    /// </summary>
    public class RepositoryFilterInfoProvider : IFilterInfoProvider
    {
        /// <summary>
        /// Returns the appropriated object that implements <see cref="IFilterInfo"/>. That
        /// object can be used to extract criteria passed in by the user request.
        /// </summary>
        /// <param name="propertiesToInclude">The properties to include.</param>
        /// <param name="helper">The helper has a reference to the Framework.</param>
        /// <param name="simCriteria">The criteria of the Name search.</param>
        /// <param name="dataTypeCriteria">The criteria of the Datatype search.</param>
        /// <param name="objectKeyCriteria">The criteria of the ObjectKey search.</param>
        /// <returns>Object that has access to the criteria <see cref="IFilterInfo"/>.</returns>
        public IFilterInfo GetFilterInfo(
            StringCollection propertiesToInclude,
            IHelper helper,
            FilterExpression simCriteria,
            FilterExpression dataTypeCriteria,
            FilterExpression objectKeyCriteria)
        {
            var simName = simCriteria.GetStringValue();
            var datatype = dataTypeCriteria.GetStringValue();
            // Yields -1 when the object key criteria has no filter data.
            var objectKey = objectKeyCriteria.GeLongValue();

            // A leading UOM namespace prefix is removed so the rest matches slate names, for
            // example a prefix P followed by "Metric" becomes "Metric".
            if (!string.IsNullOrEmpty(simName) && simName.StartsWith(NamespaceKey.NamespacePrefix.Uom, System.StringComparison.Ordinal))
            {
                simName = simName.Substring(NamespaceKey.NamespacePrefix.Uom.Length);
            }

            // With no name, the filter carries only key and data type, leaving RepositoryItemName
            // and ObjectId at their defaults.
            if (!string.IsNullOrEmpty(simName))
            {
                return new RepositoryFilterInfo
                {
                    Key = objectKey,
                    RepositoryItemName = simName,
                    DataType = datatype,
                    ObjectId = objectKey
                };
            }
            else
            {
                return new RepositoryFilterInfo
                {
                    Key = objectKey,
                    DataType = datatype
                };
            }
        }
    }
}
