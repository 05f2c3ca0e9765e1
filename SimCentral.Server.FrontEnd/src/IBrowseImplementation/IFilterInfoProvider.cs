/*
 * Builds an IFilterInfo from the properties to include, a helper, and three filter expressions for
 * simulation, data type and object key criteria.
 */
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    public interface IFilterInfoProvider
    {
        IFilterInfo GetFilterInfo(
            StringCollection propertiesToInclude,
            IHelper helper,
            FilterExpression simCriteria,
            FilterExpression dataTypeCriteria,
            FilterExpression objectKeyCriteria
        );
    }
}
