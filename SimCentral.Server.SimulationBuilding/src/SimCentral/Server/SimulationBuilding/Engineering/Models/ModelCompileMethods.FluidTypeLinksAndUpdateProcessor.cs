/*
 * Keeps model variables and submodels in step with the fluid types and model type parameters they
 * refer to during model compile. Link strings of the form "parameter.property" are resolved to a
 * fluid type, and its values become a variable's default value and its min and max defaults. Model
 * type parameters are resolved to library templates, either directly or through a fluid type
 * ("FluidParam.Model"), and missing fluid names get a namespace prefix. ModelUpdatesProcessor
 * walks a model's children and gathers changes into shared collections, then applies them in a
 * fixed order. Replacement snapshots a submodel's variables and parameters, swaps the submodel for
 * a new one, and restores that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine;
using LmModelCompileMethods = SimCentral.Server.LibraryManagement.Engineering.Models.ModelCompileMethods;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using Parameters;
    using Solver;
    using System.Diagnostics.CodeAnalysis;
    using LmModelImplementationType = LmModelImplementationType;
    using ModelImplementationType = ModelImplementationType;
    using NamespaceKey = Shared.NamespaceKey;
 

    /// <summary>
    /// Class holding the methods decoupled from the Model class, used in Model.Compile
    /// </summary>
    public static partial class ModelCompileMethods
    {
        private static readonly HashSet<ModelBase> ModelsBeingProcessedInSecondStep = new HashSet<ModelBase>();

        /// <summary>
        /// Opens a CompilingActivity scope for the model, then refreshes the variable from its
        /// three link strings. The min and max links are handled first, and the revision is bumped
        /// at most once if either bound changed. The default-value link is applied only while the
        /// variable tracks its default. A change there triggers range validation, a solved-status
        /// update and a second revision bump.
        /// </summary>
        public static void CompileFluidTypeLinkVariable(ModelBase model, IVariableInstance variable)
        {
            using (new CompilingActivity(model))
            {
                var variableChanged = false;

                if (!string.IsNullOrEmpty(variable.FluidTypeLinkVariableMin))
                {
                    var tokens = variable.FluidTypeLinkVariableMin.Split('.');
                    // The min-default setter is passed in as the action, so the shared helper
                    // decides whether the fluid is stale and this setter decides whether the value
                    // actually differs.
                    variableChanged = SetVariablePropertyFromFluidTypeLinkVariable(model, variable, tokens, SetVariableDefaultMinValue);
                }

                if (!string.IsNullOrEmpty(variable.FluidTypeLinkVariableMax))
                {
                    var tokens = variable.FluidTypeLinkVariableMax.Split('.');
                    // Uses |= so the max call always runs and a false result here cannot hide a
                    // true result from the min link.
                    variableChanged |= SetVariablePropertyFromFluidTypeLinkVariable(model, variable, tokens, SetVariableDefaultMaxValue);
                }

                if (variableChanged)
                {
                    variable.UpdateRevision();
                }

                // A variable that no longer tracks its default keeps its current default value,
                // even if the fluid type changed.
                if (variable.IsTrackingDefault && !string.IsNullOrEmpty(variable.FluidTypeLinkVariable))
                {
                    var tokens = variable.FluidTypeLinkVariable.Split('.');
                    if (SetVariablePropertyFromFluidTypeLinkVariable(model, variable, tokens, SetVariableDefaultValue))
                    {
                        ValidateVariableForErrorsAfterFluidTypeLinkVariableIsChanged(variable);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the fluid type named by the first token and reads the property named by the
        /// second. The fluid value is pushed through the action only when the fluid is stale. It is
        /// stale when the variable's CurrentFluidType is a different instance, or when the
        /// flowsheet's recorded revision for that fluid differs from the fluid's current Revision.
        /// For example, "Feed.Tmax" splits into ["Feed","Tmax"]. A link with any other token count,
        /// such as "Tmax" or "a.b.c", returns false without side effects. The result is true only
        /// if the action reports a change.
        /// </summary>
        private static bool SetVariablePropertyFromFluidTypeLinkVariable(ModelBase model, IVariableInstance variable, string[] linkVariableTokens, Func<IVariableInstance, double, bool> action)
        {
            var result = false;
            if (linkVariableTokens.Length == 2)
            {
                var compListParameterName = linkVariableTokens[0];
                var propertyName = linkVariableTokens[1];
                var fluidType = GetFluidType(model, compListParameterName);
                // The model's TopObject is cast to Simulation, so this helper requires the model
                // to belong to a Simulation.
                var flowsheet = ((Simulation) model.TopObject).MainFlowsheet;

                if (fluidType is null)
                {
                    return result;
                }

                // Example: the variable already holds fluid X, the flowsheet map records revision
                // 3 for X, and X is now at revision 4. The property is then re-read even though
                // the instance is unchanged.
                if (!ReferenceEquals(variable.CurrentFluidType, fluidType) || flowsheet.MapOfFluidTypesRevisions[fluidType] != fluidType.Revision)
                {
                    // A fluid type that lacks the property still produces a value here through
                    // GetValueOrDefault, so the action receives a double in every case.
                    var defaultFromFluid = fluidType.GetParameterValue(propertyName).GetValueOrDefault();
                    result = action(variable, defaultFromFluid);
                }
            }

            return result;
        }

        /// <summary>
        /// Compares against the partial class's Epsilon, so differences within that tolerance leave
        /// the default untouched and return false. This avoids revision bumps from round-off.
        /// </summary>
        private static bool SetVariableDefaultValue(IVariableInstance variable, double defaultFromFluid)
        {
            if (Math.Abs(variable.DefaultValue - defaultFromFluid) > Epsilon)
            {
                variable.DefaultValue = defaultFromFluid;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tolerance comparison through IsCloseTo. It writes the state's MinDefault and returns
        /// true only when the value really moved.
        /// </summary>
        private static bool SetVariableDefaultMinValue(IVariableInstance variable, double minValueFromFluidType)
        {
            if (!variable.VariableState.MinDefault.IsCloseTo(minValueFromFluidType))
            {
                variable.VariableState.MinDefault = minValueFromFluidType;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of the min setter for MaxDefault. It uses the same IsCloseTo tolerance and the
        /// same true-only-on-change contract.
        /// </summary>
        private static bool SetVariableDefaultMaxValue(IVariableInstance variable, double maxValueFromFluidType)
        {
            if (!variable.VariableState.MaxDefault.IsCloseTo(maxValueFromFluidType))
            {
                variable.VariableState.MaxDefault = maxValueFromFluidType;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs after a new default value is set. The range check comes first, so the solved status
        /// and the revision reflect the new range error state.
        /// </summary>
        private static void ValidateVariableForErrorsAfterFluidTypeLinkVariableIsChanged(IVariableInstance variable)
        {
            variable.ValidateInputOutOfRangeError();
            variable.UpdateSolvedStatus();
            variable.UpdateRevision();
        }

        /// <summary>
        /// Returns null when the name is null or empty, when no parameter with that name is found,
        /// or when the parameter is not of the FluidType data type. Otherwise the parameter's
        /// instance value is read as a published key string and looked up on the model. A
        /// non-string instance value becomes a null key through the as-cast.
        /// </summary>
        public static FluidType GetFluidType(ModelBase model, string compListParameterName)
        {
            FluidType fluidType = null;
            if (!string.IsNullOrEmpty(compListParameterName))
            {
                var parameter = FindParameter(model, compListParameterName);
                
                if (parameter != null && parameter.ParameterDataType == ParameterDataType.FluidType)
                {
                    var publishedKey = parameter.InstanceValue as string;
                    fluidType = model.FindFluidType(publishedKey, true);
                }
            }
            return fluidType;
        }

        /// <summary>
        /// Maps each library implementation kind to the simulation kind of the same name. Any
        /// library value without a case here, including values added later, becomes Undefined.
        /// </summary>
        private static ModelImplementationType ConvertLibModelImplementationType(LmModelImplementationType libImplementationType)
        {
            switch (libImplementationType)
            {
                case LmModelImplementationType.Container:
                    return ModelImplementationType.Container;
                case LmModelImplementationType.CheckBox:
                    return ModelImplementationType.CheckBox;
                case LmModelImplementationType.Property:
                    return ModelImplementationType.Property;
                case LmModelImplementationType.Model:
                    return ModelImplementationType.Model;
                case LmModelImplementationType.Alias:
                    return ModelImplementationType.Alias;
                case LmModelImplementationType.StickyNote:
                    return ModelImplementationType.StickyNote;
                default:
                    return ModelImplementationType.Undefined;
            }
        }

        /// <summary>
        /// Looks for a ModelType parameter whose name matches exactly, using an ordinal,
        /// case-sensitive comparison. When none exists, the name is treated as a fluid-based
        /// reference. When one exists, its instance value is read as a relative library path. Both
        /// out values start as true and false, so a found parameter with a null instance value
        /// returns null with instantiate still true.
        /// </summary>
        internal static LmModelBase ResolveModelTypeParamToModelTemplate(ModelBase model, [NotNull]string targetModelTypeParameter, out bool instantiate, out bool isFromFluidType)
        {
            instantiate = true;
            isFromFluidType = false;

            LmModelBase resolvedModel = null;
            var modelTypeParameter = model.ParameterDictionary
                .FirstOrDefault(p => p.ParameterDataType == ParameterDataType.ModelType
                    && p.Name.Equals(targetModelTypeParameter, StringComparison.Ordinal));

            if (modelTypeParameter == null)
            {
                //Param name could possibly be fluid dot type i.e FluidName.Model01
                resolvedModel = ResolveModelTypeForModelAssociatedWithFluidType(model, targetModelTypeParameter, ref instantiate);
                // Set on every miss, including names without a dot, where the fluid resolver
                // returns null without touching instantiate.
                isFromFluidType = true;
            }
            else if (modelTypeParameter.InstanceValue != null)
            {
                // The instance value's ToString() is used as a relative path to find the library
                // template.
                resolvedModel = modelTypeParameter.FindLibrarySimObjectTypeFromRelativePath<LmModelBase>(modelTypeParameter.InstanceValue.ToString());
            }

            return resolvedModel;
        }

        /// <summary>
        /// Takes the text after the first dot and asks the supplied parameter's fluid type for its
        /// published text. For example, "Feed.Model01" gives "Model01". Returns an empty string
        /// when there is no dot, when the dot is the first character, or when the parameter's fluid
        /// type is not an IFluidType. The prefix before the dot is not checked against the
        /// parameter passed in.
        /// </summary>
        internal static string GetFluidBasedModelType(Parameter fluidTypeParameter, [NotNull] string modelTypeParameter)
        {
            var index = modelTypeParameter.IndexOf('.');
            if (index > 0)
            {
                var targetModel = modelTypeParameter.Substring(index + 1);
                if (fluidTypeParameter.GetFluidType is IFluidType fluidType)
                {
                    return fluidType.PublishedText(targetModel);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits the reference at its first dot. The prefix names a FluidType parameter, matched
        /// case-insensitively, and the suffix names the model inside that fluid type. If that
        /// parameter has no fluid selected (empty instance value), instantiate is cleared so the
        /// caller creates nothing. Otherwise the library resolver returns the template. A missing
        /// parameter or a name without a usable dot returns null and leaves instantiate as it was.
        /// </summary>
        private static LmModelBase ResolveModelTypeForModelAssociatedWithFluidType(ModelBase model, [NotNull] string modelTypeParameter, ref bool instantiate)
        {
            LmModelBase resolvedModel = null;

            var index = modelTypeParameter.IndexOf('.');
            //It is possible that FluidType name does not have any '.' i.e. default FluidType
            if (index > 0)
            {
                var fluidTypeParameterName = modelTypeParameter.Substring(0, index);
                var fluidTypeParameter = model.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == ParameterDataType.FluidType
                                                                                       && p.Name.Equals(fluidTypeParameterName, StringComparison.OrdinalIgnoreCase));
                if (fluidTypeParameter != null)
                {
                    var fluidModelType = modelTypeParameter.Substring(index + 1);
                    var fluidType = fluidTypeParameter.GetFluidType;

                    if (string.IsNullOrEmpty((string) fluidTypeParameter.InstanceValue))
                    {
                        // Only the empty-selection case clears instantiate; a selected fluid that
                        // resolves to no template still returns null with instantiate left true.
                        instantiate = false;
                    }
                    else
                    {
                        resolvedModel = LmModelCompileMethods.ResolveModeltypeForModelAssociatedWithFluidTypeIncludingFallbackToSubmodelsFluidState(fluidType, fluidModelType);
                    }
                }
            }

            return resolvedModel;
        }

        /// <summary>
        /// Returns a namespace-prefixed fluid key only when the referenced FluidType parameter
        /// exists, holds a non-empty key, and that key no longer resolves to a fluid type. In every
        /// other case, including null arguments or no dot in the reference, the result is null.
        /// </summary>
        internal static string GetMissingFluidNameForModelAssociatedWithFluidType(ModelBase model, string modelTypeParameter)
        {
            if (model == null || modelTypeParameter == null)
            {
                return null;
            }

            string prefixedFluidName = null;

            var index = modelTypeParameter.IndexOf('.');
            //It is possible that FluidType name does not have any '.' i.e. default FluidType
            if (index > 0)
            {
                var fluidTypeParameterName = modelTypeParameter.Substring(0, index);
                var fluidTypeParameter = model.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == ParameterDataType.FluidType
                                                                                       && p.Name.Equals(fluidTypeParameterName, StringComparison.OrdinalIgnoreCase));
                // The property pattern matches only a non-null parameter whose GetFluidType is
                // null, meaning a key is stored but the fluid is missing.
                if (fluidTypeParameter is { GetFluidType: null })
                {
                    var fluidNameKey = (string) fluidTypeParameter.InstanceValue;
                    if (!string.IsNullOrEmpty(fluidNameKey))
                    {
                        prefixedFluidName = PrefixKeyNamespaceForMissingFluidName(fluidNameKey);
                    }
                }
            }

            return prefixedFluidName;
        }

        /// <summary>
        /// Chooses a namespace prefix from the number of dot-separated tokens in the key. Three
        /// tokens get the Sim prefix and two get the Lib prefix, so "a.b.c" becomes the Sim prefix
        /// followed by "a.b.c". Any other count returns null. The key must not be null, because it
        /// is split before any check.
        /// </summary>
        internal static string PrefixKeyNamespaceForMissingFluidName(string fluidName)
        {
            string prefixedFluidName = null;
            var tokens = fluidName.Split('.');
            if (tokens.Length == 3)
            {
                prefixedFluidName = NamespaceKey.NamespacePrefix.Sim + fluidName;
            }
            else if (tokens.Length == 2)
            {
                prefixedFluidName = NamespaceKey.NamespacePrefix.Lib + fluidName;
            }

            return prefixedFluidName;
        }

        /// <summary>
        /// a class containing the process method
        /// </summary>
        private readonly struct ModelUpdatesProcessor
        {
            /// <summary>
            /// Caller-supplied compile inputs; read-only for the whole run.
            /// </summary>
            private readonly Params input;
            /// <summary>
            /// Connections collected during the update step whose two ends are rechecked for
            /// fluid-type compatibility at the end of Process.
            /// </summary>
            private readonly List<Connection> rebindList;
            /// <summary>
            /// Pairs collected while visiting children. Each pair is fed to the static
            /// CompileUpdates2 in order.
            /// </summary>
            private readonly List<Tuple<ISimObject, ISimObject>> commonElementsList;
            /// <summary>
            /// The fields are readonly, but the collections are mutable and shared by reference, so
            /// every copy of this struct fills and reads the same sets.
            /// </summary>
            private readonly HashSet<ISimObject> insertedSubmodels;
            private readonly HashSet<ISimObject> deletedSubModels;
            /// <summary>
            /// Internal port connectors and their connections, gathered from submodel array
            /// containers and compiled in RestCompile.
            /// </summary>
            private readonly List<Tuple<InternalPortConnector, IConnection>> internalPortConnectors;

            /// <summary>
            /// Initializes a new instance of the <see cref="ModelUpdatesProcessor"/> struct.
            /// </summary>
            /// <param name="input">input params</param>
            public ModelUpdatesProcessor(Params input)
            {
                // Every collection is created here, so a default-constructed instance would have
                // null fields; build it only through this constructor.
                this.input = input;
                this.commonElementsList = new List<Tuple<ISimObject, ISimObject>>();
                this.insertedSubmodels = new HashSet<ISimObject>();
                this.deletedSubModels = new HashSet<ISimObject>();
                this.internalPortConnectors = new List<Tuple<InternalPortConnector, IConnection>>();
                this.rebindList = new List<Connection>();
            }

            /// <summary>
            /// Process the compiled object
            /// </summary>
            public void Process()
            {
                // Order matters: children are visited first so that the shared collections are
                // filled before inserted submodels are registered and updates run.
                this.ForChildren();
                AddInsertedSubmodels(input.Model, insertedSubmodels);

                // A true result means some update step failed. Process then stops, skipping port
                // updates, deletions, event handlers and rebinding.
                if (this.CompileUpdates2())
                {
                    return;
                }

                RestCompile(internalPortConnectors, deletedSubModels);

                InvokeModelEventHandlers(input.Model, insertedSubmodels, deletedSubModels);

                if (this.rebindList != null)
                {
                    ProcessRebindList();
                }
            }

            private void ProcessRebindList()
            {
                // GroupBy on the connection itself followed by First() removes duplicates by
                // equality, so a connection queued twice is checked once.
                foreach (var connection in this.rebindList.GroupBy(a => a).Select(a => a.First()))
                {
                    var from = connection.FromSimObject();
                    if (from is IVariableInstance fromVar)
                    {
                        var to = connection.ToSimObject();
                        if (to is IVariableInstance toVar)
                        {
                            // A connection is dropped and reset when its two ends carry different
                            // fluid types, unless both are set and their component names match.
                            if (!Equals(fromVar.CurrentFluidType, toVar.CurrentFluidType) && (fromVar.CurrentFluidType == null || toVar.CurrentFluidType == null || !fromVar.CurrentFluidType.EqualsOrHasSameComponentNamesAs(toVar.CurrentFluidType)))
                            {
                                // The connection is removed from its owner's dictionary before it
                                // is reset. Connections whose owner is not a ModelBase are left
                                // untouched.
                                if (connection.Owner is ModelBase owner)
                                {
                                    DeleteChildFromDictionary(owner, null, new List<ISimObject> {connection});

                                    connection.ResetConnection(owner);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Method to iterate over children in the compile method
            /// </summary>
            private void ForChildren()
            {
                // Only children whose OriginalSubmodelLastName is a key in CheckConditionResult
                // are visited. For each one, array containers are compiled before the
                // replaceable-submodel check.
                foreach (var child in input.Model.Children)
                {
                    if (input.CheckConditionResult.ContainsKey(child.OriginalSubmodelLastName))
                    {
                        this.CompileSubModelArrayContainers(child);
                        this.AddReplaceableSubmodelIfModelTypeParamChanges(child);
                    }
                }
            }

            /// <summary>
            /// method to call the CompileUpdates() method, it will call the compile update as long it returns true
            /// </summary>
            private bool CompileUpdates2()
            {
                // A lambda inside a struct cannot capture this, so the instance is copied to a
                // local. The copy shares the same lists.
                var processor = this;
                // Any() stops at the first pair whose update returns false. For example, with
                // three pairs where the second fails, the third is never processed and the method
                // returns true.
                return processor.commonElementsList.Any(commonElement => !ModelCompileMethods.CompileUpdates2(processor.input.Model, processor.input.Work, processor.input.TargetImplementation, commonElement, processor.input.CompileOptions, processor.rebindList));
            }

            private void AddReplaceableSubmodelIfModelTypeParamChanges(ISimObject child)
            {
                ModelCompileMethods.AddReplaceableSubmodelIfModelTypeParamChanges(input.Model, child, commonElementsList);
            }

            private void CompileSubModelArrayContainers(ISimObject child)
            {
                ModelCompileMethods.CompileSubModelArrayContainers(input.Model, input.SourceModel, child, commonElementsList, insertedSubmodels, deletedSubModels, internalPortConnectors);
            }

            /// <summary>
            /// Final compile, all class functions, delete, portupdate, internalportconnectorupdate, icon update
            /// </summary>
            /// <param name="inInternalPortConnectors">list of internalport connector (to be filled)</param>
            /// <param name="inDeletedSubModels">list of  submodel (to be filled)</param>
            private void RestCompile(List<Tuple<InternalPortConnector, IConnection>> inInternalPortConnectors, HashSet<ISimObject> inDeletedSubModels)
            {
                // Runs in a fixed sequence: port updates, internal port connectors, removal of the
                // submodels collected as deleted, then icons.
                ModelCompileMethods.CompilePortUpdates(input.Model, input.Work, input.SourceModel);
                ModelCompileMethods.CompileInternalPortConnectors(inInternalPortConnectors);
                ModelCompileMethods.RemoveDeletedSubmodels(input.Model, inDeletedSubModels);
                ModelCompileMethods.CompileIcons(input.Model, input.Work, input.SourceModel);
            }

            /// <summary>
            /// Param struct
            /// </summary>
            public struct Params
            {
                /// <summary>
                ///  Initializes a new instance of the <see cref="Params"/> struct.
                /// </summary>
                /// <param name="model">Model object to Compile</param>
                /// <param name="work">Work in progress of compiling</param>
                /// <param name="sourceModel">Source model</param>
                /// <param name="targetImplementation">Target implementation</param>
                /// <param name="compileOptions">compile options</param>
                /// <param name="checkConditionResult">CheckConditionResult</param>
                public Params(ModelBase model, WorkInProgress work, LmModelBase sourceModel, ModelImplementationType targetImplementation, ICompileOptions compileOptions, Dictionary<string, ISimObject> checkConditionResult)
                {
                    // CheckConditionResult acts as a filter: its keys decide which children
                    // ForChildren visits; the values are not read here.
                    this.Model = model;
                    this.Work = work;
                    this.SourceModel = sourceModel;
                    this.TargetImplementation = targetImplementation;
                    this.CompileOptions = compileOptions;
                    this.CheckConditionResult = checkConditionResult;
                }

                /// <summary>
                /// Gets model
                /// </summary>
                public ModelBase Model { get; private set; }

                /// <summary>
                /// Gets work
                /// </summary>
                public WorkInProgress Work { get; private set; }

                /// <summary>
                /// Gets sourceModel
                /// </summary>
                public LmModelBase SourceModel { get; private set; }

                /// <summary>
                /// Gets TargetImplementation
                /// </summary>
                public ModelImplementationType TargetImplementation { get; private set; }

                /// <summary>
                /// Gets CompileOptions
                /// </summary>
                public ICompileOptions CompileOptions { get; private set; }

                /// <summary>
                /// Gets CheckConditionResult
                /// </summary>
                public Dictionary<string, ISimObject> CheckConditionResult { get; private set; }
            }
        }

        /// <summary>
        /// a class containing the process method
        /// </summary>
        private partial struct Replacement
        {
            /// <summary>
            /// The parent model that receives the replacement submodel.
            /// </summary>
            private readonly ModelBase model;
            private readonly WorkInProgress work;
            /// <summary>
            /// The library-side object the new submodel is built from, either a template to
            /// instantiate or an item to copy.
            /// </summary>
            private readonly ISimObject libObject;
            private readonly ISimObject simObject;
            private readonly ICompileOptions compileOptions;
            /// <summary>
            /// The existing submodel being replaced, seen as a ModelBase.
            /// </summary>
            private readonly ModelBase modelBase;

            /// <summary>
            /// Initializes a new instance of the <see cref="Replacement"/> struct.
            /// </summary>
            /// <param name="model">target model we want to add/</param>
            /// <param name="work">work in progess</param>
            /// <param name="libObject">lib model</param>
            /// <param name="simObject">sim model</param>
            /// <param name="compileOptions">compile option</param>
            public Replacement(ModelBase model, WorkInProgress work, ISimObject libObject, ISimObject simObject, ICompileOptions compileOptions)
            {
                this.compileOptions = compileOptions;
                this.simObject = simObject;
                this.libObject = libObject;
                this.work = work;
                this.model = model;
                // A direct cast, so simObject must be a ModelBase (or null); any other type throws
                // InvalidCastException here.
                this.modelBase = (ModelBase) this.simObject;
            }

            public readonly void Process(ModelImplementationType targetImplementation)
            {
                // The removed item is recorded before anything else. Port instances go through
                // ModelUpdates only and are never deleted or rebuilt.
                AddRemovedItem();

                if (IsPortInstance())
                {
                    ModelUpdates();
                    return;
                }

                // Both snapshots are taken before the old submodel is removed from the model,
                // because its variables and parameters are read from it.
                var varSnapshot = GetSnapshot();
                // When the submodel has a model type parameter, FluidType parameters are left out
                // of the snapshot and so are not restored onto the new submodel.
                var paramSnapshot = modelBase.ModelTypeParameter == null ? GetParamSnapshot() : GetParamSnapshotExcludingFluidTypes();

                DeleteChildFromDictionary(this.model, null, new List<ISimObject> {this.modelBase});

                var modelLocal = this.libObject as LmModelBase;

                var target = GetTarget(targetImplementation, modelLocal);

                // The new target is created under the old submodel's name or the library object's
                // last name, so the snapshot keys and connection names can be matched again.
                ProcessTarget(target, varSnapshot, paramSnapshot);
            }

            private readonly void ProcessTarget(ISimObject target, Dictionary<string, Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double, double, bool>> varSnapshot, Dictionary<string, Tuple<bool, object>> paramSnapshot)
            {
                // The target is added to the model before its state is restored and before the
                // work-in-progress object is told about it. The as-casts give null for a target
                // that is not a ModelBase.
                this.model.AddSimObject(target);

                RestoreVariablesValuesAndSpecs(varSnapshot, target as ModelBase);
                RestoreParametersValue(paramSnapshot, target as ModelBase);

                this.work.AddNewItem(target);

                RestoreVariableSpecInConnection(model, target);
                // Runs last, after connection specs have been restored onto the new target.
                UpdateModelConnections(target);
            }

            private readonly void UpdateModelConnections(ISimObject target)
            {
                // Clears PreviousSimObject on model connections whose source object name equals
                // the target's name, compared case-insensitively. Since the target reuses the old
                // submodel's name, these are the connections that pointed at the replaced
                // submodel.
                foreach (var connection in this.model.ConnectionDictionary.Where(a => a.IsModelConnection))
                {
                    if (connection.ConnectionFrom != null && connection.ConnectionFrom.SimObject != null && connection.ConnectionFrom.SimObject.Name.Equals(target.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        connection.ConnectionFrom.PreviousSimObject = null;
                    }
                }
            }

            /// <summary>
            /// If the library object is a template, a new model is created from it under the old
            /// submodel's name, and the old ModelTypeParameter and ConditionName are copied across.
            /// Otherwise the library object is copied into the model under its own
            /// OriginalSubmodelLastName.
            /// </summary>
            private readonly ISimObject GetTarget(ModelImplementationType targetImplementation, LmModelBase modelLocal)
            {
                ISimObject target;
                if (modelLocal != null)
                {
                    ILmModelBase parentModel = null;

                    var modelInstanceContainer = modelBase as ModelInstanceContainer;

                    if (modelInstanceContainer != null)
                    {
                        var modelType = modelLocal as ModelType;
                        // A replaced ModelInstanceContainer becomes an array element, with its
                        // SourceModelType as parent, when the new ModelType has a Dimension or the
                        // container has a ModelTypeParameter. The implementation kind is changed
                        // only in this local copy of the argument.
                        if ((modelType != null && !string.IsNullOrEmpty(modelType.Dimension)) || !string.IsNullOrEmpty(modelInstanceContainer.ModelTypeParameter))
                        {
                            targetImplementation = ModelImplementationType.ArrayElement;
                            parentModel = modelInstanceContainer.SourceModelType;
                        }
                    }

                    target = ModelFactory.CreateModel(this.model, this.modelBase.Name, modelLocal, targetImplementation, true, parentModel);

                    ((ModelBase) target).ModelTypeParameter = this.modelBase.ModelTypeParameter;
                    target.ConditionName = this.modelBase.ConditionName;
                }
                else
                {
                    target = this.libObject.CopyItem(this.model, this.libObject.OriginalSubmodelLastName);
                }

                return target;
            }

            private readonly Dictionary<string, Tuple<bool, object>> GetParamSnapshot()
            {
                // Keys are flattened parameter names mapped to (IsSetByUser, InstanceValue).
                // ToDictionary throws ArgumentException if two parameters flatten to the same
                // name.
                return this.modelBase.ParametersRecursive.ToDictionary(p => p.FlattenName(), p => Tuple.Create(p.IsSetByUser, p.InstanceValue));
            }

            /// <summary>
            /// Same shape as GetParamSnapshot, but FluidType parameters are skipped. Add also
            /// throws on a duplicate flattened name.
            /// </summary>
            private readonly Dictionary<string, Tuple<bool, object>> GetParamSnapshotExcludingFluidTypes()
            {
                var dict = new Dictionary<string, Tuple<bool, object>>();
                foreach (var parameter in this.modelBase.ParametersRecursive)
                {
                    if (parameter.ParameterDataType != ParameterDataType.FluidType)
                    {
                        dict.Add(parameter.FlattenName(), Tuple.Create(parameter.IsSetByUser, parameter.InstanceValue));
                    }
                }
                return dict;
            }
            
            /// <summary>
            /// Each tuple holds, in order: overridden directly, declared specified, set by user,
            /// value, default value, and tracking default. Scalars are keyed by their flattened
            /// name.
            /// </summary>
            private readonly Dictionary<string, Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double, double, bool>> GetSnapshot()
            {
                var dict = new Dictionary<string, Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double, double, bool>>();

                // Loop through variables and variabledata and get:
                // 1. If variable or vardata is overridden from modifier or override value.
                //    If this value is superseded from modifier or OVR changes during Compile, skip restoring the Value copied from old modelBase.
                // 2. If variable or vardata is overridden by the user from modifier or override value.
                //    If this value is superseded from modifier or OVR changes during Compile, skip restoring the Value copied from old modelBase.
                // 3. TrueFalse value of the boolean indicating if the value is explicitly set. If true, use newModelBase's value.
                // 4. the current value
                // 5. the current default value
                foreach (var variable in this.modelBase.VariablesRecursive)
                {
                    if (variable.IsScalar)
                    {
                        dict.Add(variable.FlattenName(), Tuple.Create(variable.IsSpecifiedOverriddenDirectly, variable.VariableState.MergedDeclaration.IsSpecified, variable.IsSetByUser, variable.Value, variable.DefaultValue, variable.IsTrackingDefault));
                    }
                    else
                    {
                        foreach (var variableData in variable.VariableDataList)
                        {
                            // Non-scalar variables contribute one entry per data item, keyed
                            // relative to the parent variable. The declared-specified flag always
                            // comes from the parent's merged declaration, not from the item.
                            dict.Add(variableData.FlattenNameBasedOn(variable), Tuple.Create(variableData.IsSpecifiedOverriddenForAllModes, variable.VariableState.MergedDeclaration.IsSpecified, variableData.IsSetByUser, variableData.Value, variableData.DefaultValue, variableData.IsTrackingDefault));
                        }
                    }
                }

                return dict;
            }
        }
    }
}
