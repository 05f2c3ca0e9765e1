/*
 * Implements the part of ModelBase that decides a model's type key when it is copied, forwards
 * naming, copying and compile calls, and spreads renames and fluid component changes through the
 * model tree. Compile, CompileExternals and Instantiate each hold the model's locker while they
 * delegate to ModelCompileMethods. After a component change, every submodel is re-expanded
 * depth-first. The owners of component-dimensioned instances are collected during that walk and
 * recompiled afterwards. Fluid types and other library objects are looked up by dotted name: one
 * period selects the Lib namespace and two periods select the Sim namespace. Solver failures are
 * turned into a message taken from the first failed block that holds one of this model's
 * equations.
 */
#pragma warning disable 1591
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Collections;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using ExpansionType = SimCentral.Server.SimulationBuilding.Engineering.Equations.EquationInstance.EquationExpansionType;

    public abstract partial class ModelBase : GraphicalContainer, IErrorReport
    {
        /// <summary>
        /// Applies a simulation mode to the given variables. A null list means every variable in
        /// this model and its submodels. Each variable's Revision is increased after its update, so
        /// the change is visible even when the mode itself did not change.
        /// </summary>
        public void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables)
        {
            if (variables == null)
            {
                variables = this.VariablesRecursive;
            }

            foreach (IVariableInstance var in variables)
            {
                UpdateVariable(mode, var);
                var.Revision++;
            }
        }

        /// <summary>
        /// The mode is applied first and the solved status is refreshed after it, so the status is
        /// computed under the new mode.
        /// </summary>
        private static void UpdateVariable(SimulationMode mode, IVariableInstance variable)
        {
            variable.UpdateMode(mode);
            variable.UpdateSolvedStatus();
        }

        /// <summary>
        /// Sets modelType for a copy made from a library model, depending on what kind of object
        /// will own the copy. The order of the checks matters: a simulation owner wins first, then
        /// a library owner, then the owning model's implementation. An owner that is none of these
        /// causes an ArgumentException.
        /// </summary>
        private void CopyConstructorModelType(
            ISimObject owner,
            ILmModelBase source,
            bool instantiate,
            IModelBase modelOwner)
        {
            // A model owned directly by a simulation keeps no type key.
            if (owner is ISimulationInternal)
            {
                this.modelType = null;
            }
            else if (owner is Library)
            {
                // Inside a library, only an instantiated copy points back to its source. A plain
                // copy has no type.
                this.modelType = instantiate ? source.PrimaryKey : null;
            }
            else if (modelOwner != null)
            {
                // Each pairing below is tested in order, and the first match wins. The source's
                // Implementation is compared through ToString, so it matches the enum value by
                // name only.
                if (modelOwner.Implementation == ModelImplementationType.ModelInstanceContainer)
                {
                    // Under an instance container, an instantiated copy takes the source's own
                    // key, while a plain copy takes the type key the source already has.
                    this.modelType = instantiate ? source.PrimaryKey : source.ModelTypeKey;
                }
                else if ((modelOwner.Implementation == ModelImplementationType.FlowsheetInstance) &&
                         (source.Implementation.ToString() == ModelImplementationType.Flowsheet.ToString()))
                {
                    // A flowsheet placed in a flowsheet instance gets no type key.
                    this.modelType = null;
                }
                else if ((modelOwner.Implementation == ModelImplementationType.FlowsheetInstance) &&
                         (source.Implementation.ToString() == ModelImplementationType.ModelTemplate.ToString()))
                {
                    // A model template placed in a flowsheet instance is typed by the template
                    // itself.
                    this.modelType = source.PrimaryKey;
                }
                else if (modelOwner.Implementation == ModelImplementationType.Flux)
                {
                    // Children of a Flux owner get no type key, whatever the source is.
                    this.modelType = null;
                }
                else if ((modelOwner.Implementation == ModelImplementationType.FluxInstance) &&
                         (source.Implementation.ToString() == ModelImplementationType.PortTemplate.ToString()))
                {
                    // A port template under a flux instance inherits the template's type, or the
                    // template's own key when the template has no type.
                    this.modelType = source.ModelTypePrimaryKey ?? source.PrimaryKey;
                }
                else
                {
                    // All other pairings fall back the same way: the source's type key if it has
                    // one, otherwise its primary key.
                    this.modelType = source.ModelTypeKey ?? source.PrimaryKey;
                }
            }
            else
            {
                // Reached only when the owner is not a simulation or a library and no owning model
                // was given.
                throw new ArgumentException("The owner object must a Simulation, Library, or another Model");
            }
        }

        /// <summary>
        /// Same decision as the library-source overload, for a source that is already a built
        /// model. Two branches differ from it: the instance-container case reads
        /// ModelTypePrimaryKey, and the fallback case also copies the source's SourceModelType.
        /// </summary>
        private void CopyConstructorModelType(ISimObject owner, ModelBase source, bool instantiate, IModelBase modelOwner)
        {
            if (owner is ISimulationInternal)
            {
                this.modelType = null;
            }
            else if (owner is Library)
            {
                this.modelType = instantiate ? source.PrimaryKey : null;
            }
            else if (modelOwner != null)
            {
                if (modelOwner.Implementation == ModelImplementationType.ModelInstanceContainer)
                {
                    // For an instance container, a plain copy reuses the source instance's type
                    // key rather than pointing at the instance.
                    this.modelType = instantiate ? source.PrimaryKey : source.ModelTypePrimaryKey;
                }
                else if ((modelOwner.Implementation == ModelImplementationType.FlowsheetInstance) &&
                         (source.Implementation.ToString() == ModelImplementationType.Flowsheet.ToString()))
                {
                    this.modelType = null;
                }
                else if ((modelOwner.Implementation == ModelImplementationType.FlowsheetInstance) &&
                         (source.Implementation.ToString() == ModelImplementationType.ModelTemplate.ToString()))
                {
                    this.modelType = source.PrimaryKey;
                }
                else if (modelOwner.Implementation == ModelImplementationType.Flux)
                {
                    this.modelType = null;
                }
                else if ((modelOwner.Implementation == ModelImplementationType.FluxInstance) &&
                         (source.Implementation.ToString() == ModelImplementationType.PortTemplate.ToString()))
                {
                    this.modelType = source.ModelTypePrimaryKey ?? source.PrimaryKey;
                }
                else
                {
                    // The fallback branch is the only one that also carries sourceModelType over,
                    // so a copy keeps the same type source as the model it was copied from.
                    this.modelType = source.ModelTypePrimaryKey ?? source.PrimaryKey;
                    this.sourceModelType = source.SourceModelType;
                }
            }
            else
            {
                throw new ArgumentException("The owner object must a Simulation, Library, or another Model");
            }
        }

        /// <summary>
        /// Only flux instances and port instances have sourceModelType resolved here. For any other
        /// implementation the field is left as it is. The result is kept only when it is an
        /// LmModelBase; otherwise the field becomes null.
        /// </summary>
        internal void SetModelType()
        {
            if (this.Implementation == ModelImplementationType.FluxInstance ||
                this.Implementation == ModelImplementationType.PortInstance)
            {
                this.sourceModelType = ModelCompileMethods.GetModelTypeSource(this, true) as LmModelBase;
            }
        }

        /// <summary>
        /// Name generation is delegated to the kernel, which owns the children whose names must not
        /// collide.
        /// </summary>
        public override string UniqueName(string root)
        {
            return this.kernel.UniqueName(root);
        }

        public override string UniqueName(string root, string originalName)
        {
            return this.kernel.UniqueName(root, originalName);
        }

        /// <summary>
        /// Adds a starting number for the generated suffix. The kernel decides how that number is
        /// used.
        /// </summary>
        public string UniqueName(string root, string originalName, int nameStatingNumber)
        {
            return this.kernel.UniqueName(root, originalName, nameStatingNumber);
        }

        /// <summary>
        /// Builds a one-line debug summary. The name is right-aligned in eight characters and the
        /// ObjectId is shown as hex with at least four digits, so an id of 26 prints as 0x001A. The
        /// summary then lists the item type, the type key, the connection count, the over- and
        /// under-specification counts, and the degrees of freedom.
        /// </summary>
        public override string ToString()
        {
            String can = this.ObjectId.ToString("X4", CultureInfo.InvariantCulture);
            return StringUtilities.FormatWith(
                "{0,8} 0x{1} {2} {3} {4} {5} {6} {7} ",
                this.Name,
                can,
                this.ItemType,
                this.modelType,
                this.ConnectionCount,
                this.NumberOfOverSpecifications,
                this.NumberOfUnderSpecifications,
                this.DegreesOfFreedom);
        }

        /// <summary>
        /// Copying is delegated to the kernel, which creates the child under this model with the
        /// new name.
        /// </summary>
        public ISimObject CopyChild(ISimObject source, string newName)
        {
            return this.kernel.CopyChild(source, newName);
        }

        #region Compile Methods

        /// <summary>
        /// Compiles with CompileOptions.Default. The other overload takes the lock.
        /// </summary>
        public void Compile(WorkInProgress work)
        {
            this.Compile(work, CompileOptions.Default);
        }

        /// <summary>
        /// Holds the model's locker for the whole compile, so a concurrent Compile,
        /// CompileExternals or Instantiate on the same model waits until it finishes.
        /// </summary>
        public void Compile(WorkInProgress work, ICompileOptions compileOptions)
        {
            lock (this.locker)
            {
                ModelCompileMethods.Compile(this, work, compileOptions);
            }
        }

        /// <summary>
        /// Re-expands the whole submodel tree after the fluid component list changes, then
        /// recompiles the models whose dimensions depend on components. The whole pass runs inside
        /// a diagnostic timing block.
        /// </summary>
        public void UpdateInstanceWhenFluidComponentsChange()
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("UpdateInstance after fluid components change ", "UpdateInstanceWhenFluidComponentsChange")
                )
            {
                // Collects owner models that must be recompiled. They are compiled only after the
                // walk, so a compile never runs while the tree is still being re-expanded.
                SimObjectCollection modelsToCompile = new SimObjectCollection();

                // First traverse all models and update according to the new component list in the current flowsheet
                foreach (var submodel in this.DeepFirstBrowseSubmodels)
                {
                    // Do not expand connectors
                    // Skip this part if the model is a connector.
                    if (!submodel.IsConnector())
                    {
                        // Expand the parameters of the current instance
                        submodel.ExpandParametersForFluidType(false);

                        // If the instance is using the variables or parameters related to the component set
                        ModelInstanceContainer modelInstance = submodel as ModelInstanceContainer;
                        // Only instance containers report whether the component set sets their
                        // dimensions. Other submodels are never queued.
                        if (modelInstance != null)
                        {
                            if (modelInstance.IsComponentSetUsedForDimensioning)
                            {
                                // The owner is queued, not the instance, because the owner's
                                // compile rebuilds its child instance. The cast requires that
                                // owner to be a ModelBase.
                                modelsToCompile.Add((ModelBase)submodel.Owner);
                            }
                        }

                        // Expand the variables of the current instance
                        foreach (IVariableInstance variable in submodel.VariableDictionary)
                        {
                            // Only property-array variables are sized by the fluid's components.
                            // They are re-realized for the fluid type each variable currently
                            // uses.
                            if (variable.VariableVectorType == ArraySupportVectorType.PropertyArray)
                            {
                                variable.RealizeVariableArrayElements(variable.CurrentFluidType);
                            }
                        }

                        // Expand the equations of the current instance
                        foreach (EquationInstance equation in submodel.EquationDictionary)
                        {
                            // The fluid property map is rebuilt for every equation before the
                            // checks below read HasFluidProperties and ExpansionType.
                            equation.GetMapOfFluidPropertiesInEquation();
                            if (equation.EquationTemplate.HasFluidProperties ||
                                (equation.ExpansionType != ExpansionType.None))
                            {
                                // Equations that use fluid properties, or that expand over any
                                // dimension, get their array elements rebuilt for the new
                                // components.
                                equation.RealizeEquationArrayElementsForModel();
                            }
                            else if (equation.EquationErrorType == ErrorType.ExpressionError)
                            {
                                // A scalar equation in an expression error is replaced by a scalar
                                // form only when its template refers to components. Other errored
                                // equations are left unchanged.
                                if (equation.EquationTemplate.ComponentsReferredInScalarExpression)
                                {
                                    // Removes the per-element data and adds the single scalar
                                    // equation.
                                    equation.RemoveEquationDataElementsAndAddScalarEquation();
                                }
                            }
                        }

                        // External models can use components for variables for now will just compile always
                        ModelCompileMethods.UpdateExternalDllInterface(submodel);

                        // Compile the current instance if dirty
                        ModelCompileMethods.CompileExternalForDirtyParameters(submodel, CompileOptions.Default);
                    }

                    // Reset the Suppressed list of fluids if this model had suppressed a fluid
                    if (submodel.SuppressedPropagationFluidTypesCount > 0)
                    {
                        // Suppressed fluid propagation lists are cleared for every submodel,
                        // connectors included, so the next propagation starts from an empty list.
                        submodel.ClearSuppressedPropagationFluidType();
                    }

                    // Reset the Suppressed list of models if this model had suppressed a model
                    if (submodel.SuppressedPropagationModelTypesCount > 0)
                    {
                        // The model suppression list is reset in the same way, for every visited
                        // submodel.
                        submodel.ClearSuppressedPropagationModelType();
                    }
                }

                // Now recompile everything that is impacted
                ModelBase compileModel = modelsToCompile.RemoveBottomModel();
                // Drains the queue one model at a time until RemoveBottomModel returns null. Each
                // compile gets a fresh WorkInProgress and CompileOptions(false).
                while (compileModel != null)
                {
                    compileModel.Compile(new WorkInProgress(), new CompileOptions(false));

                    compileModel = modelsToCompile.RemoveBottomModel();
                }
            }
        }

        /// <summary>
        /// Compiles only the external parts, under the same lock as a full compile.
        /// </summary>
        public void CompileExternals()
        {
            lock (this.locker)
            {
                ModelCompileMethods.CompileExternals(this);
            }
        }

        #endregion

        /// <summary>
        /// Runs instantiation under the model's locker, so it cannot overlap a compile of the same
        /// model.
        /// </summary>
        private void Instantiate(WorkInProgress work)
        {
            lock (this.locker)
            {
                // Just instantiate the externalLib instances.
                ModelCompileMethods.Instantiate(this, work);
            }
        }

        /// <summary>
        /// Copies the X, Y, X2 and Y2 coordinates. A key is written when the source has it, and
        /// also when the destination lacks it, so the destination always ends up with all four
        /// keys. When the source lacks a key the destination already has, the destination keeps its
        /// value. Nothing happens if either object is null.
        /// </summary>
        public static void UpdateCoordinates(IGraphicalObject source, ICanvasGraphicalObject destine)
        {
            if (source != null && destine != null)
            {
                if (source.TryGetDoubleValue("X", out var x) || !destine.ContainsDouble("X"))
                {
                    destine.SetDValue("X", x);
                }

                if (source.TryGetDoubleValue("Y", out var y) || !destine.ContainsDouble("Y"))
                {
                    destine.SetDValue("Y", y);
                }

                if (source.TryGetDoubleValue("X2", out var x2) || !destine.ContainsDouble("X2"))
                {
                    destine.SetDValue("X2", x2);
                }

                if (source.TryGetDoubleValue("Y2", out var y2) || !destine.ContainsDouble("Y2"))
                {
                    destine.SetDValue("Y2", y2);
                }
            }
        }

        /// <summary>
        /// Finds the library definition of this model as a child of its owner's type. It returns
        /// null when there is no owning model, the owner has no type, the library is not found, or
        /// the type or child name is absent.
        /// </summary>
        public ILmModelBase FetchSubmodelFromLibrary()
        {
            ILmModelBase submodel = null;
            ModelBase owner = this.Owner as ModelBase;

            if (owner == null || owner.ModelTypePrimaryKey == null)
            {
                return null;
            }

            var key = owner.modelType;

            Library library = null;
            // A type in the simulation namespace is looked up in the simulation's own "Models"
            // library, and only when the top object is a simulation. Other types are resolved
            // through LibraryFactory.
            if (key.InSimulationNamespace)
            {
                if (this.TopObject is ISimulation simulation)
                {
                    library = ((ISimulationInternal)simulation).FetchLibrary("Models") as Library;
                }
            }
            else
            {
                library = SimCentral.Server.LibraryManagement.Engineering.LibraryFactory.Instance.FindLibrary(this.TopObject, key);
            }

            if (library == null)
            {
                return null;
            }

            // The owner's type must exist by name in the library before its child is looked up by
            // this model's name.
            if (library.IsChildExists(key.Name))
            {
                // first check if the flowsheet is current
                var libModel = library.GetChildBySubmodelName(key.Name) as ILmModelBase;
                if (libModel != null)
                {
                    // The Try result is not checked. A missing child simply leaves submodel null.
                    libModel.TryGetChildBySubmodelName(this.Name, out var child);
                    submodel = child as ILmModelBase;
                }
            }

            return submodel;
        }

        /// <summary>
        /// Recursively search upward to find a owner Flowsheet.
        /// </summary>
        public ModelBase FindOwnerFlowsheet()
        {
            // Climbs the Owner chain. It returns null when the chain leaves ModelBase owners
            // without reaching a flowsheet instance.
            if (this.Implementation == ModelImplementationType.FlowsheetInstance)
            {
                return this;
            }
            else if (this.Owner is ModelBase owner)
            {
                return owner.FindOwnerFlowsheet();
            }

            return null;
        }

        /// <summary>
        /// Recursively search upward to find a Top Model with submodels.
        /// This is used to find the scope of subModels that one model,
        /// ICanvasGraphicalObject or ModelConnector can connect with.
        /// </summary>
        public ModelBase FindTopModelWithChildren()
        {
            // Stop seaching when the model is Flowsheet, which is already the
            // top possible reference scope in the current version.
            if (this.Implementation == ModelImplementationType.FlowsheetInstance)
            {
                return this;
            }

            // If the model's owner is not a ModelBase, then this ModelBase is the top model.
            if (!(this.Owner is ModelBase owner))
            {
                return this;
            }

            // If the owner is a flowsheet or
            // the owner doesn't contain any models,
            // then this model is the one with submodels,
            // and the search will stop.
            if (owner.Implementation == ModelImplementationType.FlowsheetInstance ||
                !owner.kernel.HaveSimObjects())
            {
                // For example, a model inside an instance whose own owner is a flowsheet instance
                // returns the instance, not the flowsheet.
                return this;
            }

            // Otherwise, go upward to find the top model that has submodel instances.
            return owner.FindTopModelWithChildren();
        }

        /// <summary>
        /// Renames references in the variable references directly held by this model's graphical
        /// objects. Submodels are not searched. An empty or null old name does nothing. Each
        /// reference's Revision is increased so the change is visible.
        /// </summary>
        public static void RenameVariableReferences(ModelBase model, string oldName, string newName, bool isConnector)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            foreach (VariableReference variableReference in model.GraphicalObjectsDictionary.Values.OfType<VariableReference>())
            {
                variableReference.Rename(oldName, newName, isConnector);
                variableReference.Revision++;
            }
        }

        public static void UpdateScenariosOnModelRename(ModelBase model, string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            // The top object must be a simulation that also implements ISimulationScenario, or the
            // casts throw. Every scenario is told about the rename.
            foreach (Scenario scenario in ((ISimulationScenario)(ISimulation)model.TopObject).Scenarios)
            {
                scenario.UpdateOnModelRename(oldName, newName);
            }
        }

        /// <summary>
        /// Searches model instances, then port instances, then connectors, stopping at the first
        /// match. Each match test also recurses into that child's own children.
        /// </summary>
        public bool ContainsChildModelWithModelType(PrimaryKey primaryKeyModelType)
        {
            if (ContainsChildModel(primaryKeyModelType, this.ModelInstanceDictionary))
            {
                return true;
            }

            if (ContainsChildModel(primaryKeyModelType, this.PortInstanceDictionary))
            {
                return true;
            }

            return ContainsChildModel(primaryKeyModelType, this.ModelConnectorDictionary);
        }

        private static bool ContainsChildModel<T>(PrimaryKey primaryKeyModelType, IEnumerable<T> models)
            where T : ModelBase
        {
            foreach (T model in models)
            {
                // A child without a type key is skipped entirely, and its own children are not
                // searched either.
                if (model.ModelTypePrimaryKey != null)
                {
                    if (model.ModelTypePrimaryKey.Equals(primaryKeyModelType) ||
                        model.ContainsChildModelWithModelType(primaryKeyModelType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// False for anything that is not a port instance. For a port, any difference in line
        /// thickness, style, colour or the multiple flag from the source model counts.
        /// </summary>
        public static bool PortPropertiesAreDifferent(ModelBase model, LmModelBase sourceModel)
        {
            return model is PortInstance port &&
                   (model.portLineThickness != sourceModel.PortLineThickness ||
                    model.portLineStyle != sourceModel.PortLineStyle ||
                    model.portLineColor != sourceModel.PortLineColor ||
                    port.IsMultiple != sourceModel.IsMultiple);
        }

        /// <summary>
        /// Base clean-up runs first, then the kernel's, then that of every model instance and port
        /// instance recursively, and the externals last.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();

            this.kernel.PreDelete();

            foreach (ModelBase item in this.ModelInstanceDictionary)
            {
                item.PreDelete();
            }

            foreach (ModelBase item in this.PortInstanceDictionary)
            {
                item.PreDelete();
            }

            this.PreDeleteEquations();
        }

        /// <summary>
        /// Each external is pre-deleted and its error state removed from this model before the list
        /// is emptied. A null list is skipped.
        /// </summary>
        public void PreDeleteEquations()
        {
            if (this.externals != null)
            {
                foreach (var ext in this.externals)
                {
                    ext.PreDelete();
                    this.ClearErrorState(ext);
                }

                this.externals.Clear();
            }
        }

        /// <summary>
        /// Builds the solver failure text for this model. It returns a diagnostic text when the
        /// solver reported no failed blocks, and null when none of this model's equations sits in a
        /// failed block.
        /// </summary>
        private string FetchModelNotSolvedErrorMessage(IModelBlockCollection solvableBlocks)
        {
            IReadOnlyList<int> failedBlocks = solvableBlocks.FailedToSolveModels;

            // There is no failed block for the model
            if (failedBlocks.Count == 0)
            {
                LogUtilities.WriteDebug("ERROR: Could not find solver error messages for {0} because no failed-to-solve blocks were found.".FormatWith(this.Name));
                return "ERROR: Could not find solver error messages for {0} because no failed-to-solve blocks were found.".FormatWith(this.Name);
            }

            // Find the equation error messages and clear the solver error message if not found
            string errorMessage = this.GetFirstEquationErrorMessage(solvableBlocks, failedBlocks);
            if (errorMessage != null)
            {
                return errorMessage;
            }

            // No failing block holds this model's equations, so the child solver error flag is
            // cleared.
            this.errorState.ChildSolverErrorChanged(false);

            if (!this.ErrorState.HasSolverError)
            {
                // Revision is increased only when no solver error remains after clearing, so
                // observers refresh the cleared state.
                this.Revision++;
            }

            return null;
        }

        private string GetFirstEquationErrorMessage(IModelBlockCollection solvableBlocks, IReadOnlyList<int> failedBlocks)
        {
            // Distinct keeps an equation index from being checked twice. The loop returns for the
            // first index that lands in a failed block, following the enumeration order.
            foreach (var iequation in this.EquationsAndExternalEquationsRecursiveIndex().Distinct())
            {
                // A value of -1 means the equation is in no block and cannot be the cause.
                int block = solvableBlocks.GetBlockEquationAppearsIn(iequation);
                if (block != -1 && failedBlocks.Contains(block))
                {
                    string msg = GetSolverMessageAndVariableTable(solvableBlocks, block);
                    if (!msg.IsNullOrEmpty())
                    {
                        return msg;
                    }

                    // A failed block with an empty solver message still yields a text that names
                    // the block index, and that text is also logged.
                    string fallback = "Error: No error message for Block[{0}]".FormatWith(block);
                    LogUtilities.WriteLine(fallback);
                    return fallback;
                }
            }

            return null;
        }

        private static string GetSolverMessageAndVariableTable(IModelBlockCollection solvableBlocks, int blockIndex)
        {
            return solvableBlocks[blockIndex].SolverMessageAndVariableTable;
        }

        private IEnumerable<int> EquationsAndExternalEquationsRecursiveIndex()
        {
            return this.EquationsAndExternalEquationsRecursive.Select(e => e.Index);
        }

        /// <summary>
        /// Uses the simulation's system solver over all models. It returns null when no system
        /// solver exists, so the top object must be a simulation.
        /// </summary>
        public string FetchModelNotSolvedErrorMessage()
        {
            var simulation = (ISimulation)this.TopObject;
            return simulation.SolnSimulation.SystemSolver == null ? null : this.FetchModelNotSolvedErrorMessage(simulation.SolnSimulation.SystemSolver.AllModels);
        }

        /// <summary>
        /// The base handles its rename first, then every child processes the same originator. Only
        /// a rename of the simulation changes this model's Sim-namespace type key. Any other
        /// originator notifies the externals instead.
        /// </summary>
        public override void ProcessRename(ISimObject originator)
        {
            base.ProcessRename(originator);

            this.ProcessChildRenames(originator);

            if (originator is ISimulation)
            {
                if (this.modelType?.InSimulationNamespace ?? false)
                {
                    // The first level is replaced by the originator's OriginalSubmodelLastName.
                    // For example, levels A, B, C with the value D give a single-part Sim key
                    // "D.B.C".
                    var levels = this.modelType.OriginalLevels;
                    levels[0] = originator.OriginalSubmodelLastName;
                    this.ModelTypePrimaryKey = new NameKey(NamespaceKey.KeyNamespace.Sim, new[] { string.Join(".", levels) });
                }
            }
            else
            {
                // Notify Externals if not a renaming originating from the simulation
                this.NotifyExternals();
            }
        }

        /// <summary>
        /// Tells each external that a rename happened so it can react to the new names.
        /// </summary>
        private void NotifyExternals()
        {
            foreach (External ext in this.externals)
            {
                ext.NotifyExternal();
            }
        }

        /// <summary>
        /// Forwards the same originator to every direct child. Each child recurses further in its
        /// own ProcessRename.
        /// </summary>
        private void ProcessChildRenames(ISimObject originator)
        {
            foreach (var child in this.Children)
            {
                child.ProcessRename(originator);
            }
        }

        /// <summary>
        /// Only enum, fluid type and fluid mix type parameters hold names in their default values,
        /// so only those are renamed.
        /// </summary>
        public void RenameDefaultInTypeParameters(string oldSimName, string newSimName)
        {
            foreach (IParameterInstance param in this.ParameterDictionary)
            {
                if (param.ParameterDataType == ParameterDataType.Enum ||
                    param.ParameterDataType == ParameterDataType.FluidType ||
                    param.ParameterDataType == ParameterDataType.FluidMixType)
                {
                    param.RenameDefaultValue(oldSimName, newSimName);
                }
            }
        }

        /// <summary>
        /// Collects the distinct non-empty string values of fluid type parameters. Values that are
        /// not strings are ignored. It returns an empty set when none exist.
        /// </summary>
        public IReadOnlyCollection<string> GetFluidTypeNamesFromParameters()
        {
            var fluidTypeNames = new HashSet<string>();
            foreach (IParameterInstance param in this.ParameterDictionary)
            {
                if (param.ParameterDataType == ParameterDataType.FluidType)
                {
                    if (param.InstanceValue is string value && !string.IsNullOrEmpty(value))
                    {
                        fluidTypeNames.Add(value);
                    }
                }
            }

            return fluidTypeNames;
        }

        public FluidType FindFluidType(string fluidTypeName)
        {
            return this.FindFluidType(fluidTypeName, false);
        }

        /// <summary>The fluid type by name, as the model's interface hands it out.</summary>
        IFluidType IModelBase.FindFluidType(string fluidTypeName) => FindFluidType(fluidTypeName);

        /// <summary>
        /// Looks in this model's fluid types. One period, as in "Lib1.Water", builds a Lib key. Two
        /// periods, as in "S.Models.Water", build a Sim key. Any other count builds no key, so the
        /// original-key step is skipped. Null or empty names give null.
        /// </summary>
        public FluidType FindFluidType(string fluidTypeName, bool considerOriginalKey)
        {
            if (string.IsNullOrEmpty(fluidTypeName))
            {
                return null;
            }

            int nPeriod = fluidTypeName.Count(c => c == '.');
            NameKey localKey = null;
            FluidType localFt = null;
            if (nPeriod == 1)
            {
                // find in flowsheet instance model source lib path
                localKey = new NameKey(NamespaceKey.NamespacePrefix.Lib, fluidTypeName);
                // Each fluid type visited has its cached primary key cleared before comparing, so
                // keys changed by renames are rebuilt.
                localFt = this.FluidTypesDictionary.FirstOrDefault((ft) => {ft.ClearPrimaryKeyCache(); return ft.PrimaryKey.Equals(localKey);});

                if (localFt != null)
                {
                    return localFt;
                }
            }
            else if (nPeriod == 2)
            {
                // find in flowsheet instance model instance path
                localKey = new NameKey(NamespaceKey.NamespacePrefix.Sim, fluidTypeName);
                FluidType localFts = this.FluidTypesDictionary.FirstOrDefault((ft) => {ft.ClearPrimaryKeyCache(); return ft.PrimaryKey.Equals(localKey);});

                if (localFts != null)
                {
                    return localFts;
                }
            }

            // find in flowsheet instance model restore key path
            if (localKey != null & considerOriginalKey)
            {
                // Runs only when a key was built and the caller asked for it. The lookup then
                // retries with that key's OriginalKey, which lets a renamed type still be found by
                // its earlier name.
                if (this.FluidTypesDictionary.TryGetSimObject(localKey.OriginalKey, out localFt))
                {
                    return localFt;
                }
            }

            return localFt;
        }

        /// <summary>
        /// Resolves a fluid type outside this model. One period reads the library object for a Lib
        /// key. Two periods look up the Sim key in the top object's primary key dictionary. Any
        /// other count, including an empty name, returns null.
        /// </summary>
        public FluidType FindFluidTypeInLibrary(string fluidTypeName)
        {
            if (fluidTypeName == null)
            {
                return null;
            }

            int nPeriod = fluidTypeName.Count(c => c == '.');
            if (nPeriod == 1)
            {
                var libKey = new NameKey(NamespaceKey.NamespacePrefix.Lib, fluidTypeName);
                if (libKey.GetLibraryObject() is FluidType libFluidType)
                {
                    return libFluidType;
                }
            }
            else if (nPeriod == 2)
            {
                var fluidTypeKey = new NameKey(NamespaceKey.NamespacePrefix.Sim, fluidTypeName);
                if (!this.TopObject.PrimaryKeyDictionary.TryGetValueFromName(fluidTypeKey, out var instance))
                {
                    return null;
                }
                else
                {
                    return instance as FluidType;
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves a library or simulation object by dotted name and also returns the key it
        /// built. The name must not be null or empty. For other period counts both the object and
        /// the key are null. A key can be returned even when no object is found.
        /// </summary>
        public KeyValuePair<T, NameKey> FindSimObjectTypeByNameKeyInLibrary<T>(string typeNameKey)
            where T : class, ISimObject
        {
            AssertUtilities.IsNotNullOrEmpty(typeNameKey);

            NameKey key = null;
            T o = null;

            int nPeriod = typeNameKey.Count(c => c == '.');
            switch (nPeriod)
            {
                case 1:
                    key = new NameKey(NamespaceKey.NamespacePrefix.Lib, typeNameKey);
                    o = key.GetLibraryObject() as T;
                    break;

                case 2:
                    string[] l = typeNameKey.Split('.');
                    // Only the last two segments are kept, and the first is replaced by the name
                    // of the top object's top object. So "X.Models.Pump" is searched as that name
                    // plus Models and Pump.
                    key = new NameKey(NamespaceKey.KeyNamespace.Sim, new[] { this.TopObject.TopObject.Name, l[1], l[2] });
                    this.TopObject.PrimaryKeyDictionary.TryGetValueFromName(key, out var simobj);
                    o = simobj as T;
                    break;
            }

            return new KeyValuePair<T, NameKey>(o, key);
        }

        /// <summary>
        /// When the model type was deleted, the port is created on demand for the given name and
        /// direction. Otherwise the direction plays no part: the port is looked up by name only,
        /// and null is returned when it is absent.
        /// </summary>
        public ModelBase FindPort(string portName, DirectionType portDirection)
        {
            if (ModelTypeDeleted)
            {
                return CreatePortOnDemand(portName, portDirection);
            }

            this.KernelDeprecated.PortInstanceDictionary.TryGetSimObject(portName, out var port);

            return port;
        }
    }
}
