using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public abstract partial class FluidComponentBase
    {
        /// <summary>
        /// Adds a child under its name; a fluid component also joins the components, at its old
        /// place when it comes back from a rename. A new one gets the next sequence number.
        /// </summary>
        public virtual void AddSimObject(ISimObject simObject, bool renameComponent, int index)
        {
            UpdateSimObjectSequenceId(simObject);
            children.Add(simObject.Name, simObject);

            if (simObject is IFluidComponent fluidComponent)
            {
                fluidComponentDictionary.Add(fluidComponent.Name, fluidComponent, renameComponent && index >= 0, index);
                staleFluidComponents = true;
            }
        }
    }
}
