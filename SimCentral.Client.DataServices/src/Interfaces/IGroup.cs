/*
 * A grouping object with a default-expanded flag and a ProcessEntity method taking an
 * EntityParser, as IElevatedReference has.
 */
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IGroup : ISimObject
    {
        bool IsExpandedByDefault { get; set; }

        void ProcessEntity(EntityParser entity);
    }
}
