/*
 * Extends a parameter with data-point support and a single registration call for its data
 * properties.
 */
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IInternalParameter : IParameter , IDataPointsEntity
    {
        void RegisterPropertiesForIDataWithCheckForParentObjectSubscription();
    }
}
