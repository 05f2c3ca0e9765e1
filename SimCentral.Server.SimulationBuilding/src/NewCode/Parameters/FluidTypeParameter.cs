namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Shared;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A parameter whose value names a fluid type (by its relative path, e.g. "Lib1.Water"); keeps the
    /// resolved fluid type, its referenced-by link and the model's missing-fluid record in step with
    /// that name, as CurveTypeParameter does for curve types.
    /// </summary>
    public class FluidTypeParameter : BaseParameter<string>
    {
        private IFluidType fluidType;

        public FluidTypeParameter(Simulation s, ModelKernel m, IParameter parameterType) : base(s, m, parameterType)
        {
            var fluidTypeName = parameterType.InstanceValue as string;
            this.SetFluidType(Resolve(this, fluidTypeName, s), s, m);
            this.CheckForMissingFluidTypeAndUpdateLibUsage(s, m, fluidTypeName);
        }

        /// <summary>The fluid type the parameter names, or null when the name is empty or not found.</summary>
        public IFluidType FluidType => this.fluidType;

        public override void SetValue(Simulation simulation, ModelKernel modelKernel, string v, int arrayIndex = 0, bool isSetByUser = true, IList<object> requiringSolve = null)
        {
            string oldName = this.Arr.Element?[arrayIndex].Item1;
            v ??= string.Empty;

            this.SetFluidType(Resolve(this, v, simulation), simulation, modelKernel);
            if (!string.IsNullOrEmpty(oldName))
            {
                RemoveMissingFluidType(oldName, modelKernel);
            }

            v = AbstractParameter.FormatTypeValue(simulation, v);
            this.CheckForMissingFluidTypeAndUpdateLibUsage(simulation, modelKernel, v);
            base.SetValue(simulation, modelKernel, v, arrayIndex, isSetByUser, requiringSolve);
        }

        /// <summary>
        /// Resolves the named fluid type again (after the library or the simulation's fluids changed)
        /// and passes the change on to the model's variables that take their components from it (the
        /// parameter's references, as every parameter passes them on).
        /// </summary>
        public override void UpdateReference(ModelKernel modelKernel, Simulation sim, int index = 0, bool typePropagation = false, IList<object> requiringSolve = null, SimulationReferenceSupport.PropagationReason? reason = null)
        {
            string name = this.GetValue(index);
            this.SetFluidType(Resolve(this, name, sim), sim, modelKernel);
            this.CheckForMissingFluidTypeAndUpdateLibUsage(sim, modelKernel, name);
            base.UpdateReference(modelKernel, sim, index, typePropagation, requiringSolve, reason);
        }

        public override bool CompareArrayElementValue(AbstractParameter p, int i)
        {
            string other = ((FluidTypeParameter)p).Arr.Element[i].Item1;
            string mine = this.Arr.Element[i].Item1;
            return !string.IsNullOrEmpty(other) && !string.IsNullOrEmpty(mine) && !string.Equals(other, mine, StringComparison.OrdinalIgnoreCase);
        }

        public override string GetElementValueForPersistence(int index)
        {
            return this.GetRelativeInstanceValueOfElement(index);
        }

        public override bool TestEqual(string expression, string obj) => string.Equals(this.GetValue(0), obj, StringComparison.OrdinalIgnoreCase);

        public override bool TestNotEqual(string expression, string obj) => !this.TestEqual(expression, obj);

        private static IFluidType Resolve(ISimObject parameter, string fluidTypeName, Simulation simulation)
        {
            return string.IsNullOrEmpty(fluidTypeName) ? null : SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<IFluidType>(parameter, fluidTypeName, simulation);
        }

        /// <summary>
        /// Moves the referenced-by registration from the old fluid type to the new one.
        /// </summary>
        internal void SetFluidType(IFluidType newFluidType, Simulation simulation, ModelKernel modelKernel)
        {
            if (ReferenceEquals(newFluidType, this.fluidType))
            {
                return;
            }

            short paramIndex = modelKernel == null ? (short)-1 : (short)modelKernel.SourceModelType.ParameterDictionary.IndexOf(this.LmParameterType);
            if (this.fluidType != null && modelKernel != null)
            {
                this.fluidType.RemoveReferencedBy(simulation.ObjectId, modelKernel.ObjectId, paramIndex);
            }

            this.fluidType = newFluidType;
            if (this.fluidType != null && modelKernel != null)
            {
                this.fluidType.AddReferencedBy(simulation.ObjectId, modelKernel.ObjectId, paramIndex);
            }
        }

        private static void RemoveMissingFluidType(string fluidTypeName, ModelKernel modelKernel)
        {
            if (modelKernel != null)
            {
                modelKernel.RemoveMissingFluidType(SimCentral.Server.SimulationBuilding.Engineering.Models.ModelCompileMethods.PrefixKeyNamespaceForMissingFluidName(fluidTypeName));
            }
        }

        private void CheckForMissingFluidTypeAndUpdateLibUsage(Simulation simulation, ModelKernel modelKernel, string fluidTypeName)
        {
            if (string.IsNullOrEmpty(fluidTypeName))
            {
                return;
            }

            if (this.fluidType == null)
            {
                modelKernel?.AddMissingFluidType(SimCentral.Server.SimulationBuilding.Engineering.Models.ModelCompileMethods.PrefixKeyNamespaceForMissingFluidName(fluidTypeName));
                if (fluidTypeName.Count(c => c == '.') == 1)
                {
                    // A library-qualified name ("Lib1.Water") keeps its library in use even when the
                    // fluid is not found there.
                    simulation.LibrariesInUse.Add(fluidTypeName.Substring(0, fluidTypeName.IndexOf('.')));
                }
            }
            else if (this.fluidType.IsLibraryNameSpace)
            {
                simulation.LibrariesInUse.Add(((NameKey)this.fluidType.PrimaryKey).FirstName);
            }
        }
    }
}
