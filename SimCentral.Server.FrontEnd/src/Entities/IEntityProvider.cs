/*
 * Generic over ISimObject. From an object context it yields entities as ISimObject sequences, one
 * general and one for Excel. It can also process them into an EntityInfoCollection using a filter
 * context and an attributes object factory, and ProvidingEntities exposes the related browse
 * monitors.
 */
using System.Collections.Generic;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;

namespace SimCentral.Server.FrontEnd.Entities
{
    public interface IEntityProvider<T> where T : ISimObject
    {
        EntityInfoCollection ProcessEntities(T objectContext, IFilterInfo context, AttributesObjectFactoryBase attributesObjectFactory);
        IEnumerable<ISimObject> GetEntities(T objectContext);
        IEnumerable<ISimObject> GetEntitiesForExcel(T objectContext);
        IBrowseMonitors ProvidingEntities { get; }
    }
}
