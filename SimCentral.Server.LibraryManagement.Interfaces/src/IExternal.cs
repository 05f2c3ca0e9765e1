/*
 * A disposable sim object tied to an external DLL. It exposes the external equations, the DLL
 * interface info, an equation set container and error history. It also carries the shared solve,
 * error and lookup members.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IExternal : ISimObject, IDisposable, IErrors
    {
        ISolnEquations ExternalEquations { get; }
        IExternalDllInterface ExternalDllInterfaceInfo { get; }
        IExternalEquationSetContainer ExternalEquationSetContainer { get; }
        string ErrorHistory { get; }
        void NotifyThermo();
        /// <summary>
        /// The new modifier hides a same-named method inherited through a base interface. Calls
        /// made through IExternal bind to this one.
        /// </summary>
        new void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);
        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
