/*
 * Describes print-info objects to the browse layer. It is exported through MEF as one shared part
 * under three contracts: entity definition, simulation entity provider, and the "Simulation"
 * entity serializer. GetJson shapes a print info into an anonymous object. GetEntities draws every
 * print info from the simulation through PrintInfoHelper, while the attribute-processing and Excel
 * paths produce nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Print;

namespace SimCentral.Server.FrontEnd.Entities.Print
{
    [Export(typeof(IEntityDefinition))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [Export("Simulation", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrintInfoEntityDefinition : GenericEntityDefinition<PrintInfo>, IEntityProvider<ISimulation>
    {
        public override string Name => "PrintInfo";

        public override SimObject.ItemTypes RelatedType => SimObject.ItemTypes.PrintInfo;

        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.PrintInfo;

        public override GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        /// <summary>
        /// The print settings as the client's print info takes them, with their flowsheet's key (the object itself would be
        /// written as its name).
        /// </summary>
        public override object GetJson(ISimObject simObject)
        {
            // The cast is direct, so passing any ISimObject that is not an IPrintInfo throws
            // InvalidCastException instead of falling back to a smaller shape.
            var printInfo = (IPrintInfo)simObject;
            return new
            {
                ItemType = printInfo.ItemTypeString,
                OwnerObjectKey = printInfo.Owner.ObjectId,
                printInfo.PageSize,
                printInfo.PageScale,
                printInfo.IsLandscapeOrientation,
                printInfo.ShowPageBreak,
                printInfo.IsSinglePage
            };
        }

        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context,
            AttributesObjectFactoryBase attributesObjectFactory)
        {
            // Print info has no attribute rows, so callers get an empty collection, never null.
            return new EntityInfoCollection();
        }

        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            // Whatever PrintInfoHelper collects for this simulation is the full set that browse
            // sees.
            return PrintInfoHelper.GetAllPrintInfo(objectContext);
        }

        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // Print info is left out of Excel export; the result is an empty array, not null.
            return Array.Empty<ISimObject>();
        }
    }
}
