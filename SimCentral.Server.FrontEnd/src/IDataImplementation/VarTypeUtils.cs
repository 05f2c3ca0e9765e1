/*
 * Resolves a simulation object's variable type and rewrites unit qualifiers that start with
 * "slate:". GetVariableTypeObject also writes ObjectType into the item description as a side
 * effect, and UpdateUomBasedOnSlate relies on it. The class is a shared MEF export, and its UOM
 * manager is resolved from the dependency container when the instance is created.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation
{
    using System;

    using Ixvoto.Utilities;

    using NextGenServices.Contract.ISimSessionService;

    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    using System.ComponentModel.Composition;

    using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;

    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IVarTypeUtils))]
    public class VarTypeUtils : IVarTypeUtils
    {
        private readonly IUomManager uomManager = DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance);

        public void UpdateUomBasedOnSlate(ItemDescriptionV2 itemDescription, Shared.ISimObject simObject)
        {
            var type = this.GetVariableTypeObject(itemDescription, simObject);
            // UnitQualifier must be non-null. The prefix test ignores case, and qualifiers without
            // the prefix stay as they are, though ObjectType was still updated above.
            if (itemDescription.UnitQualifier.StartsWith("slate:", StringComparison.OrdinalIgnoreCase))
            {
                if (type != null)
                {
                    // The text after the prefix is handed over with the type's internal unit, so
                    // "slate:X" asks the strategy for the unit of slate X.
                    itemDescription.UnitQualifier = VariantFromVariableUomStrategyV2.Create(this.uomManager).GetUnit(itemDescription.UnitQualifier.Substring("slate:".Length), type.InternalUnit, type.VarType, itemDescription?.ObjectFullKeyName?.FirstName, null);
                }
                else
                {
                    // When no variable type resolves, a slate qualifier is cleared rather than
                    // left unresolved.
                    itemDescription.UnitQualifier = string.Empty;
                }
            }
        }

        public VariableType GetVariableTypeObject(ItemDescriptionV2 itemDescription, ISimObject simObject)
        {
            var strategy = SimulationSourceV2.SupportedVariantStrategies[simObject.ItemType];
            // A null strategy leaves any ObjectType already on the description, which may still
            // resolve a type below.
            if (strategy != null)
            {
                itemDescription.ObjectType = strategy.GetObjectType(simObject);
            }
            VariableType type = null;
            if (!string.IsNullOrEmpty(itemDescription.ObjectType))
            {
                type = SystemVariableTypes.GetVariableTypeObject(itemDescription.ObjectType);
            }

            return type;
        }
    }
}
