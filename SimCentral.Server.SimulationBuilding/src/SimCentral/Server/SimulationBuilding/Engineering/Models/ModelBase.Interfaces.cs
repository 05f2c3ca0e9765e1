namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;

    /// <summary>
    /// The IModelBase/IIntModelBase members of the older model classes, taken from the submodel, port and
    /// connector dictionaries they keep. Writing the simulation file and extending models are done by
    /// NewCode's kernels (Flowsheet, Submodel, ModelKernel), which the simulation builds.
    /// </summary>
    public abstract partial class ModelBase
    {
        private const string NotInNewCodeBase = "This class is not supposed to be used in New perf code base";

        /// <summary>Null for a single model; for an array (submodel container or multiport) the model and its elements.</summary>
        public IEnumerable<IModelBase> AllArrayElements =>
            Elements == null ? null : new IModelBase[] { this }.Concat(Elements.SelectMany(e => e.AllArrayElements ?? new IModelBase[] { e }));

        public bool IsArray() => Elements != null;

        public int ArraySize() => Elements?.Count() ?? 0;

        /// <summary>The name of the element at the index (e.g. E10[5]); a single model answers its own name.</summary>
        public string GetElementName(short index) => Elements == null ? Name : Elements.ElementAtOrDefault(index)?.Name;

        /// <summary>The dotted path from the flowsheet's submodel down to this model; empty for a flowsheet.</summary>
        public string GetSubmodelFullName()
        {
            if (this is Flowsheet)
            {
                return string.Empty;
            }

            string name = Name;
            for (var owner = Owner as ModelBase; owner != null && !(owner is Flowsheet); owner = owner.Owner as ModelBase)
            {
                name = owner.Name + "." + name;
            }

            return name;
        }

        public IEnumerable<IModelBase> GetAllSubmodels() => AllSubmodels;

        public IModelBase FindModelKernel(string flattenName) => FindModel(flattenName.Split('.'));

        public void AddMissingFluidType(string fluidTypeName)
        {
            if (missingFluidTypes == null)
            {
                missingFluidTypes = new List<NameKey>();
            }

            var key = new NameKey(fluidTypeName);
            if (!missingFluidTypes.Contains(key))
            {
                missingFluidTypes.Add(key);
            }
        }

        /// <summary>The model's type was deleted from the simulation: the model (and its owners) show it as missing.</summary>
        public void UpdateDeleteModelType(ISimulation sim)
        {
            ModelTypeDeleted = true;
        }

        public IModelBase InstantiateExtendedSubModel(ISimulationInternal simulation, IModelType modelType, string instanceName = null)
        {
            throw new NotImplementedException(NotInNewCodeBase);
        }

        public void AssembleConnectors(XNamespace ns, XElement element)
        {
            throw new NotImplementedException(NotInNewCodeBase);
        }

        public void AssembleSubmodels(XNamespace ns, XElement element)
        {
            throw new NotImplementedException(NotInNewCodeBase);
        }

        public void AssemblePorts(XNamespace ns, XElement element)
        {
            throw new NotImplementedException(NotInNewCodeBase);
        }

        public void AssembleConnectionModelVariables(XNamespace ns, XElement pElement)
        {
            throw new NotImplementedException(NotInNewCodeBase);
        }

        public void AssembleVariables(XNamespace ns, XElement pElement)
        {
            throw new NotImplementedException(NotInNewCodeBase);
        }
    }
}
