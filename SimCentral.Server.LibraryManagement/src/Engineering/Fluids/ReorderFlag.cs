/*
 * Mutable holder for one reordered flag; as a class instance, every holder of the same reference
 * sees each update.
 */
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
using static SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    public class ReorderFlag
    {
        public bool HasBeenReordered { get; set; }
    }
}
