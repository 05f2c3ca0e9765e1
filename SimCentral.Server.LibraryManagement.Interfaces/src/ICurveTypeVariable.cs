/*
 * A variable of a curve type. It has a data type, display and internal units, an interpolation
 * type and a curve role. It carries error and tooltip state, plus the shared solve, error and
 * child-lookup members.
 */
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICurveTypeVariable : ISimObject
    {
        string DataType { get; set; }
        string DisplayUnits { get; set; }
        InterpolationType InterpolationType { get; set; }
        /// <summary>
        /// Has no setter here, so the role is fixed by whoever creates the variable.
        /// </summary>
        CurveVariableType CurveVariableType { get; }

        /// <summary>
        /// Tooltip text can be set from outside, while the VarTypeError flag is read-only.
        /// </summary>
        string VarTypeStatusToolTip { get; set; }

        string InternalUnit { get; }

        bool VarTypeError { get; }
        string ErrorHistory { get; }

        bool CommonImage { get; set; }

        bool ShowCurveSet { get; set; }

        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);

        void AddErrorMessage(string message);

        bool StopIntegratingTopObject();

        List<ISimObject> GetChildrenByName(string childName);

        ISimObject GetChildBySubmodelName(string childName);

        void ProcessNameChange(string oldName);

        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
