/*
 * The object key criterion supplies both Key and ObjectId, and the sim criterion supplies the
 * databank name. The repository lookup is wrapped in a lambda, so ServiceProvider.Instance is
 * queried only when the filter first uses the repository, not when the filter is made.
 */
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.FrontEnd.Entities.Databanks
{
    /// <summary>
    /// Makes the filter of a databank browse: the databank named by the name criteria, over the component bank
    /// repository the server exports.
    /// </summary>
    public class DatabankFilterInfoProvider : IFilterInfoProvider
    {
        public IFilterInfo GetFilterInfo(
            StringCollection propertiesToInclude,
            IHelper helper,
            FilterExpression simCriteria,
            FilterExpression dataTypeCriteria,
            FilterExpression objectKeyCriteria)
        {
            var objectKey = objectKeyCriteria.GeLongValue();
            return new DatabankFilterInfo(() => ServiceProvider.Instance.GetService<ILibraryComponentBankRepository>())
            {
                Key = objectKey,
                DatabankItemName = simCriteria.GetStringValue(),
                DataType = dataTypeCriteria.GetStringValue(),
                ObjectId = objectKey
            };
        }
    }
}
