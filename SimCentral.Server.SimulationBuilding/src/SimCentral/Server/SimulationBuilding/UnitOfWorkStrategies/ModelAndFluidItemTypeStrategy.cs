/*
 * Routes dirty item messages for model and fluid type library items to one of five attribute
 * strategies. These cover description, method data section methods, fluid method data JSON, BIP
 * data JSON and temperature dependent property. Dispatch is done by the ItemTypeStrategyBase
 * helpers using this class's table. UnitOfWorkLibraryTypeStrategy builds one separate instance for
 * models and another for fluid types.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.UnitOfWorkStrategies;
using SimCentral.Server.Shared;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting properties in model dirty item loop for specific model and fluid item types
    /// </summary>
    public class ModelAndFluidItemTypeStrategy : ItemTypeStrategyBase, IUnitOfWorkStrategy<ISimObject>
    {
        /// <summary>
        /// The default string comparer makes key lookups ordinal and case-sensitive.
        /// </summary>
        private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

        public ModelAndFluidItemTypeStrategy()
        {
            // Each instance creates its own strategy objects, so no strategy object is shared
            // between instances.
            attributeStrategies.Add("Description", new AttributeDescriptionStrategy());
            attributeStrategies.Add("MethodDataSectionMethods", new MethodDataSectionMethodsStrategy());
            attributeStrategies.Add("FluidTypeMethodDataJson", new FluidTypeMethodDataJsonStrategy());
            attributeStrategies.Add("FluidTypeBipDataJson", new FluidTypeBIPDataJsonStrategy());
            attributeStrategies.Add("TemperatureDependentProperty", new TemperatureDependentPropertyStrategy());
        }

        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return IsAnalyzeAndSolveRequired(dirtyItemMsg, attributeStrategies);
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            return ProcessDirtyItem(simObject, work, dirtyItemMsg, attributeStrategies);
        }
    }
}
