/*
 * Describes an external DLL by its DLL name, class name and raw parameter string. It offers a
 * dictionary form of those parameters and reports duplicate entries and a dirty flag. Listeners
 * subscribe with AttachEvent and unsubscribe with DetachEvent. Validate, error and tooltip setters
 * manage error state. ThermoParameters and ExternalParameters return parameter names as arrays.
 */
using System;
using SimCentral.Server.Shared;
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IExternalDllInterface : ISimObject
    {
        bool Error { get; }
        string DllName { get; set; }
        string ClassName { get; set; }
        /// <summary>
        /// Parameters is settable text, while ParameterDictionary is read-only, so changes go
        /// through the string.
        /// </summary>
        string Parameters { get; set; }
        Dictionary<string, string> ParameterDictionary { get; }
        string ToolTip { get; }
        int ListenerCount { get; }
        string Config { get; }
        ISimObject ConfigSimObject { get; set; }
        bool CanNotifyThermo { get; set; }
        string ErrorHistory { get; }

        DuplicatesContainer DuplicateParameters { get; }
        bool ExternalParametersDirty { get; set; }

        bool IsConfigParameterSpecified { get; }

        void SetTooltip(string message);

        void SetError(bool status);
        void Validate();
        string[] ThermoParameters();
        string[] ExternalParameters();
        /// <summary>
        /// Pair each AttachEvent with a DetachEvent that passes the same handler instance, so the
        /// handler does not stay subscribed.
        /// </summary>
        void AttachEvent(EventHandler dllInfoChanged);
        void DetachEvent(EventHandler dllInfoChanged);
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);

        void AddErrorMessage(string message);

        bool StopIntegratingTopObject();

        List<ISimObject> GetChildrenByName(string childName);

        ISimObject GetChildBySubmodelName(string childName);

        void ProcessNameChange(string oldName);

        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
