/*
 * Answers the submodel's model interfaces by forwarding to the kernels in its element array and to
 * its graphical container. Values that describe one model, such as the error state, dictionaries,
 * counts, tooltips and suppressed-propagation changes, come from the first kernel. Flags are true
 * if any kernel reports them, lists and reports are joined across kernels in element order, and
 * compile and update calls run on each kernel in turn. Adding equations, variables, children or
 * model instances, and writing XML, throw NotSupportedException, while trends and profiles come
 * back empty. With a null element array, first-kernel members give null, zero, false or empty, and
 * the loops do nothing.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

    /// <summary>
    /// The model members a submodel answers from its kernels (its first element for a scalar
    /// submodel, every element where all of them act) and from its own graphics.
    /// </summary>
    public partial class Submodel
    {
        /// <summary>
        /// Null when the element array is null; a non-null array with no elements makes the [0]
        /// index throw, so callers of first-kernel members need at least one element when the array
        /// exists.
        /// </summary>
        private ModelKernel FirstKernel => this.Arr.Element?[0];

        /// <summary>
        /// Falls back to an empty sequence, so every Any, SelectMany and foreach over the kernels
        /// is safe on a null array and yields false, empty or no calls.
        /// </summary>
        private IEnumerable<ModelKernel> Kernels => this.Arr.Element ?? Enumerable.Empty<ModelKernel>();

        #region IGraphicalContainer (the submodel's own graphics)

        public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name) => this.graphicalContainer.AddGraphicalObject(owner, name);

        public bool RemoveGraphicalObject(string name) => this.graphicalContainer.RemoveGraphicalObject(name, out _);

        public void LoadGraphicData() => this.graphicalContainer.LoadGraphicData(this);

        /// <summary>
        /// A name is taken if the graphics already hold it or if any kernel has a sim object by
        /// that name, so a new graphic cannot reuse a kernel child's name.
        /// </summary>
        public bool IsNameInUse(string name) => this.graphicalContainer.IsNameInUse(name) || this.HaveSimObject(name);

        /// <summary>
        /// Passes this submodel as the owner, so uniqueness is judged within its own graphics.
        /// </summary>
        public string UniqueName(string root) => this.graphicalContainer.UniqueName(this, root);

        #endregion

        #region IModelBase (from the kernels)

        /// <summary>
        /// Only the first element's error state is read; errors in later elements are not reflected
        /// here.
        /// </summary>
        public IErrorState ErrorState => this.FirstKernel?.ErrorState;

        public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary => this.FirstKernel?.VariableDictionary;

        public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary => this.FirstKernel?.ParameterDictionary;

        /// <summary>
        /// Builds a new list on each call, joining every kernel's parameters in element order; two
        /// elements with 3 parameters each give 6 entries.
        /// </summary>
        public IList<IParameterInstance> ParametersRecursive => this.Kernels.SelectMany(k => k.ParametersRecursive).ToList();

        /// <summary>
        /// Counts come from the first element alone and are not multiplied by the array size; they
        /// are 0 with no array.
        /// </summary>
        public int VariableCount => this.FirstKernel?.VariableCount ?? 0;

        public int ParameterCount => this.FirstKernel?.ParameterCount ?? 0;

        /// <summary>
        /// Each of these flags is set when any element raises it, so one faulty element marks the
        /// whole submodel.
        /// </summary>
        public bool HasFluidMixed => this.Kernels.Any(k => k.HasFluidMixed);

        public bool HasDynamicConnectionError => this.Kernels.Any(k => k.HasDynamicConnectionError);

        public bool HasInternalPortConnectorWarning => this.Kernels.Any(k => k.HasInternalPortConnectorWarning);

        public string ErrorDueToConnectedParameters => this.FirstKernel?.ErrorDueToConnectedParameters;

        /// <summary>A submodel counts no connections of its own; they are the flowsheet's.</summary>
        int IModelBase.ConnectionCount
        {
            // Reads go to the class's own ConnectionCount; writes through the interface always
            // throw.
            get => this.ConnectionCount;
            set => throw new NotSupportedException("A submodel's connections are counted by its flowsheet.");
        }

        /// <summary>Marking a submodel's type missing marks it deleted; clearing it clears that mark.</summary>
        bool IModelBase.ModelTypeMissing
        {
            get => this.ModelTypeMissing;
            set => this.ModelTypeDeleted = value;
        }

        public bool HaveSimObject(string name) => this.Kernels.Any(k => k.HaveSimObject(name));

        public bool HaveSimObjects() => this.Kernels.Any(k => k.HaveSimObjects());

        /// <summary>
        /// Select is lazy, so kernels are asked in element order only until one returns a fluid
        /// type; the result is null if none does.
        /// </summary>
        public IFluidType FindFluidType(string fluidTypeName) => this.Kernels.Select(k => k.FindFluidType(fluidTypeName)).FirstOrDefault(f => f != null);

        /// <summary>
        /// Each kernel compiles with the same work and options, in element order.
        /// </summary>
        public void Compile(WorkInProgress work, ICompileOptions compileOptions)
        {
            foreach (ModelKernel kernel in this.Kernels)
            {
                kernel.Compile(work, compileOptions);
            }
        }

        public void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables)
        {
            foreach (ModelKernel kernel in this.Kernels)
            {
                kernel.UpdateMode(mode, variables);
            }
        }

        public void UpdateChildrenModelTypeMissing()
        {
            foreach (ModelKernel kernel in this.Kernels)
            {
                kernel.UpdateChildrenModelTypeMissing();
            }
        }

        /// <summary>
        /// Gives null when there is no first kernel, while the dynamic connection tooltip below
        /// falls back to an empty string.
        /// </summary>
        public string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation) => this.FirstKernel?.GetModelNotSolvedToolTip(errorLevel, simulation);

        public string GetDynamicConnectionErrorForTooltip() => this.FirstKernel?.GetDynamicConnectionErrorForTooltip() ?? string.Empty;

        public void LoadIcon() => this.FirstKernel?.LoadIcon();

        /// <summary>
        /// Each kernel's report is made with the same header and options and joined with no
        /// separator; no kernels gives an empty string.
        /// </summary>
        public string ModelInstanceReport(string header = "Nothing", bool showModelTooltip = false, bool showVariableValues = true, ISimulationInternal simulation = null)
        {
            return string.Concat(this.Kernels.Select(k => k.ModelInstanceReport(header, showModelTooltip, showVariableValues, simulation)));
        }

        public string ModelInstanceReportWithOptions(ISimulationInternal simulation, IModelInstanceReportStructureOptions options, string header = "Nothing")
        {
            return string.Concat(this.Kernels.Select(k => k.ModelInstanceReportWithOptions(simulation, options, header)));
        }

        /// <summary>Only a flowsheet takes user variables and equations.</summary>
        public IEquation AddEquation(string name, string formula) => throw new NotSupportedException(StringUtilities.FormatWith("Equation '{0}': only a flowsheet takes user equations.", name));

        /// <summary>
        /// Throws before anything is added; the name is put into the message.
        /// </summary>
        public IVariableInstance AddVariable(string name, string varType) => throw new NotSupportedException(StringUtilities.FormatWith("Variable '{0}': only a flowsheet takes user variables.", name));

        // A submodel is written, with its contents, by the flowsheet that holds it.
        public void AssembleSubmodels(XNamespace ns, XElement element) => throw new NotSupportedException("A submodel is written by its flowsheet.");

        public void AssemblePorts(XNamespace ns, XElement element) => throw new NotSupportedException("A submodel is written by its flowsheet.");

        public void AssembleConnectors(XNamespace ns, XElement element) => throw new NotSupportedException("A submodel is written by its flowsheet.");

        #endregion

        #region IModelInstance

        /// <summary>
        /// Explicit interface member, so it is reached only through an IModelInstance reference.
        /// </summary>
        IModelInstance IModelInstance.AddModelInstance(string name, ILmModelBase source) => throw new NotSupportedException(StringUtilities.FormatWith("'{0}': submodels are added to a submodel through its type.", name));

        public bool IsChildInSelfOrImmediateSubModels(string flattenName) => this.Kernels.Any(k => k.IsChildInSelfOrImmediateSubModels(flattenName));

        #endregion

        #region IIntModelBase

        // Trends and profiles are kept by flowsheets.
        public IEnumerable<Trend> GetTrends() => Enumerable.Empty<Trend>();

        /// <summary>
        /// Always empty, so callers collecting trends or profiles across models get nothing from a
        /// submodel.
        /// </summary>
        public IEnumerable<Profile> GetProfiles() => Enumerable.Empty<Profile>();

        public void CompileExternals()
        {
            foreach (ModelKernel kernel in this.Kernels)
            {
                kernel.CompileExternals();
            }
        }

        public void UpdateInstanceWhenFluidComponentsChange()
        {
            foreach (ModelKernel kernel in this.Kernels)
            {
                kernel.UpdateInstanceWhenFluidComponentsChange();
            }
        }

        /// <summary>
        /// The null-conditional on Name lets a null argument still produce this
        /// NotSupportedException rather than a null reference error.
        /// </summary>
        public void AddChild(ISimObject simObject) => throw new NotSupportedException(StringUtilities.FormatWith("'{0}' is added to a submodel through its type.", simObject?.Name));

        public void RemoveChild(ISimObject child) => throw new NotSupportedException(StringUtilities.FormatWith("'{0}' is removed from a submodel through its type.", child?.Name));

        /// <summary>Variable references are kept by the flowsheet; a submodel has none to add.</summary>
        public void AddVariableReferences(WorkInProgress work)
        {
        }

        /// <summary>
        /// Suppressed-propagation changes reach only the first kernel; with none, the curve update
        /// returns false and the others do nothing.
        /// </summary>
        public void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType) => this.FirstKernel?.UpdateSuppressedPropagationModelType(newSuppressedPropagationModelType);

        public void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType) => this.FirstKernel?.UpdateSuppressedPropagationFluidType(newSuppressedPropagationFluidType);

        public bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType) => this.FirstKernel?.UpdateSuppressedPropagationCurveType(newSuppressedPropagationCurveType) ?? false;

        public void ClearSuppressedPropagationModelType() => this.FirstKernel?.ClearSuppressedPropagationModelType();

        public void ClearSuppressedPropagationFluidType() => this.FirstKernel?.ClearSuppressedPropagationFluidType();

        public void ClearSuppressedPropagationCurveType() => this.FirstKernel?.ClearSuppressedPropagationCurveType();

        #endregion
    }
}
