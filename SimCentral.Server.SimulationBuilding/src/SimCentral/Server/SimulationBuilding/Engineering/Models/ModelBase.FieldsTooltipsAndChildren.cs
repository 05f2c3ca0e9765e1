/*
 * Provides a model's naming, error and missing-type status, tooltip text, child creation and
 * removal, and enumeration of its child collections. Status flags flow upward through owners. A
 * change to ModelTypeMissing makes the owning ModelBase rescan its submodels and ports and set its
 * own flag, and the climb stops at the first level whose value does not change. Setting
 * ErrorDueToConnectedParameters is passed on to every ModelBase owner up the chain. The dotted
 * full name is cached against the shared SimNameCacheControl, whose Revision the last-name setter
 * increments. Removing a submodel walks DeletedChildrenList to release externals, update totalized
 * records and drop every descendant key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase, IModelType
    {
        public override string OriginalSubmodelLastName
        {
            // Falls back to Name when no separate submodel name is stored, so a null submodelName
            // means "same as Name".
            get { return submodelName ?? Name; }
            set
            {
                // Compares with the stored field, not the getter, so setting a value equal to Name
                // while the field is already null still runs the reset below.
                if (submodelName == value)
                {
                    return;
                }
                // A value equal to Name is stored as null so the getter keeps following Name. For
                // example, with Name "P1", setting "P1" stores null and setting "Feed" stores
                // "Feed".
                SubmodelName = (value != Name) ? value : null;
                // Cached submodel full names are built from this name, so they are reset.
                SimNameCacheControl.Revision++;
                // Solver variable names are refreshed after the cache revision changes, so they
                // are rebuilt from the new name.
                kernel.UpdateSolverVariableNames();
            }
        }

        private string GetOriginalSubmodelFullName()
        {
            // Avoid recursive string append, because each level will not only construct a string (NOT super expensive)
            // with memory copy but also create substring operation (which is super expensive)
            var stack = new Stack<string>();
            // The loop body runs once. It pushes this model's last name and then, when there is an
            // owner, pushes the owner's complete dotted name (itself cached) and stops. Without an
            // owner, curr becomes null and the loop ends.
            ModelBase curr = this;
            do
            {
                // This uses submodelName ?? Name, like the diagnostic branch of
                // OriginalSubmodelFullName.
                stack.Push(curr.submodelName ?? curr.Name);
                if (curr.Owner != null)
                {
                    stack.Push(curr.Owner.OriginalSubmodelFullName);
                    break;
                }
                curr = (ModelBase)curr.Owner;
            } while (curr != null);
            // The builder comes from a pool and is returned by ToStringAndFree, so it must not be
            // used after the return below.
            PooledStringBuilder pb = PooledStringBuilder.GetInstance();
            var builder = pb.Builder;
            // The stack always holds at least one entry here, because the first pass always pushes
            // a name, so Pop never runs on an empty stack.
            while (true)
            {
                // Pops in reverse push order, so the owner's path comes first. With owner path
                // "Plant.Unit" and last name "Pump1" the result is "Plant.Unit.Pump1". A model
                // with no owner yields just its last name, with no dot.
                string s = stack.Pop();
                builder.Append(s);
                if (stack.Count == 0)
                {
                    break;
                }
                builder.Append('.');
            }
            return pb.ToStringAndFree();
        }

        public override string OriginalSubmodelFullName
        {
            get
            {
                // With this diagnostic flag on, the name is rebuilt recursively on every call and
                // the cache is bypassed, giving the same dotted result as the cached path.
                if (LogUtilities.DiagCodeOptimizationOff2.IsDiagnosticFlagsOn)
                {
                    var submodelLastName = submodelName ?? Name;
                    if (Owner != null)
                    {
                        return string.Join(".", Owner.OriginalSubmodelFullName, submodelLastName);
                    }
                    return submodelLastName;
                }
                else
                {
                    // HandleReset receives the shared cache control by reference before the cached
                    // Name is read. This is the point where an incremented Revision can clear a
                    // stale name.
                    OriginalSubmodelFullNameCache.HandleReset(ref SimNameCacheControl);
                    // A null cached name is computed once and stored, so later reads at the same
                    // revision reuse the string.
                    return OriginalSubmodelFullNameCache.Name ?? (OriginalSubmodelFullNameCache.Name = GetOriginalSubmodelFullName());
                }
            }
        }

        #region Serialized Fields

        public bool HasMultiplePortSwitch { get; set; }

        public string CanvasBackgroundColor { get; set; }

        public static string ImplementationTypes
        {
            get
            {
                // Builds the string from the ModelImplementationType enum through CommonUtilities.
                // It is computed on each access and does not depend on any instance.
                return CommonUtilities.GetEnumSourceStrings<ModelImplementationType>();
            }
        }

        public static string DirectionTypes
        {
            get
            {
                return CommonUtilities.GetEnumSourceStrings<DirectionType>();
            }
        }

        public string RequiredLicenseName { get; set; }

        public bool ModelTypeDeleted
        {
            // The setter always recomputes ModelTypeMissing, even when the value is unchanged. A
            // missing type is therefore either this model's own deleted type or a missing type
            // among its children.
            get { return modelTypeDeleted; }
            set
            {
                if (modelTypeDeleted != value)
                {
                    modelTypeDeleted = value;
                }
                ModelTypeMissing = modelTypeDeleted || childrenModelTypeMissing;
            }
        }

        public bool ExtensionModel { get; set; }

        public string ErrorDueToConnectedParameters
        {
            get { return errorDueToConnectedParameters; }
            set
            {
                // Stored with no equality check, so every assignment notifies the owner. The owner
                // recomputes its own value, and that assignment repeats the notification up to the
                // first owner that is not a ModelBase.
                errorDueToConnectedParameters = value;
                (Owner as ModelBase)?.UpdateOwnerChildrenDifferentFluidTypesToPort();
            }
        }
        public void UpdateOwnerChildrenDifferentFluidTypesToPort()
        {
            // Submodels are checked before ports, and connectors only when neither has an error,
            // so the first error found in that order wins. The `as ModelBase` applies to the port
            // result, letting both sides of ?? share one type.
            var mismatchError = ModelInstanceDictionary.FirstOrDefault(m => !string.IsNullOrEmpty(m.ErrorDueToConnectedParameters)) ??
                PortInstanceDictionary.FirstOrDefault(m => !string.IsNullOrEmpty(m.ErrorDueToConnectedParameters)) as ModelBase;

            if (mismatchError == null)
            {
                mismatchError = ModelConnectorDictionary.FirstOrDefault(m => !string.IsNullOrEmpty(m.ErrorDueToConnectedParameters));
            }
            // A null result clears this model's error once no child reports one. Assigning through
            // the property also passes the change on to this model's owner.
            ErrorDueToConnectedParameters = mismatchError?.ErrorDueToConnectedParameters;
        }

        public bool HasDynamicConnectionError
        {
            get
            {
                // Looks only at this model and its direct submodel instances. Ports, connectors
                // and deeper levels are not checked here.
                return DynamicConnectionError != null || ModelInstanceDictionary.Any(m => m.DynamicConnectionError != null);
            }
        }
        public string DynamicConnectionError { get; set; }

        public bool ModelTypeDeletedSave { get; set; }

        public bool HasFluidMixed
        {
            // Reads the backing field, so it reflects the latest value assigned through
            // ErrorDueToConnectedParameters, including values pulled up from children.
            get { return !string.IsNullOrEmpty(errorDueToConnectedParameters); }
        }

        public bool ModelTypeMissing
        {
            get { return modelTypeMissing; }
            set
            {
                // The owner is notified only on a real change. This is what stops the upward
                // propagation once a level's state already matches.
                if (modelTypeMissing != value)
                {
                    modelTypeMissing = value;
                    UpdateOwnerChildrenModelTypeMissing();
                }
            }
        }

        public IEnumerable<string> MissingModelTypes
        {
            get
            {
                // The license branch takes precedence over the deleted branch: a model with a
                // required license name reports only the unlicensed entry for itself, even if its
                // type is also deleted.
                if (!string.IsNullOrEmpty(RequiredLicenseName) && modelType != null)
                {
                    CalnoRa.Lic.Id licId;
                    // The license id is looked up by the library name, taken as the first name of
                    // the primary key, and falls back to Lic.Id.None when that library has no
                    // entry.
                    licId = (LibManager.LicenseOfLibrary.TryGetValue(ModelTypePrimaryKey.FirstName, out licId)) ? licId : CalnoRa.Lic.Id.None;
                    string licName;
                    licName = (LicensingMetadata.DisplayNameOfLicense.TryGetValue(licId, out licName)) ? licName : string.Empty;
                    // The entry is three tab-separated fields: the word Unlicensed, the license
                    // display name (empty when not found), and the model type's full name.
                    yield return $"Unlicensed\t{licName}\t{modelType.FullName}";
                }
                else if (modelTypeDeleted && modelType != null)
                {
                    // For a deleted type, a fluid-related name from ModelCompileMethods is
                    // preferred, with the type's full name as the fallback when it returns null.
                    var compiledFluidName = ModelCompileMethods.GetMissingFluidNameForModelAssociatedWithFluidType(Owner as ModelBase, ModelTypeParameter);
                    yield return compiledFluidName ?? modelType.FullName;
                }
                // Union removes repeated children before recursing. Each submodel and port then
                // adds its own entries, so the sequence covers the whole subtree, this model's
                // entry first.
                foreach (var name in ModelInstanceDictionary.Union(PortInstanceDictionary)
                    .SelectMany(model => model.MissingModelTypes))
                {
                    yield return name;
                }
            }
        }

        public void UpdateChildrenModelTypeMissing()
        {
            // Any missing child, whether submodel, port or replaceable-model name, makes this flag
            // true. Its setter then folds the result into ModelTypeMissing.
            ChildrenModelTypeMissing = ModelInstanceDictionary.Any(m => m.ModelTypeMissing) ||
                                       PortInstanceDictionary.Any(p => p.ModelTypeMissing) ||
                                       MissingReplaceableModels.Any();
        }

        internal void UpdateOwnerChildrenModelTypeMissing()
        {
            // Runs only when the owner's aggregated flag differs from this model's flag. When the
            // owner already reports a missing child and this one also becomes missing, its
            // replaceable list is left unchanged.
            if (Owner is ModelBase model && model.ChildrenModelTypeMissing != modelTypeMissing)
            {
                if (!string.IsNullOrEmpty(ModelTypeParameter))
                {
                    // The name is removed before it is conditionally added, so a resolved type
                    // drops out and a repeat call does not add a second entry.
                    model.MissingReplaceableModels.Remove(ModelTypeParameter);
                    if (modelTypeMissing)
                    {
                        model.MissingReplaceableModels.Add(ModelTypeParameter);
                    }
                }
                // Rescanning from the owner's side recomputes its aggregate over all children, not
                // just this one, so another still-missing sibling keeps the flag true.
                model.UpdateChildrenModelTypeMissing();
            }
        }

        public bool ChildrenModelTypeMissing
        {
            get
            {
                return childrenModelTypeMissing;
            }
            internal set
            {
                if (value != childrenModelTypeMissing)
                {
                    childrenModelTypeMissing = value;
                    // Recomputes from the deleted flag and the new children flag. That can trigger
                    // the next owner's update through the ModelTypeMissing setter.
                    ModelTypeMissing = ModelTypeDeleted || childrenModelTypeMissing;
                }
            }
        }

        public IEnumerable<IExternal> Externals
        {
            get { return externals; }
        }

        public ItemTypes SubmodelType
        {
            get
            {
                // Replaceable submodels report ExtensionContainer. Every other implementation
                // reports the ordinary item type.
                if (Implementation == ModelImplementationType.ReplaceableSubmodel)
                {
                    return ItemTypes.ExtensionContainer;
                }
                else
                {
                    return ItemType;
                }
            }
        }

        public bool HasFluidTypeMissing
        {
            // Null and empty lists both count as "nothing missing".
            get { return (missingFluidTypes != null) && (missingFluidTypes.Count != 0); }
        }

        public int MissingFluidTypesCount
        {
            get { return missingFluidTypes?.Count ?? 0; }
        }
        public IList<NameKey> MissingFluidTypes
        {
            // Can be null when no missing fluid list exists. Callers that only need a count should
            // use MissingFluidTypesCount, which maps null to 0.
            get { return missingFluidTypes; }
        }        

        public bool HasCurveTypeMissing
        {
            get { return (missingCurveTypes != null) && (missingCurveTypes.Count != 0); }
        }

        public int SuppressedPropagationFluidTypesCount
        {
            get { return suppressedPropagationFluidTypes?.Count ?? 0; }
        }

        public int SuppressedPropagationCurveTypesCount
        {
            get { return suppressedPropagationCurveTypes?.Count ?? 0; }
        }

        public int SuppressedPropagationModelTypesCount
        {
            get { return suppressedPropagationModelTypes?.Count ?? 0; }
        }

        public NameKey SuppressedPropagationCurveType
        {
            // Returns only the first pending type, or null when there is none. The tooltip methods
            // below use the count to tell the single case from several.
            get { return suppressedPropagationCurveTypes?.FirstOrDefault(); }
        }
        public NameKey SuppressedPropagationModelType
        {
            get { return suppressedPropagationModelTypes?.FirstOrDefault(); }
        }
        public NameKey SuppressedPropagationFluidType
        {
            get { return suppressedPropagationFluidTypes?.FirstOrDefault(); }
        }

        #endregion

        #region Unserailized global getters

        #region Tooltips for UI

        /// <summary>
        /// Select the deepest Dynamic Connection Error for the Tooltip for UI.
        /// </summary>
        public string GetDynamicConnectionErrorForTooltip()
        {
            // The model's own error is returned as is and takes precedence over any submodel
            // error.
            string str = DynamicConnectionError;
            if (str == null)
            {
                // the child errors are always listed more specifically
                foreach (ModelBase submodel in ModelInstanceDictionary)
                {
                    if (submodel.DynamicConnectionError != null)
                    {
                        // Only the first erroring direct submodel is reported, suffixed with this
                        // model's name. For example, a submodel error "Port mismatch" in model
                        // "Tank1" gives "Port mismatch in Tank1".
                        str = submodel.DynamicConnectionError + " in " + Name;
                        break;
                    }
                }
            }
            return str;
        }

        public string GetModelTypeDeletedTooltip()
        {
            string GetModelTypeDeletedTooltipForRepLib(string libName)
            {
                // The message depends only on whether a required license name is set. The library
                // name always comes from the caller.
                return (!string.IsNullOrEmpty(RequiredLicenseName))
                    ? string.Format(CultureInfo.InvariantCulture,
                                    "Model type {0} inaccessible in unlicensed Library {1}.  Acquire the following license: {2}", ModelTypePrimaryKey.LastName, libName, RequiredLicenseName)
                    : string.Format(CultureInfo.InvariantCulture,
                                    "Model type {0} not found in the Repository Library {1}.", ModelTypePrimaryKey.LastName, libName);
            }
            string GetModelTypeDeletedTooltipForSimLib(string libName)
            {
                return string.Format(CultureInfo.InvariantCulture,
                                     "Model type {0} not found in the {1} Simulation Library.", ModelTypePrimaryKey.LastName, libName.Split('.').ElementAt(0));
            }
            // The model type path, without its last dotted segment, is split on ':'. For example,
            // "Lib:Pumps.Centrifugal" gives the path "Lib:Pumps" and the parts "Lib" and "Pumps",
            // which select the repository wording.
            string[] firstTwo = GetLibraryPath().Split(':').ToArray();
            if (firstTwo.Length >= 2)
            {
                string root = firstTwo.ElementAt(0);
                string libName = firstTwo.ElementAt(1);
                return root == "Lib" ? GetModelTypeDeletedTooltipForRepLib(libName) : GetModelTypeDeletedTooltipForSimLib(libName);
            }
            // A path with no ':' yields a single part and therefore this fixed text.
            return "Disconnected";
        }

        //Summarize the FluidTypes TooltipMessage in the model container
        public string GetFluidTypeMissingTooltip()
        {
            return GetTooltip(missingFluidTypes,"Fluid");
        }

        /// <summary>
        /// Shared by the fluid and curve tooltips. The type argument only fills the leading word of
        /// each line.
        /// </summary>
        private static string GetTooltip(IList<NameKey> missingTypes,string type)
        {
            if (missingTypes == null)
            {
                // A null list gives an empty string. An empty list also gives an empty string,
                // because Join has nothing to join.
                return string.Empty;
            }
            else
            {
                return String.Join("\n", missingTypes.Select(
                    missingType =>
                    {
                        // The first original level is used as the library name, so each key is
                        // expected to have at least one level. ElementAt throws on an empty
                        // sequence.
                        string libName = missingType.OriginalLevels.ElementAt(0);
                        string typeName = missingType.LastName;
                        // The repository namespace selects the repository wording. Every other
                        // namespace falls back to the simulation-library wording.
                        string text = (missingType.keyNamespace == NamespaceKey.KeyNamespace.Repository) ? "{0} type {1} not found in the Repository Library {2}." : "{0} type {1} not found in the {2} Simulation Library.";
                        return string.Format(CultureInfo.InvariantCulture, text, type, typeName, libName);
                    }));
            }
        }

        public string MissingCurveTypeTooltip
        {
            get { return GetTooltip(missingCurveTypes,"Curve"); }
        }

        #endregion

        public string GetSuppressedPropagationFluidTypeTooltip()
        {
            // With more than one pending fluid type, a generic message replaces the per-type text.
            // Exactly one produces the detailed message and none produces an empty string.
            if (SuppressedPropagationFluidTypesCount > 1)
            {
                return "Multiple fluid types are having pending propagation.";
            }
            var suppressedPropagationType = SuppressedPropagationFluidType;
            if (suppressedPropagationType == null)
            {
                return string.Empty;
            }
            // The library comes from the first original level and the name from the last name, in
            // the same way as the missing-type tooltips.
            string libName = suppressedPropagationType.OriginalLevels.ElementAt(0);
            string typeName = suppressedPropagationType.LastName;
            string text = "Fluid {0} in {1} library has changes that will be applied at the next simulation solve.";
            return string.Format(CultureInfo.InvariantCulture, text, typeName, libName);
        }

        public string GetSuppressedPropagationCurveTypeTooltip()
        {
            // Same rule as the fluid tooltip: more than one pending type gives the generic text,
            // one gives the detailed text, none gives an empty string.
            if (SuppressedPropagationCurveTypesCount > 1)
            {
                return "Multiple curve types are having pending propagation.";
            }
            var suppressedPropagationType = SuppressedPropagationCurveType;
            if (suppressedPropagationType == null)
            {
                return string.Empty;
            }
            string libName = suppressedPropagationType.OriginalLevels.ElementAt(0);
            string typeName = suppressedPropagationType.LastName;
            string text = "Curve {0} in {1} library has changes that will be applied at the next simulation solve.";
            return string.Format(CultureInfo.InvariantCulture, text, typeName, libName);
        }

        public string GetSuppressedPropagationModelTypeTooltip()
        {
            // Same three-way choice as the fluid and curve tooltips, applied to pending model
            // types.
            if (SuppressedPropagationModelTypesCount > 1)
            {
                return "Multiple model types are having pending propagation.";
            }
            var suppressedPropagationType = SuppressedPropagationModelType;
            if (suppressedPropagationType == null)
            {
                return string.Empty;
            }
            string libName = suppressedPropagationType.OriginalLevels.ElementAt(0);
            string typeName = suppressedPropagationType.LastName;
            string text = "Model {0} in {1} library has changes that will be applied at the next simulation solve.";
            return string.Format(CultureInfo.InvariantCulture, text, typeName, libName);
        }

        private string GetLibraryPath()
        {
            // Drops only the final dotted segment. A type with no dot becomes an empty path, which
            // then yields the "Disconnected" tooltip.
            var modelTypeParts = ModelType.Split('.');
            var filePathParts = modelTypeParts.Take(modelTypeParts.Length - 1);
            return string.Join(".", filePathParts);
        }

        #endregion

        #region ModelImplementationType Queries

        public bool IsTemplate()
        {
            // Instance and template are exact opposites here, so every implementation type is one
            // or the other.
            return IsTemplateImplementationType(implementation);
        }

        public bool IsInstance()
        {
            return !IsTemplate();
        }

        public static bool IsPort(ModelImplementationType type)
        {
            // Replaceable submodels count as ports, consistent with SubmodelType treating them as
            // extension containers.
            return (type == ModelImplementationType.Port) ||
                   (type == ModelImplementationType.ReplaceableSubmodel);
        }

        public bool IsPort()
        {
            return IsPort(implementation);
        }

        public bool IsConnector()
        {
            return IsConnector(implementation);
        }

        public static bool IsConnector(ModelImplementationType type)
        {
            return (type == ModelImplementationType.Connector);
        }

        #endregion

        #region Adding Children

        public Shape AddShape(string name)
        {
            // The null second argument is passed on to the two-argument overload.
            return AddShape(name, null);
        }

        public IEquation AddEquation(string name, string formula)
        {
            return kernel.AddEquation(name, formula);
        }

        public Parameter AddParameter(string name)
        {
            return kernel.AddParameter(name);
        }

        private void ClearErrorState(IErrorReport child)
        {
            errorState.ClearError(child.ErrorState);
        }

        public Connection AddConnection(string name, string connectionType, RelativeKey connectionFrom,
                                        RelativeKey connectionTo)
        {
            // The trailing false is always passed for connections added through this method.
            return kernel.AddConnection(name, connectionType, connectionFrom, connectionTo, false);
        }

        public ExternalDllInterface AddExternalDllInterface(string name)
        {
            return kernel.AddExternalDllInterface(name);
        }

        public ExternalDllInterface AddExternalDllInterface(string name, string dllName, string className)
        {
            return kernel.AddExternalDllInterface(name, dllName, className);
        }

        public External AddExternalToInstance(ExternalDllInterface dllInfo)
        {
            // Externals are matched by the name of their interface. Adding the same interface
            // twice returns the first External instead of creating a duplicate.
            var existingExternal = externals.Find(e => e.ExternalDllInterfaceInfo.Name == dllInfo.Name);
            if (existingExternal != null)
            {
                return existingExternal;
            }
            // The new External takes the interface's name as its own name, which is what
            // RemoveExternalFromInstance searches on.
            var newExternal = new External(this, dllInfo.Name, dllInfo);
            externals.Add(newExternal);
            return newExternal;
        }

        internal void AddExternalForTesting(SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.External external)
        {
            externals.Add(external);
        }

        internal SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.External GetExternalForTesting(int index)
        {
            return externals[index];
        }

        #endregion

        #region Remove Children

        public void RemoveExternalFromInstance(IExternalDllInterface externalDllInfo)
        {
            // Calls with a null interface are ignored.
            if (externalDllInfo == null || Externals == null)
            {
                return;
            }
            // Matches on the External's own name. An unknown name leaves the list untouched.
            var existingExternal = externals.Find(x => x.Name == externalDllInfo.Name);
            if (existingExternal != null)
            {
                // PreDelete runs while the external is still in the list, before the key
                // dictionary entry and the error state are cleared.
                existingExternal.PreDelete();
                externals.Remove(existingExternal);
                PrimaryKeyDictionary.RemoveItem(existingExternal);
                ClearErrorState(existingExternal);
            }
        }

        public void CreateExternals()
        {
            // Safe to call more than once, because AddExternalToInstance returns existing
            // externals rather than adding duplicates.
            foreach (var dllInfo in ExternalDllInterfaceDictionary)
            {
                AddExternalToInstance(dllInfo);
            }
        }

        #endregion

        #region Child Dictionary Support

        public void AddChild(ISimObject simObject)
        {
            // The kernel registers the child first. The child is then added to the key dictionary
            // it reports for itself.
            kernel.AddChild(simObject);
            simObject.PrimaryKeyDictionary.Add(simObject);
        }

        public ISimObject RenameChild(string oldName, string newName, bool nameCheck = true)
        {
            return kernel.RenameChild(oldName, newName, nameCheck);
        }

        public void RemoveSubModel(ModelBase model)
        {
            // when a submodel is deleted, all children items within it (as far as propogation goes) will thus be deleted as well
            // call this to store the pending changes for deletion at the next solve (they are no longer store within the collection)
            // this needs to be done before the rest of the connections are deleted.  When the variable is tracked, it will always appear to
            // have a mapping, but then it is referenced by an equation and will be deleted possibly out from under the mappings
            // this particular route prevents this since the deletion occurs within primary call chain
            kernel.RemoveModel(model);

            // Vertices are looked up by the submodel's key, so this runs while the model still
            // carries its PrimaryKey.
            RemoveVertexesOfChild(model.PrimaryKey);

            // The submodel's error state is subtracted from this model's aggregated error state.
            ClearErrorState(model);

            // remove all of the extensions associated with this submodel
            foreach (var child in model.DeletedChildrenList())
            {
                // Every yielded child is removed from the deleted model's key dictionary at the
                // end of this loop, whatever its type.
                ModelBase submodel = child as ModelBase;
                if (submodel != null)
                {
                    foreach (var ext in submodel.externals)
                    {
                        if (ext.ExternalEquationSetContainer != null)
                        {
                            // The container is disposed and its known-variables callback cleared,
                            // so nothing keeps calling back into the removed submodel.
                            ext.ExternalEquationSetContainer.Dispose();
                            ext.ExternalEquationSetContainer.GetKnownVariablesForInitialize = null;
                        }
                        model.PrimaryKeyDictionary.RemoveItem(ext);
                    }
                }
                else
                {
                    var variable = child as VariableInstance;
                    if (variable != null)
                    {
                        // Passing false records the variable as no longer totalized.
                        SystemVariableRecorder.RecordTotalizedVariable(variable, false);
                    }
                    else
                    {
                        var equation = child as EquationInstance;
                        if (equation != null)
                        {
                            // Submodel deletion needs to remove equation's totalized status as well
                            equation.RecordTotalizedEquation(true);
                        }
                    }
                }
                model.PrimaryKeyDictionary.RemoveItem(child);
            }
        }

        public void RemovePlot(IPlot plot)
        {
            kernel.RemovePlot(plot);
        }

        #endregion

        #region Deleted Children Handling

        // When a submodel is deleted its items list needs to be passed around, used this list to collect all the objects
        // that are affected by remove a submodel
        private IEnumerable<ISimObject> DeletedChildrenList()
        {
            foreach (var child in Children)
            {
                yield return child;
            }
            foreach (var ext in externals)
            {
                yield return ext;
            }
            // Recursion uses the kernel's dictionaries directly, so every nested level is reached
            // regardless of how Children is overridden.
            foreach (var subModel in kernel.ModelInstanceDictionary)
            {
                foreach (var child in subModel.DeletedChildrenList())
                {
                    yield return child;
                }
            }
            foreach (var subPort in kernel.PortInstanceDictionary)
            {
                foreach (var child in subPort.DeletedChildrenList())
                {
                    yield return child;
                }
            }
            foreach (var subConnector in kernel.ModelConnectorDictionary)
            {
                foreach (var child in subConnector.DeletedChildrenList())
                {
                    yield return child;
                }
            }
        }

        #endregion

        #region All Sub-models

        /// <summary>
        /// Submodels are yielded before ports. Connectors are left out, unlike AllSubmodels.
        /// </summary>
        public IEnumerable<ModelBase> SubmodelsAndPorts
        {
            get
            {
                foreach (ModelBase submodel in ModelInstanceDictionary)
                {
                    yield return submodel;
                }
                foreach (ModelBase port in PortInstanceDictionary)
                {
                    yield return port;
                }
            }
        }

        /// <summary>
        /// The explicit interface member returns the same sequence as the public property.
        /// </summary>
        IEnumerable<IModelBase> IModelBase.AllSubmodels
        {
            get { return AllSubmodels; }
        }

        public IEnumerable<ModelBase> AllSubmodels
        {
            get
            {
                // Lists only one level of children. Callers wanting deeper levels must recurse
                // themselves.
                foreach (ModelBase submodel in ModelInstanceDictionary)
                {
                    yield return submodel;
                }
                foreach (ModelBase port in PortInstanceDictionary)
                {
                    yield return port;
                }
                // The PortConnector loop variable casts each element, so any entry of another type
                // would throw InvalidCastException during enumeration.
                foreach (PortConnector connector in ModelConnectorDictionary)
                {
                    yield return connector;
                }
            }
        }

        #endregion

        #region Misc Key Dictionaries

        /// <summary>
        /// Variables first, then parameters. These are the only child kinds yielded here.
        /// </summary>
        public IEnumerable<IGroupable> GroupableChildren
        {
            get
            {
                foreach (IVariableInstance variable in VariableDictionary)
                {
                    yield return variable;
                }
                foreach (IParameterInstance param in ParameterDictionary)
                {
                    yield return param;
                }
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change the set. DeletedChildrenList uses this property, so an
        /// override also changes what RemoveSubModel clears.
        /// </summary>
        public virtual IEnumerable<ISimObject> Children
        {
            get
            {
                foreach (IVariableInstance variable in VariableDictionary)
                {
                    yield return variable;
                }
                foreach (IParameterInstance param in ParameterDictionary)
                {
                    yield return param;
                }
                foreach (Equation equation in EquationDictionary)
                {
                    yield return equation;
                }
                // Ports are yielded before submodels here, the reverse of SubmodelsAndPorts and
                // AllSubmodels.
                foreach (ModelBase extension in PortInstanceDictionary)
                {
                    yield return extension;
                }
                foreach (ModelBase submodel in ModelInstanceDictionary)
                {
                    yield return submodel;
                }
                foreach (Connection connection in ConnectionDictionary)
                {
                    yield return connection;
                }
                foreach (AbstractCondition condition in ConditionDictionary)
                {
                    yield return condition;
                }
                foreach (ExternalDllInterface ext in ExternalDllInterfaceDictionary)
                {
                    yield return ext;
                }
                // Variable and trend references are read from the kernel, while the other groups
                // use this model's dictionary properties.
                foreach (VariableReference varRef in kernel.VariableReferenceDictionary)
                {
                    yield return varRef;
                }
                foreach (PortConnector connector in ModelConnectorDictionary)
                {
                    yield return connector;
                }
                foreach (Trend trend in TrendDictionary)
                {
                    yield return trend;
                }
                foreach (TrendReference trendref in kernel.TrendReferenceDictionary)
                {
                    yield return trendref;
                }
                // The typed loop variables in this getter cast each element, so a mismatched entry
                // throws only when enumeration reaches its group.
                foreach (Profile profile in ProfileDictionary)
                {
                    yield return profile;
                }
            }
        }

        #endregion
    }
}
