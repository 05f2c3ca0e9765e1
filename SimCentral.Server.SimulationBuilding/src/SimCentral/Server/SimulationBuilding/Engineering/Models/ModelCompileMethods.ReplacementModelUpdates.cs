/*
 * Points a replacement model at its library entry and recompiles it as a port, tests whether it is
 * a port instance, and reports the simulation object as removed unless the compile is only a
 * library name change.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static partial class ModelCompileMethods
    {
        private partial struct Replacement
        {
            private readonly void ModelUpdates()
            {
                // copy defaults in place
                modelBase.ModelTypePrimaryKey = ((LmModelBase)libObject).ModelTypeKey;
                modelBase.SourceObjectId = libObject.ObjectId;
                // The type key and source id are assigned first so they are already on the model
                // when it is recompiled as a port implementation.
                CompileModelForModelUpdates(modelBase, (LmModelBase)libObject, work, ModelImplementationType.Port);
            }

            private readonly bool IsPortInstance() => modelBase.Implementation == ModelImplementationType.Port;

            private readonly void AddRemovedItem()
            {
                // A library name change leaves the work's removed items untouched.
                if (!compileOptions.IsLibNameChange)
                {
                    work.AddRemovedItem(simObject);
                }
            }
        }
    }
}
