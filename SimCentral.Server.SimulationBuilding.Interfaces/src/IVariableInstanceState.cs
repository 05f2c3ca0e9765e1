using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

// The simulation's own variable classes (079) implement these; callers reach them through IVariableInstance.
namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The array shape and values a variable instance holds for itself (VariableInstanceState).
    /// </summary>
    public interface IVariableInstanceState : IDisposable
    {
        int ArraySize { get; }

        ComponentSetType ComponentSet { get; }


        void Unregister();

        void ValidateAndResizeArray();

        ArraySupportVectorType VariableVectorType { get; }

        IVariableData this[int index] { get; }

        IVariableData this[string elementName] { get; }
    }
}
