/*
 * Builds the client object for a referenced variable, evaluated against the simulation's current
 * mode. The owner is cast to ModelKernel to reach the simulation, whose CurrentSimulationMode
 * drives the specification, lock and spec-set fields. Objects that are not IVariableInstance fall
 * back to type string, key and name. Array variables add per-element data from
 * HierarchialAttributesObjectFactory, while scalars send null there.
 */
using NewCode;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.References
{
    public class VariableReferenceSerializer : IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType { get { return SimObject.ItemTypes.Variable; } }
        
        public dynamic GetJson(ISimObject simObject)
        {
            var varInstance = simObject as IVariableInstance;
            if (varInstance == null)
                return new { ItemTypeString = simObject.ItemTypeString, ObjectKey = simObject.ObjectId, Name = simObject.Name };

            // The owner must be a ModelKernel and its simulation an ISimulationInternal; either
            // cast throws otherwise.
            var modelKernel = (ModelKernel)varInstance.Owner;
            var simulation = modelKernel.GetSimulation();
            var simulationMode = ((ISimulationInternal) simulation).CurrentSimulationMode;
            
            // Computed once because it feeds both IsLockInCurrentMode and the spec-set lookup, so
            // the two always agree for one call.
            bool isLockInCurrentModeSpy = varInstance.IsSpecifiedOverriddenInMode(simulationMode);
            

            // Unnamed members keep their property name as key. Some values go out under two keys:
            // DisplayUnits as ServerDisplayUnits and DisplayUnits, ToolTip as ToolTip and
            // ToolTipDimensions, VarType as VarType and ServerObjectType. FormatString is always
            // false, and LockState is the lock value's ToString() text.
            return new
            {
                ItemType = varInstance.ItemTypeString,
                ObjectKey = varInstance.ObjectId,
                Name = varInstance.Name,
                SequenceId = varInstance.SequenceId,
                Description = varInstance.Description,
                ServerDisplayUnits = varInstance.DisplayUnits,
                varInstance.IsScalar,
                IsSpecifiedInMode = varInstance.IsSpecifiedInMode(simulationMode),
                varInstance.Fixable,
                varInstance.Freeable,
                IsFlowSheetVariable = varInstance.IsFlowSheetVariable(),
                varInstance.ToolTip,
                FormatString = false,
                varInstance.VarType,
                ModelOwner = modelKernel.OriginalFullName,
                ModelType = modelKernel.ModelType,
                Dimension = varInstance.Dimension,
                ToolTipDimensions = varInstance.ToolTip,
                DisplayUnits = varInstance.DisplayUnits,
                varInstance.InternalUnit,
                VarTypeAttributes = GetVarTypeAttribute(varInstance),
                varInstance.IsFavorite,
                varInstance.IsSetByUser,
                varInstance.IsChangeRequired,
                varInstance.MinUseTheValue,
                varInstance.MaxUseTheValue,
                VariableElements = varInstance.IsScalar ? null : HierarchialAttributesObjectFactory.GetVariableElements(varInstance),
                varInstance.IsFavoriteOverridden,
                varInstance.MaxValue,
                varInstance.MinValue,
                IsLockInCurrentMode = isLockInCurrentModeSpy,
                LockState = varInstance.GetSpecificationLockInCurrentMode(simulationMode).ToString(),
                varInstance.IsTrackingDefault,
                HasInputError = varInstance.HasInputError(),
                varInstance.DefaultValue,
                varInstance.DefaultUnit,
                varInstance.IsUomSetByUser,
                ServerObjectType = varInstance.VarType,
                SpecSetInformation = ((IModelInstance)simulation.MainFlowsheet).GetSpecSetManager()
                    .GetSpecSetForVariable(varInstance.ObjectId, simulationMode, isLockInCurrentModeSpy, varInstance.IsScalar)
            };
        }

        /// <summary>
        /// A zero attribute becomes an empty string rather than "0"; any nonzero value is sent as
        /// its ToString() text.
        /// </summary>
        private static string GetVarTypeAttribute(IVariableInstance variable)
        {
            if (variable.VarTypeAttribute != 0)
                return variable.VarTypeAttribute.ToString();

            return string.Empty;
        }
    }
}
