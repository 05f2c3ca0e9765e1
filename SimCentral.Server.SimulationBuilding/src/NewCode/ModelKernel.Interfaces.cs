namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using ISimulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation;
    using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
    using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

    /// <summary>
    /// The model members a kernel takes from the model it belongs to (its container: the flowsheet,
    /// submodel, port or connector that holds it) or answers from its own contents.
    /// </summary>
    public partial class ModelKernel
    {
        private IGraphicalContainer ContainerGraphics => (IGraphicalContainer)this.container;

        private ISimulation KernelSimulation => (ISimulation)SimObjectKernel.TopObject(this);

        #region IGraphicalContainer (the container's graphics)

        public ICanvasGraphicalObject AddGraphicalObject(string name) => this.ContainerGraphics.AddGraphicalObject(name);

        public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name) => this.ContainerGraphics.AddGraphicalObject(owner, name);

        /// <summary>
        /// Adds a second graphic of the model (a reference on the canvas), copied from its graphic of
        /// the given name and placed at the given position; returns the new graphic's name.
        /// </summary>
        public string AddModelReference(string graphicalObjectName, GraphicalProperties position)
        {
            if (!this.GraphicalObjectsDictionary.TryGetValue(graphicalObjectName, out var copiedGraphicalObject))
            {
                throw new KeyNotFoundException(nameof(graphicalObjectName));
            }

            var referenceName = this.UniqueName("Graphic");
            var reference = (ICanvasGraphicalObject)copiedGraphicalObject.CopyItem(this, referenceName);
            SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalObject.SetGraphicalObjectData(position, reference, 0, 0);
            this.GraphicalObjectsDictionary.Add(referenceName, reference);
            this.Revision++;
            reference.Revision++;
            return reference.Name;
        }

        public bool RemoveGraphicalObject(string name) => this.ContainerGraphics.RemoveGraphicalObject(name);

        public void LoadGraphicData() => this.ContainerGraphics.LoadGraphicData();

        /// <summary>Whether a child of the kernel, or a graphic of its container, has the name.</summary>
        public bool IsNameInUse(string name) => this.HaveSimObject(name) || this.ContainerGraphics.IsNameInUse(name);

        #endregion

        #region IModelBase

        /// <summary>Whether the kernel holds any model children (submodels, ports, connectors, equations, variables or parameters).</summary>
        public bool HaveSimObjects() => this.SubmodelCount > 0 || this.PortCount > 0 || this.ConnectorCount > 0 || (this.Equations?.Count ?? 0) > 0 || this.VariableCount > 0 || this.ParameterCount > 0;

        /// <summary>A fluid type by name, as the model's fluid type parameters resolve it.</summary>
        public IFluidType FindFluidType(string fluidTypeName)
        {
            return this.Parameters?.OfType<FluidTypeParameter>().Select(p => p.FluidType).FirstOrDefault(f => f != null && (string.Equals(f.Name, fluidTypeName, StringComparison.OrdinalIgnoreCase) || string.Equals(f.PrimaryKey.FullName, fluidTypeName, StringComparison.OrdinalIgnoreCase)));
        }

        public string GetCurrentIconNameFromConditions() => ((IModelBase)this.container).GetCurrentIconNameFromConditions();

        public void LoadIcon()
        {
            NewCode.GraphicalContainer.SelectIcon(this, (Simulation)this.KernelSimulation);
        }

        /// <summary>The text of the model's dynamic connection errors for its tool tip (none when the model has none).</summary>
        public string GetDynamicConnectionErrorForTooltip() => this.HasDynamicConnectionError ? this.ErrorState?.ToString() : string.Empty;

        /// <summary>Flowsheet equations are added to the flowsheet's kernel through the flowsheet.</summary>
        public IEquation AddEquation(string name, string formula)
        {
            return this.container is Flowsheet flowsheet ? flowsheet.AddEquation(name, formula) : throw NotOnFlowsheet(nameof(this.AddEquation));
        }

        /// <summary>Flowsheet variables are added to the flowsheet's kernel through the flowsheet.</summary>
        public IVariableInstance AddVariable(string name, string varType)
        {
            return this.container is Flowsheet flowsheet ? flowsheet.AddVariable(name, varType) : throw NotOnFlowsheet(nameof(this.AddVariable));
        }

        public void AssembleSubmodels(XNamespace ns, XElement element)
        {
            if (this.container is Flowsheet flowsheet)
            {
                flowsheet.AssembleSubmodels(ns, element);
            }
        }

        public void AssembleConnectors(XNamespace ns, XElement element)
        {
            if (this.container is Flowsheet flowsheet)
            {
                flowsheet.AssembleConnectors(ns, element);
            }
        }

        public void AssemblePorts(XNamespace ns, XElement element)
        {
            if (this.container is Flowsheet flowsheet)
            {
                ((IModelBase)flowsheet).AssemblePorts(ns, element);
            }
        }

        #endregion

        #region IModelInstance

        IModelInstance IModelInstance.AddModelInstance(string name, ILmModelBase source)
        {
            return ((IModelInstance)this.container).AddModelInstance(name, source);
        }

        /// <summary>Whether the flattened name is the kernel's own or one of its immediate submodels'.</summary>
        public bool IsChildInSelfOrImmediateSubModels(string flattenName)
        {
            string ownName = this.GetSubmodelFullName();
            if (string.Equals(ownName, flattenName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return this.Models?.Any(m => string.Equals(string.IsNullOrEmpty(ownName) ? m.Name : ownName + "." + m.Name, flattenName, StringComparison.OrdinalIgnoreCase)) ?? false;
        }

        #endregion

        #region IIntModelBase

        /// <summary>Trends are kept by flowsheets; a kernel shows its flowsheet's.</summary>
        public IEnumerable<Trend> GetTrends() => this.container is Flowsheet flowsheet ? flowsheet.GetTrends() : Enumerable.Empty<Trend>();

        /// <summary>Profiles are kept by flowsheets; a kernel shows its flowsheet's.</summary>
        public IEnumerable<Profile> GetProfiles() => this.container is Flowsheet flowsheet ? flowsheet.GetProfiles() : Enumerable.Empty<Profile>();

        public void UpdateDeleteModelType(ISimulation sim)
        {
            if (this.container is Submodel submodel)
            {
                submodel.UpdateDeleteModelType(sim);
            }
        }

        /// <summary>Makes the equations of the kernel's external equation sets (after their DLLs changed).</summary>
        public void CompileExternals()
        {
            foreach (IExternal external in this.Externals)
            {
                external.EnsureExternalEquationsAreCreated();
            }
        }

        /// <summary>The kernel's fluid type parameters take their fluids' components again.</summary>
        public void UpdateInstanceWhenFluidComponentsChange()
        {
            foreach (FluidTypeParameter parameter in this.Parameters?.OfType<FluidTypeParameter>() ?? Enumerable.Empty<FluidTypeParameter>())
            {
                parameter.UpdateReference(this, (Simulation)this.KernelSimulation);
            }
        }

        /// <summary>Children are added to a kernel through its submodels, ports, connectors and type, not as sim objects.</summary>
        public void AddChild(ISimObject simObject) => throw new NotSupportedException(StringUtilities.FormatWith("'{0}' is added to a model through its type.", simObject?.Name));

        public void RemoveChild(ISimObject child) => throw new NotSupportedException(StringUtilities.FormatWith("'{0}' is removed from a model through its type.", child?.Name));

        /// <summary>Variable references are kept by the flowsheet (Flowsheet.AddVariableReference); a kernel has none to add.</summary>
        public void AddVariableReferences(WorkInProgress work)
        {
        }

        // Type propagation is suppressed simulation-wide: the kernel records its types with its simulation.
        public void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType) => this.KernelSimulation.SuppressedPropagationModelTypes.Add(newSuppressedPropagationModelType);

        public void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType) => this.KernelSimulation.SuppressedPropagationFluidTypes.Add(newSuppressedPropagationFluidType);

        public bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType) => this.KernelSimulation.SuppressedPropagationCurveTypes.Add(newSuppressedPropagationCurveType);

        public void ClearSuppressedPropagationModelType() => this.KernelSimulation.SuppressedPropagationModelTypes.Clear();

        public void ClearSuppressedPropagationFluidType() => this.KernelSimulation.SuppressedPropagationFluidTypes.Clear();

        public void ClearSuppressedPropagationCurveType() => this.KernelSimulation.SuppressedPropagationCurveTypes.Clear();

        private static NotSupportedException NotOnFlowsheet(string what)
        {
            return new NotSupportedException(StringUtilities.FormatWith("{0}: only a flowsheet takes user variables and equations.", what));
        }

        #endregion
    }
}
