/*
 * Represents a model placed as an instance inside another model, and tracks the array containers
 * that group its indexed submodels. The constructors pass their arguments to the base class. The
 * variants that take an original template also copy its condition name and model type parameter,
 * and two constructors bind connections right away. The array-membership queries walk up the Owner
 * chain and test whether a model's SubmodelContainer is one of its owner's
 * SubmodelsArrayContainers. CopyValuesForArraySubmodels uses each container's PreviousArraySize to
 * copy values from the last old element into newly added ones, then resets that size.
 */
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.CopyPaste;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Diagnostics;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    [DebuggerDisplay("{Name} Model --> {ModelType}")]
    [System.Obsolete("Should not be used anymore in performance code")]
    public class ModelInstance : ModelBase
    {
        /// <summary>
        /// Keyed by each container's OriginalSubmodelLastName. ModelInstanceContainer adds itself
        /// here from its own constructor, so the owner never registers its arrays directly.
        /// </summary>
        private readonly SimObjectDictionary<ModelInstanceContainer> submodelsArrayContainers = new SimObjectDictionary<ModelInstanceContainer>();

        public ModelInstance(ISimObject owner, string name, NameKey modelTypeKey, string lightweight)
            : base(owner, name, modelTypeKey, lightweight)
        {
        }
               
        public ModelInstance(ISimObject owner, string name, NameKey modelTypeKey)
            : base(owner, name, ModelImplementationType.Instance, modelTypeKey)
        {
            BindConnections(false);
        }

        public ModelInstance(ISimObject owner, string name, ModelBase source, bool instantiate)
            : base(owner, name, source, ModelImplementationType.Instance, instantiate)
        {
            BindConnections(false);
        }

        public ModelInstance(ISimObject owner, string name, LmModelBase source, bool instantiate, ILmModelBase originalModelTemplate = null)
            : base(owner, name, source, ModelImplementationType.Instance, instantiate)
        {
            // These assignments run after the base constructor, so they override any values it may
            // have set from source.
            if (originalModelTemplate != null)
            {
                ConditionName = originalModelTemplate.ConditionName;
                ModelTypeParameter = originalModelTemplate.ModelTypeParameter;
            }
        }

        public ModelInstance(ISimObject owner, string name, LmModelBase source, bool instantiate, bool lightweight)
            : base(owner, name, source, ModelImplementationType.Instance, instantiate, lightweight)
        {
        }


        public ModelInstance(ModelBase owner, string name, LmModelBase template, LmModelBase originalModelTemplate = null)
            : base(owner, name, template, ModelImplementationType.Instance)
        {
            if (originalModelTemplate != null)
            {
                ConditionName = originalModelTemplate.ConditionName;
                ModelTypeParameter = originalModelTemplate.ModelTypeParameter;
            }
        }

        public ModelInstance(ModelBase owner, string name, string deprecated)
            : base(owner, name, ModelImplementationType.Instance)
        {
        }

        public ModelInstance(ModelBase owner, string name, ModelBase reference)
            : base(owner, name, reference)
        {
            // Unlike the other constructors, this one builds a reference to an existing model and
            // flags it as one.
            IsModelReference = true;
        }

        public SimObjectDictionary<ModelInstanceContainer> SubmodelsArrayContainers => submodelsArrayContainers;

        public ModelInstanceContainer SubmodelContainer { get; set; }

        #region Visitors

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // Base visiting runs first and the instance-specific callback second, so a visitor
            // sees the base parts before the instance itself.
            base.Accept(visitor);
            VisitModelInstance(visitor as ISimObjectVisitor);
        }

        public void VisitModelInstance(ISimObjectVisitor visitor)
        {
            visitor.VisitModelInstance(this);
        }

        #endregion

        public PortInstance AddPort(string name, PrimaryKey type)
        {
            return Kernel.AddPort(name, type);
        }

        public void MakePort2PortConnections()
        {
            // The using declaration keeps the benchmark block open until the method returns, so it
            // times the whole connection loop.
            using var measure = Ixvoto.Utilities.Logging.LogUtilities.DiagBenchmarkNoisy.Measure.Block("Flowsheet(SetupPort2PortConnection) for " + this.FlattenName(), "MakePort2PortConnections");

            foreach (PortConnector portConnection in ConnectorsRecursive)
            {
                // Connectors that are already joined are skipped, so calling this again does not
                // connect them twice.
                if (portConnection.alreadyConnected)
                {
                    continue;
                }
                // Internal connectors are refreshed before Connect, so multiport or
                // connection-count data is current when the connection is made.
                UpdateMultiPortInternalPortConnectorOrUpdateConnectionCount(portConnection);
                portConnection.Connect(false, false);
            }
        }

        private static void UpdateMultiPortInternalPortConnectorOrUpdateConnectionCount(PortConnector portConnection)
        {
            // Only internal connectors that are not connection elements need work; every other
            // connector is left unchanged.
            if (!(portConnection is InternalPortConnector internalPortConnector) || internalPortConnector.IsConnectionElement)
            {
                return;
            }
            // Multiport connections get a full Update; all other internal connectors only
            // recompute their connection count.
            if (internalPortConnector.IsMultiPortConnection())
            {
                internalPortConnector.Update();
                return;
            }
            internalPortConnector.UpdateConnectionCountWithCompilation();
        }

        /// <summary>
        /// If this model is within Submodels Array => it is array element
        /// In such case any index changes detected -> we should propagate parameter values to new model.
        /// In not such cases -> if models are not changed -> parameters should NOT be propagated if any names has been changed here or in owner
        /// </summary>
        public bool IsArrayElementInSubmodelsContainer()
        {
            var isArrayElement = false;

            // A model counts as an array element only when its owner is a ModelInstance with array
            // containers and this model's SubmodelContainer is one of them, compared by reference.
            if (Owner is ModelInstance model)
            {
                if (model.SubmodelsArrayContainers.Count > 0
                    // searh in values check reference
                    && model.SubmodelsArrayContainers.AllValues.Contains(SubmodelContainer))
                {
                    isArrayElement = true;
                }
            }

            return isArrayElement;
        }

        /// <summary>
        /// Go recursively up to see if any owner of this model is inside of array.
        /// </summary>
        public bool IsSelfOrAnyOwnerModelAnArrayElement()
        {
            var isElement = false;
            // This model is checked first, then each ModelInstance owner upward; the walk stops at
            // the first array element or at an owner that is not a ModelInstance.
            if (IsArrayElementInSubmodelsContainer())
            {
                isElement = true;
            }
            else
            {
                var itearator = Owner as ModelInstance;
                while (itearator != null)
                {
                    if (itearator.IsArrayElementInSubmodelsContainer())
                    {
                        isElement = true;
                        break;
                    }
                    itearator = itearator.Owner as ModelInstance;
                }
            }
            return isElement;
        }

        public bool IsSubmodelAnArrayOfArrayElement()
        {
            // Counts array memberships from this model upward and stops once the count exceeds
            // one. For example, an element of an array nested inside another array's element
            // counts 2 and returns true, while a plain array element counts 1 and returns false.
            var MaxAllowedArrayCount = 1;
            var arrayCount = 0;
            var itearator = this;
            while (itearator != null && arrayCount <= MaxAllowedArrayCount)
            {
                if (itearator.IsArrayElementInSubmodelsContainer())
                {
                    arrayCount += 1;
                }
                itearator = itearator.Owner as ModelInstance;
            }
            return arrayCount > MaxAllowedArrayCount;
        }

        public void CopyValuesForArraySubmodels()
        {
            if (submodelsArrayContainers.Count > 0)
            {
                foreach (var SubmodelsArrayContainer in submodelsArrayContainers)
                {
                    // Values are copied only when the array grew from a non-zero size. For
                    // example, PreviousArraySize 2 with 5 instances copies "Name[2]" into
                    // "Name[3]" through "Name[5]"; a first fill from 0, or a shrink, copies
                    // nothing.
                    if (SubmodelsArrayContainer.SubModelInstances.Count - SubmodelsArrayContainer.PreviousArraySize > 0 && SubmodelsArrayContainer.PreviousArraySize != 0)
                    {
                        var arrayIndex = SubmodelsArrayContainer.Name + "[" + SubmodelsArrayContainer.PreviousArraySize.ToString() + "]";
                        var modelObject = SubmodelsArrayContainer.SubModelInstances[arrayIndex];

                        for (int i = SubmodelsArrayContainer.PreviousArraySize + 1; i <= SubmodelsArrayContainer.SubModelInstances.Count; i++)
                        {
                            var newarrayIndex = SubmodelsArrayContainer.Name + "[" + i.ToString() + "]";
                            var newModelObject = SubmodelsArrayContainer.SubModelInstances[newarrayIndex];

                            ModelValuesCopier.CopyModelValues(modelObject, newModelObject);
                        }
                    }
                    // The reset runs for every container, grown or not, so the next resize
                    // compares against the current count.
                    SubmodelsArrayContainer.ResetPreviousArraySize();
                }
            }
        }

        public override bool IsNameInUse(string name)
        {
            // Names held in the elevated reference container also count as taken, so new objects
            // cannot reuse them.
            return base.IsNameInUse(name) || (ModelExtensionHelper.HasAnyElevatedReference(this) && ModelExtensionHelper.GetElevatedReferenceContainer(this).Contains(name));
        }

        public void ClearElevatedReferences()
        {
            if (ModelExtensionHelper.HasAnyElevatedReference(this))
            {
                var elevatedTranslations = ModelExtensionHelper.GetElevatedReferenceContainer(this);
                foreach (var reference in elevatedTranslations)
                {
                    // This call will clear lookup whilst not touching KernelDictionary. Elevated references are part of KernelDictionary and are connected to remote owner PKD
                    ((ISimObject)reference).PrimaryKeyDictionary.RemoveItem((ISimObject)reference);
                }
                // The container is cleared only after the loop, so it is not modified while being
                // enumerated.
                elevatedTranslations.Clear();
            }
        }
    }
}
