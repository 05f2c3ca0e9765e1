using System.Collections.Generic;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Link between two objects, addressed by relative keys. The Is...Connection flags tell which
    /// kind of link it is.
    /// </summary>
    public interface IConnection : ISimObject
    {
        /// <summary>
        /// Positions at which the from key is split, kept separately from the key text.
        /// </summary>
        List<int> ConnectionFromSplitPos { get; }
        List<int> ConnectionToSplitPos { get; }
        IConnectionState State { get; }

        string ConnectionType { get; set; }
        bool IsParameterConnection { get; }
        bool IsVariableConnection { get; }
        bool IsModelConnection { get; }
        bool IsPortConnection { get; }
        /// <summary>
        /// Assigning the property skips the error-checking option; use SetConnectionFrom or
        /// SetConnectionTo to choose whether checks run.
        /// </summary>
        RelativeKey ConnectionFrom { get; set; }
        RelativeKey ConnectionTo { get; set; }
        ISimObject ConnectionFromType { get; }
        ISimObject ConnectionToType { get; }

        void SetConnectionFrom(RelativeKey connectionFrom, bool doErrorChecking);
        void SetConnectionTo(RelativeKey connectionTo, bool doErrorChecking);
        /// <summary>
        /// Other connections with the same shape, used for grouped validation.
        /// </summary>
        List<IConnection> SimilarConnectionList { get; set; }
        /// <summary>
        /// Iterator bounds for array connections, evaluated through the compiled lambdas in State.
        /// </summary>
        string StartIteratorExpression { get; set; }
        string EndIteratorExpression { get; set; }

        bool ConnectionError { get; }

        IList<string> ConnectionFromList { get; }

        IList<string> ConnectionToList { get; }

        /// <summary>
        /// True when both endpoint lists resolve to the same entries.
        /// </summary>
        bool AreConnectionFromAndToListsSame { get; }

        string ToolTip { get; }

        string ErrorHistory { get; }

        /// <summary>
        /// Validates both endpoints and updates the error state and tooltip.
        /// </summary>
        void CheckConnection();

        void SetTooltip(string message);

        void SetError(bool status);
        /// <summary>
        /// Used to set red corner error on the Class Connection container if there is any error in any of its connection children 
        /// </summary>
        void SetErrorStatusOnOwner();
        /// <summary>
        /// Performs validation on the connection being added against the already existing connections present inside it. Currently it validates that only one single model connection can be done between two models models
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        bool CheckConnectionRevision(IConnection connection);

        /// <summary>
        /// Builds the error message text from the current state.
        /// </summary>
        void SetErrorMessage();


        /// <summary>
        /// Updated Error message at Connection level.
        /// </summary>
        void UpdateError();


        /// <summary>
        /// Marks the topmost owner as needing solve, analyze or flowsheet-equation validation after
        /// the connection changes.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);

        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
