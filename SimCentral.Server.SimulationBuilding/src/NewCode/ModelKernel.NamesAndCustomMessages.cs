/*
 * Handles naming, navigation, graphics and custom messages for a model kernel. Navigation methods
 * climb the Owner chain to find the top model, the dotted submodel path or the simulation. Name
 * generation checks candidates against a case-insensitive set of this kernel's child names and
 * against the graphical container. Port methods copy stored port positions onto canvas graphics
 * and undo a port's connection graphics. ValidateCustomMessages first runs on every submodel and
 * then clears this kernel's texts. It then evaluates each custom message of the source model type
 * in SequenceId order, appends the formatted matches and trims the trailing separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using NewCode.Parameters;
using static System.StringComparer;

namespace NewCode
{
    public partial class ModelKernel
    {
        #region Methods

        /// <summary>
        /// Delegates to the container; nothing is cached here.
        /// </summary>
        public ILmReadOnlySimObjectDictionary<IGroup>
            GetGroupsFromModelType() => container.GetGroupsFromModelType();

        /// <summary>
        /// Returns a reference into the backing array, so callers can change the variable in place.
        /// The index is bounded only by the array length, not by Variables.Count.
        /// </summary>
        public ref Variable GetVariable(int varIndex) => ref Variables.A[varIndex];

        /// <summary>
        /// Returns the first kernel on the owner chain whose owner's container is not a Submodel.
        /// Every owner visited must be a ModelKernel, or the casts throw.
        /// </summary>
        public IModelBase FindTopModel()
        {
            ModelKernel parent = this;
            IModelBase parentContainer = ((ModelKernel)parent.Owner).container;
            // Trace: C's owner is B, and B's container is a Submodel, so parent becomes B. B's
            // owner A has a non-Submodel container, so the loop stops and B is returned.
            while (parentContainer is Submodel)
            {
                parent = (ModelKernel)parent.Owner;
                parentContainer = ((ModelKernel)parent.Owner).container;
            }
            return parent;

        }

        /// <summary>
        /// Builds a dot-separated path of owner names above this kernel, stopping at the first
        /// owner whose container is not a Submodel.
        /// </summary>
        public string GetSubmodelFullName()
        {
            ISimObject owner = Owner;
            if (owner is ISimulation)
            {
                // A kernel owned directly by the simulation gets an empty path.
                // FormatCustomMessage then uses the plain message format for it.
                return string.Empty;
            }
            string name = Name;
            IModelBase parentContainer = ((ModelKernel)owner).container;
            // Trace: Name "P1" with owner "Pump", whose container is a Submodel, and Pump's owner
            // "Top", whose container is not. The loop runs once and returns "Pump.P1".
            while (parentContainer is Submodel)
            {
                name = owner.Name + '.' + name;
                owner = owner.Owner;
                parentContainer = ((ModelKernel)owner).container;
            }
            return name;

        }

        /// <summary>
        /// The Owner chain has no null check, so it must end at an ISimulation.
        /// </summary>
        public ISimulation GetSimulation()
        {
            ISimObject current = Owner;
            while (!(current is ISimulation))
            {
                current = current.Owner;
            }

            return (ISimulation)current;
        }

        public IFlowsheet GetFlowsheet() => ((ISimulationInternal)GetSimulation()).MainIFlowsheet;

        /// <summary>
        /// Does a linear, case-insensitive search. It returns the first match, or -1 when the name
        /// is absent.
        /// </summary>
        public short GetVariableIndex(string varName)
        {
            for (short i = 0; i < Variables.Count; i++)
            {
                if (Variables.A[i].Name.Equals(varName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <inheritdoc />
        public void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
            => ((IModelInstance)container).SetGraphicalPositionSize(doubleProperties);

        /// <inheritdoc />
        public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
            => ((IModelInstance)container).SetGraphicalStyleColorLabel(stringProperties);

        /// <summary>
        /// Gets a new instance name based on the model type and naming data already defined in that model
        /// type.
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public string GetUniqueName(ILmModelBase modelType, string instanceName, int nameStartingNumber = 0)
        {
            // Either branch builds a fresh name set, so children added since the last call are
            // taken into account.
            string result;

            // If already set then use it
            if (!string.IsNullOrEmpty(instanceName))
            {
                // A supplied instance name is still given a numeric suffix. For example, "Tank"
                // with nameStartingNumber 0 yields "Tank1", or the next free number.
                HashSet<string> hset = CreateAllValidNameHashset();
                result = UniqueName(hset, instanceName, nameStartingNumber);
            }
            else
            {
                HashSet<string> hset = CreateAllValidNameHashset();
                // Uses the type's own name when no prefix is defined.
                string prefix = string.IsNullOrEmpty(modelType.NamePrefix) ?
                    ((ISimObject)modelType).Name :
                    modelType.NamePrefix;

                // The value is reduced by one because UniqueName increments before its first try.
                // For example, NamePrefix "T" with NameStartingNumber 5 tries "T5" first, then
                // "T6" if "T5" is taken. A null start number behaves as 1.
                int val = (modelType.NameStartingNumber ?? 1) - 1;
                result = UniqueName(hset, prefix, val);
            }

            return result;
        }

        /// <summary>
        /// Internal method to calculate the next name
        /// </summary>
        /// <param name="names">Valid name hash set (case insensitive)</param>
        /// <param name="prefix">Name prefix for the new name (ie. Prefix="T" then name would be "T3")</param>
        /// <param name="val">Starting val </param>
        /// <returns></returns>
        public string UniqueName(HashSet<string> names, string prefix, int val)
        {
            // Returns prefix plus the first number above val that is neither in the set nor in use
            // by the graphical container. The loop runs until such a name turns up.
            string newName;
            string current = null;
            do
            {
                // The increment comes first, so val itself is never tried.
                val++;
                newName = prefix + val.ToString();
                if (!names.Contains(newName) && !this.GraphicalContainer.IsNameInUse(newName))
                {
                    current = newName;
                }
            } while (current == null);
            return newName;
        }

        /// <summary>
        /// Retrieves a hashset with all possible name possibilities in it
        /// </summary>
        /// <returns>Hashset<string></returns>
        public HashSet<string>
        CreateAllValidNameHashset()
        {
            // The set ignores case, so "t1" blocks "T1".
            HashSet<string>
            hset = new HashSet<string>(OrdinalIgnoreCase);

            // Each collection is skipped when null. Duplicate names across collections collapse
            // into one entry.
            if (Models != null)
            {
                hset.UnionWith(Models.Select(a => a.Name));
            }

            if (Connectors != null)
            {
                hset.UnionWith(Connectors.Select(a => a.Name));
            }

            if (Ports != null)
            {
                hset.UnionWith(Ports.Select(a => a.Name));
            }

            if (Variables.A != null)
            {
                // Only the first VariableCount entries are taken, because the backing array can be
                // longer than the live variables.
                hset.UnionWith
                (from a in Variables.A.Take(VariableCount) select a.Name);
            }

            if (Parameters != null)
            {
                hset.UnionWith(Parameters.Select(a => ((ISimObject)a).Name));
            }

            if (Equations != null)
            {
                hset.UnionWith(from a in Equations select ((ISimObject)a).Name);
            }

            return hset;
        }
        #region Overrides

        /// <summary>
        /// Interface to get name of a new instance of a model type
        /// </summary>
        /// <param name="root">Name prefix</param>
        /// <returns>unique name</returns>
        public string UniqueName(string root)
        {
            // Numbering starts at 1, so root "R" yields "R1" or the next free number.
            HashSet<string> hset = CreateAllValidNameHashset();
            return UniqueName(hset, root, 0);
        }

        /// <inheritdoc />
        public void CheckEquationsWithMissingVariablesOrParameters(string variableParameterName)
        {
            // The owner's equations are checked only when this kernel has its own equation list.
            if (Equations != null)
            {
                CheckAndUpdateMissingVariablesOrParameters(variableParameterName, Equations);

                // When the owner is also a kernel with equations, its equations are updated too.
                // This kernel is still passed as the model for the dimension update.
                if (Owner is ModelKernel submodelOfResolutionSite && submodelOfResolutionSite is { Equations: { } })
                {
                    CheckAndUpdateMissingVariablesOrParameters(variableParameterName, submodelOfResolutionSite.Equations);
                }
            }
        }

        private void CheckAndUpdateMissingVariablesOrParameters(string variableParameterName, List<IEquation> equations)
        {
            // The foreach casts each IEquation to Equation, so every entry must be an Equation.
            foreach (Equation equation in equations)
            {
                var missingVariableNames = equation.GetMissingVariableNames(variableParameterName);
                if (missingVariableNames != null)
                {
                    foreach (var missingVariableName in missingVariableNames)
                    {
                        equation.UpdateVariableDimension(missingVariableName, this);
                    }
                }
            }
        }

        #region MyRegion

        /// <inheritdoc />
        public ISimObject GetChildByName(string childName)
        {
            // Ignores the success flag and returns whatever the out value holds.
            TryGetChildByName(childName, out ISimObject sourceObject);
            return sourceObject;
        }

        #endregion

        /// <inheritdoc />
        public ISimObject GetChildByHandle(long handle) => ((ISimObject)GetFlowsheet()).GetChildByHandle(handle);

        /// <inheritdoc />
        public Dictionary<string, double>
            GetGraphicalDoubles(string graphicObjectName = "ParentCanvas") =>
            ((IModelInstance)container).GetGraphicalDoubles(graphicObjectName);

        /// <inheritdoc />
        public Dictionary<string, string>
            GetGraphicalStrings(string graphicObjectName = "ParentCanvas") =>
            ((IModelInstance)container).GetGraphicalStrings(graphicObjectName);

        /// <inheritdoc />
        public string GetModelTypeDeletedTooltip() => container.GetModelTypeDeletedTooltip();

        /// <inheritdoc />
        public void RenameDefaultInTypeParameters(string oldSimName, string newSimName)
        {
            // Only fluid-type, curve-type and model-type parameters hold default values that name
            // other simulation objects. Other parameter kinds are left untouched.
            if (Parameters != null)
            {
                foreach (var instanceParameter in Parameters)
                {
                    if (instanceParameter is FluidTypeParameter or CurveTypeParameter or ModelTypeParameter)
                    {
                        ((IParameterInstance)instanceParameter).RenameDefaultValue(oldSimName, newSimName);
                    }
                }
            }

            // Recurses into every submodel so that nested defaults are renamed as well. Unlike
            // Parameters, Models is not null-checked here.
            foreach (var item in Models)
            {
                item.RenameDefaultInTypeParameters(oldSimName, newSimName);
            }
        }

        /// <inheritdoc />
        public bool IgnoreFirstSave { get; set; }

        /// <inheritdoc />
        public IList<VariableReference> VariableReferences { get; }
        #endregion

        public IEnumerable<ModelBase> ImmediateSubmodels
        {
            get;
        }

        [Obsolete("Perf: IReadOnlySimObjectDictionary should not be used anymore")]
        public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary { get; }

        [Obsolete("Perf: IReadOnlySimObjectDictionary should not be used anymore")]
        public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary { get; }

        /// <summary>
        /// This kernel reports no array elements through this property.
        /// </summary>
        public IEnumerable<IModelBase> AllArrayElements => null;

        /// <summary>
        /// The purpose of this method is to copy port graphical position from the given graphical object such as template file, resource library file etc.
        /// </summary>
        /// <param name="source">Graphical object from template file or resource library</param>
        /// <param name="lookUpKey">unique name for port position storage</param>
        public void
            UpdatePortPositions(IGraphicalObject source, string lookUpKey)
        {
            // Returns without changes when the source has no stored points under the key.
            if (!source.PortsData.TryGetValue(lookUpKey, out var pointsDefinition))
            {
                return;
            }

            foreach (var port in Ports)
            {
                // Ports without a "ParentCanvas" graphic are skipped.
                if (!port.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out var canvasObject))
                {
                    continue;
                }
                // Matches points to ports by exact, case-sensitive name. The first match wins.
                var portPoint = pointsDefinition.FirstOrDefault(p => p.Name == port.Name);
                if (portPoint == null)
                {
                    continue;
                }
                canvasObject.SetDValue("X", portPoint.X);
                canvasObject.SetDValue("Y", portPoint.Y);
                port.Orientation = portPoint.Orientation;
                // Multiple ports also carry a second end point and a point-port flag. The flag is
                // stored as the bool's string form.
                if (port.IsMultiple)
                {
                    canvasObject.SetDValue("X2", portPoint.X2);
                    canvasObject.SetDValue("Y2", portPoint.Y2);
                    canvasObject.SetSValue("IsPointPort", portPoint.IsPointPort.ToString());
                }
                // Increments the revision so that the port's position change is marked.
                port.Revision++;
            }
        }

        /// <inheritdoc />
        public void DisconnectPortGraphic(Simulation sim, bool removePortElement, ModelKernel otherPortModelKernel,
            Connector connector)
        {
            // A single port clears its connection graphics itself. A multiple port instead removes
            // one of its elements.
            if (!IsMultiple)
            {
                GetGraphicalObject("ParentCanvas")?.DoublesDictionary.Remove("TargetPortLength");
                // Clears the connector id only when the count is decremented, so the id stays set
                // for a non-matching wall connector.
                if (CanDecrementConnectionCount(connector))
                {
                    ((Port)container).DecrementConnectionCount(sim, Name);
                    ConnectorId = -1;
                }

                // Increments the revisions of both this element and its container port, whether or
                // not the count changed.
                Revision++;
                ((Port)container).Revision++;
                return;
            }
            // Removes the element only when asked to and when the simulation still holds this
            // object's handle.
            if (removePortElement && sim.PrimaryKeyDictionary.ContainsHandle(ObjectId))
            {
                PortSvc.RemovePortElement((Port)container, sim, Index);
            }
        }
        /// <summary>
        /// Gets the named fluid type parameter from this model or any owning model
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public FluidTypeParameter
            GetFluidTypeParameter(string parameterName)
        {
            List<AbstractParameterXHandle>
            parms = FindParameters(parameterName, null, null, null);
            // Takes the first match only. Returns null when nothing matches or when that match is
            // not a fluid type parameter.
            return (parms.Count > 0) ? parms[0].Param as FluidTypeParameter : null;
        }

        /// <summary>
        /// Searches the array elements of the first SubmodelCount submodels and then the first
        /// PortCount ports, without recursing. Submodels take precedence over ports, and the first
        /// case-insensitive match wins.
        /// </summary>
        public ModelKernel GetModelKernelByName(string name)
        {
            ModelKernel result;
            for (int i = 0; i < SubmodelCount; i++)
            {
                Submodel submodel = Models[i];
                result = InternalGetModelKernelByName(name, submodel.Arr.Element);
                if (result != null)
                {
                    return result;
                }
            }

            for (int i = 0; i < PortCount; i++)
            {
                Port port = Ports[i];
                result = InternalGetModelKernelByName(name, port.Arr.Element);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }


        /// <summary>
        /// A null element array counts as no match.
        /// </summary>
        private static ModelKernel InternalGetModelKernelByName(string name, ModelKernel[] elements)
        {
            if (elements != null)
            {
                foreach (var element in elements)
                {
                    if (element.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return element;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Without a wall connector id, decrementing is always allowed. With one, it is allowed
        /// only when this element's connector is the one being removed. For example, with
        /// ConnectorId 12, a target with id 12 gives true and one with id 9 gives false.
        /// </summary>
        private bool CanDecrementConnectionCount(Connector targetConnector)
        {
            if (WallPortConnectorId == -1)
            {
                return true;
            }

            return ConnectorId != -1 && targetConnector.ObjectId == ConnectorId;
        }


        /// <summary>
        /// Adds only non-null elements whose text content is non-empty, so an element holding
        /// attributes alone is dropped.
        /// </summary>
        private void AddXmlElements(XContainer element, XElement xmlElementAdd)
        {
            if (xmlElementAdd is not null && !string.IsNullOrEmpty(xmlElementAdd.Value))
            {
                element.Add(xmlElementAdd);
            }
        }

        /// <summary>
        /// A lazy iterator. Model references are yielded as the Submodel itself, while other
        /// submodels yield their array elements. A null element array yields nothing.
        /// </summary>
        public IEnumerable<IModelBase> GetAllSubmodels()
        {
            foreach (var submodel in Models)
            {
                if (submodel.IsModelReference())
                {
                    yield return submodel;
                    continue;
                }

                if (submodel.Arr.Element != null)
                {
                    foreach (var arrayItem in submodel.Arr.Element)
                    {
                        yield return arrayItem;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a new instance name based on the model type and naming data already defined in that model
        /// type.
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        private string
            GetNextExtendedSubmodelName(ILmModelBase modelType, string name = null)
        {
            // A requested name that is free is returned without a numeric suffix.
            string instanceName = null;
            if(!string.IsNullOrEmpty(name) && !IsSubmodelNameInUse(name))
                return name;

            // When the type has no starting number, the bare prefix is tried first. If it is
            // taken, GetUniqueName numbers it from 1, so "P" becomes "P1" or the next free number.
            if (!modelType.NameStartingNumber.HasValue)
            {
                instanceName = string.IsNullOrEmpty(modelType.NamePrefix) ? ((ISimObject)modelType).Name : modelType.NamePrefix;


                if (!IsSubmodelNameInUse(instanceName))
                {
                    return instanceName;
                }
            }

            // When the type has a starting number, instanceName is still null here. GetUniqueName
            // therefore takes its prefix branch and starts counting at NameStartingNumber.
            return GetUniqueName(modelType, instanceName);
        }



        /// <summary>
        /// Rebuilds the full name set on every call.
        /// </summary>
        private bool IsSubmodelNameInUse(string instanceName) =>
            CreateAllValidNameHashset().Contains(instanceName) || this.GraphicalContainer.IsNameInUse(instanceName);

        /// <summary>
        /// Recursively browses all submodels in the simulation starting with the top model.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IModelInstance> DeepFirstBrowseOnlySubmodels
        {
            get
            {
                // Yields the results as a pre-order, depth-first walk. Siblings come in SequenceId
                // order, and each model is followed by all of its descendants before its next
                // sibling. Every model must be a ModelKernel for the recursive cast.
                foreach (IModelBase submodel in GetAllModels().OrderBy(a => ((ISimObject)a).SequenceId))
                {
                    yield return submodel;
                    foreach (var subitem in ((ModelKernel)submodel).DeepFirstBrowseOnlySubmodels)
                    {
                        yield return subitem;
                    }
                }
            }
        }

        /// <summary>
        /// Lists all submodels first and only then the recursive port instances, so ports do not
        /// appear between their models.
        /// </summary>
        public IEnumerable<IModelInstance> DeepFirstBrowseSubmodels =>
            DeepFirstBrowseOnlySubmodels.Concat(AllPortInstancesRecursive);

        /// <summary>
        /// Check submodel paths for nested arrays, max 1 permitted.
        /// Example: MyArray[1].SubArray[1]NotPermitted
        /// </summary>
        /// <returns></returns>
        public bool IsSubmodelAnArrayOfArrayElement()
        {
            // Walks this kernel and its kernel owners, counting levels that are array elements.
            // The walk stops as soon as the count passes the limit. MyArray[1].SubArray[1] counts
            // two levels and returns true.
            const int arrayNestingLimit = 1;
            var       nestedArrayCount  = 0;

            for (ModelKernel currentModel = this;
                 currentModel != null && nestedArrayCount <= arrayNestingLimit;
                 currentModel = currentModel.Owner as ModelKernel)
            {
                if (currentModel.IsArrayElementInSubmodelsContainer())
                {
                    nestedArrayCount++;
                }
            }

            return nestedArrayCount > arrayNestingLimit;
        }

        /// <summary>
        /// Immediate Container of instance is Submodel and it is an Array, i.e.
        /// is an inner subModel of an Array subModel ?
        /// </summary>
        /// <returns></returns>
        private bool IsArrayElementInSubmodelsContainer()
        {
            var result = false;
            // Once the owner is a kernel, the container must be a Submodel, or the casts throw. An
            // array with no elements does not count.
            if (Owner is ModelKernel &&
                ((Submodel)container).IsArray() &&
                  ((Submodel)container).AllArrayElements.Any())
            {
                result = true;
            }

            return result;
        }

        public bool IsSelfOrAnyOwnerModelAnArrayElement()
        {
            var result = false;
            // Checks this kernel first, then climbs the kernel owners and stops at the first one
            // that is an array element.
            if (IsArrayElementInSubmodelsContainer())
            {
                result = true;
            }
            else
            {
                ModelKernel localOwner = Owner as ModelKernel;
                while (localOwner != null)
                {
                    if (localOwner.IsArrayElementInSubmodelsContainer())
                    {
                        result = true;
                        break;
                    }

                    localOwner = localOwner.Owner as ModelKernel;
                }
            }

            return result;
        }

        public void UpdateEquationsOnAddingNewVariable(string variableName)
        {
            if (Equations != null)
            {
                foreach (Equation equation in Equations)
                {
                    // Updates only equations whose template's solution equation lists the new
                    // variable name. Equations without a template are skipped.
                    if (equation.GetTemplate() != null && ((ILmEquation)equation.GetTemplate()).SolnEquation.VarNamesInEquation.Contains(variableName))
                    {
                        equation.UpdateVariableDimension(variableName, this);
                    }
                }
            }
        }

        /// <summary>
        /// Text accumulated by ValidateCustomMessages for this kernel alone. Descendants keep their
        /// own texts.
        /// </summary>
        public string CustomWarningMessage { get; set; }
        public string CustomErrorMessage { get; set; }

        /// <summary>
        /// Returns true if this kernel or any nested submodel has a non-empty error text. Recursion
        /// goes through GetAllModels.
        /// </summary>
        public bool HasCustomErrorMessage
        {
            get
            {
                return !string.IsNullOrEmpty(CustomErrorMessage) ||
                       GetAllModels().Any(submodel => ((ModelKernel)submodel).HasCustomErrorMessage);
            }
        }
        /// <summary>
        /// The same recursive check as the error flag, applied to warning texts.
        /// </summary>
        public bool HasCustomWarningMessage
        {
            get
            {
                return !string.IsNullOrEmpty(CustomWarningMessage) ||
                       GetAllModels().Any(submodel => ((ModelKernel)submodel).HasCustomWarningMessage);
            }
        }

        /// <summary>
        /// Submodels are validated before this kernel's own texts are reset. This order means a
        /// parent's reset never touches a child's results.
        /// </summary>
        public virtual void ValidateCustomMessages()
        {
            ValidateCustomMessagesModelInstances();
            ResetCustomMessages();

            // Without a source type, or with no message types, the texts stay empty.
            if (SourceModelType == null || ((LmModelBase)SourceModelType).CustomMessageTypeDictionary.Count == 0)
            {
                return;
            }

            var modelFlattenName = GetSubmodelFullName();
            BuildCustomErrorsWarnings(modelFlattenName);
            RemoveNewLineInCustomMessages();
        }

        private void ValidateCustomMessagesModelInstances()
        {
            foreach (ModelKernel submodel in GetAllModels())
            {
                submodel.ValidateCustomMessages();
            }
        }

        private void ResetCustomMessages()
        {
            CustomErrorMessage = string.Empty;
            CustomWarningMessage = string.Empty;
        }

        private void BuildCustomErrorsWarnings(string modelFlattenName)
        {
            // Messages are appended in SequenceId order. OrderBy is stable, so equal ids keep
            // their dictionary order.
            foreach (CustomMessageType customMessage in SourceModelTypeCustomMessagesBySequenceId())
            {
                BuildCustomErrorsWarningsForMessage(customMessage, modelFlattenName);
            }
        }
        /// <summary>
        ///     Build flattened, custom errors/warnings for specific instance if follow
        ///     following conditions are met:
        ///     (i) Equation, that is attached to this custom message, is true 
        ///     (ii) Condition, that is assigned to this custom message is true(only if custom message condition
        ///     instance parameter is set)
        /// </summary>
        public void
        BuildCustomErrorsWarningsForMessage(CustomMessageType customMessage, string modelFlattenName)
        {
            if (EvaluateCustomMessage(customMessage))
            {
                // The severity must equal "Error" or "Warning" exactly. Any other value is ignored
                // even when the message evaluates true.
                switch (customMessage.Severity)
                {
                    case "Error":
                        CustomErrorMessage += FormatCustomMessage(modelFlattenName, customMessage);
                        return;
                    case "Warning":
                        CustomWarningMessage += FormatCustomMessage(modelFlattenName, customMessage);
                        return;
                }
            }
        }

        private IOrderedEnumerable<CustomMessageType> SourceModelTypeCustomMessagesBySequenceId()
        {
            // Both casts assume the source type is an LmModelBase.
            return ((LmModelBase)SourceModelType).CustomMessageTypeDictionary.OrderBy(c => c.SequenceId);
        }

        private void RemoveNewLineInCustomMessages()
        {
            if (!string.IsNullOrEmpty(CustomErrorMessage))
            {
                // Cuts the text at its last CRLF, removing that separator and anything after it.
                CustomErrorMessage = CustomErrorMessage.Remove(CustomErrorMessage.LastIndexOf("\r\n", StringComparison.OrdinalIgnoreCase));
            }

            if (!string.IsNullOrEmpty(CustomWarningMessage))
            {
                CustomWarningMessage =
                    CustomWarningMessage.Remove(CustomWarningMessage.LastIndexOf("\r\n", StringComparison.OrdinalIgnoreCase));
            }
        }

        private static string FormatCustomMessage(string modelFlattenName, CustomMessageType customMessage)
        {
            // A dot past the first character means the kernel is nested, so the submodel format
            // with the full path is used. An empty or undotted name gets the plain format.
            if (modelFlattenName.IndexOf('.') > 0)
            {
                return StringResources.CustomMessageFormatSubmodel.FormatWith(modelFlattenName, customMessage.Name, customMessage.Message);
            }
            return StringResources.CustomMessageFormat.FormatWith(customMessage.Name, customMessage.Message);
        }

        private bool EvaluateCustomMessage(CustomMessageType customMessage)
        {
            // Defaults to false, so a missing function, a template error, an excluded condition or
            // a null parameter map all suppress the message.
            bool evaluationResult = false;
           
            if(customMessage.Function != null && !customMessage.HasTemplateError && IncludeCustomMessage(customMessage))
            {
                Dictionary<string, ISimObjectInConditionExpressions> parameterMap = Condition.CreateParameterDictionary(null, this, customMessage, null, out List<(IConditionInstance, bool)> conditionNameUpdates);
                if (parameterMap != null)
                {
                    // Any exception from the compiled function counts as false rather than
                    // stopping validation of the remaining messages.
                    try
                    {
                        evaluationResult = customMessage.Function(parameterMap);
                    }
                    catch
                    {
                        evaluationResult = false;
                    }
                }
            }
            return evaluationResult;
        }

        private bool IncludeCustomMessage(CustomMessageType customMessage)
        {
            // A message without a condition name is always included. Otherwise the named condition
            // must exist and be true.
            if(string.IsNullOrEmpty(customMessage.ConditionName))
            {
                return true;
            }

            IConditionInstance condition = FindConditionInstance(customMessage.ConditionName);
            if (condition != null && condition.Value)
            {
                return true;
            }

            return false;
        }

        #endregion

    }
}
