using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    public partial class ModelKernel
    {
        /// <summary>
        /// Adds a child under its name and to the dictionary of its kind (parameters, variables,
        /// submodels, ...), giving it the next sequence number of that kind when it has none.
        /// Submodels and ports are also kept among all submodels.
        /// </summary>
        public void AddSimObject(ISimObject simObject)
        {
            UpdateSimObjectSequenceId(simObject);

            var key = TypeId.GetKeyType(simObject.GetType());
            if (keyTypeToDictionaryMap.TryGetValue(key, out var simObjectDictionary))
            {
                simObjectDictionary.Add(simObject.Name, simObject);
            }

            children.Add(simObject.Name, simObject);

            if (simObject is LmModelBase submodel)
            {
                allSubmodelsDictionary.Add(submodel.Name, submodel);
            }
        }
    }
}
