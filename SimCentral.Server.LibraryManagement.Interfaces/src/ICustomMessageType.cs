/*
 * A user-defined message with a severity, message text and a boolean expression. Error, Value and
 * ToolTip are read-only results. The shared solve, error and lookup members follow.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICustomMessageType: ISimObject
    {
        string Severity { get; set; }
        string Expression { get; set; }
        string Message { get; set; }
        bool Error { get; }
        bool Value { get; }
        bool HasSystemModeParameterExpression { get; }
        string ToolTip { get; }
        string ErrorHistory { get; }

        /// <summary>
        /// Same delegate shape as IConditionTemplate.Function: it takes a string-keyed dictionary
        /// of expression objects and returns a bool.
        /// </summary>
        Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> Function { get; }

        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);
        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
