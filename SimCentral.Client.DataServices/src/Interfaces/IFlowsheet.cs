/*
 * Flowsheet model contract: a canvas with graphical children, trends and profiles, display
 * options, and operations that create, copy, paste and update simulation objects. Creation comes
 * in several shapes: a model with auto-connections, connectors with or without named ports,
 * references, one object from typed dictionaries, and batches from lists. Copying and pasting are
 * separate calls; the paste methods place content at given graphical coordinates, optionally in a
 * chosen graphical flowsheet.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IFlowsheet : IModel
    {
        // Graphical properties
        bool IsActive { get; set; }

        /// <summary>
        /// Getter-only, so callers use these collections but cannot replace them.
        /// </summary>
        SimObjectCollection<ITrend> Trends { get; }

        SimObjectCollection<IProfile> Profiles { get; }

        IEnumerable<IGraphicalObject> Children { get; }

        /// <summary>The children the simulation manager's tree shows (raised to make it rebuild).</summary>
        IEnumerable<IGraphicalObject> FlowsheetChildren { get; }

        /// <summary>
        /// isPartialMatch defaults to false, so passing only a name asks for exact matching.
        /// </summary>
        IEnumerable<IGraphicalObject> GetNodes(string name, bool isPartialMatch = false);

        /// <summary>
        /// Unlike GetNodes, takes no match flag.
        /// </summary>
        IEnumerable<IGraphicalObject> GetPartiallyMatchedConnectors(string name);

        bool AvoidObstacles { get; set; }

        bool ShowModelLabel { get; set; }

        bool ShowConnectorLabel { get; set; }

        bool IsLabelPositionLocked { get; set; }

        string CanvasBackgroundColor { get; set; }

        void UpdatePlaceableObjectConfiguration(IList<IPlaceable> selectedObjects, IList<double[]> adjustments, string key, string value);

        /// <summary>
        /// A single key and bool value go with the whole object list; the task yields a bool.
        /// </summary>
        Task<bool> RequestServerUpdateForSelectedObjects(IList<ISimObject> simObjects, string key, bool value);

        /// <summary>
        /// usingModelTypeName defaults to null. This returns void, so unlike the create methods
        /// that follow, callers get no success flag.
        /// </summary>
        void CreateModelAndConnector(string objType, string modelType, IReadOnlyDictionary<string, double> graphicDoubles, 
            IReadOnlyDictionary<string, string> graphicStrings, List<string> autoConnections, IReadOnlyDictionary<string,string> fifoConnectors, 
            string usingModelTypeName = null);

        bool CreateReferenceObject(string objType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings,
            Dictionary<string, bool> boolData);

        /// <summary>
        /// This overload also takes from and to port names; the one below omits them.
        /// </summary>
        bool CreateConnector(string objType, string modelType, Dictionary<string, double> graphicDoubles,
            Dictionary<string, string> graphicStrings, string fromPortName, string toPortName);

        bool CreateReference(Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, string name, string unit);

        bool CreateConnector(string objType, string modelType, Dictionary<string, double> graphicDoubles,
            Dictionary<string, string> graphicStrings);

        /// <summary>
        /// Takes all node details in one GraphicalContainerInfo instead of separate dictionaries.
        /// </summary>
        bool RequestCreate(GraphicalContainerInfo nodeInfo);
        /// <summary>
        /// The only create method here that takes an int dictionary.
        /// </summary>
        bool CreateObject(string newObjectType, string modelType, Dictionary<string, double> doubles, Dictionary<string, int> ints, Dictionary<string, string> strings);

        /// <summary>
        /// Batch form: types and dictionaries come as lists, with no int or model-type input.
        /// </summary>
        bool CreateObjects(IList<string> newObjectTypes, IList<Dictionary<string,double>> doubles, IList<Dictionary<string, string>> strings);

        bool CopySelectedSimObjects(IEnumerable<ISimObject> selectedObjects);

        /// <summary>
        /// Both paste methods share this coordinates dictionary and the optional target flowsheet
        /// id, which defaults to null.
        /// </summary>
        void PasteSimObjects(IReadOnlyDictionary<string, double> graphicalDoubles, string selectedGraphicalFlowsheetId = null);

        void PasteReferences(IReadOnlyDictionary<string, double> graphicalDoubles, string selectedGraphicalFlowsheetId = null);

        /// <summary>
        /// canCopyValuesOnly defaults to false and extraFields to null; results arrive as string
        /// pairs.
        /// </summary>
        Task<Dictionary<string, string>> CopyRecords(string selectedSimObjectNames, bool canCopyValuesOnly = false, string[] extraFields = null);

        /// <summary>
        /// Object names arrive as one string here, as in CopyRecords.
        /// </summary>
        void PasteRecords(string selectedSimObjectNames, string pastedValues);

        Messages.UnitOfWorkMsg GetUnitOfWorkMsgUsingNameForSimObjectAction(IEnumerable<ISimObject> simObjects, string action);

        /// <summary>
        /// Returns the placeable IFlowsheetEquation type rather than plain IEquation.
        /// </summary>
        IFlowsheetEquation FindEquation(string equationName);

        /// <summary>
        /// Returns the specSetVariables via the Async method so that
        /// the call is made to the .Net Core server directly rather than
        /// via coreHost (which would block the UI)
        /// </summary>
        /// <param name="specSet">a specSetNumber (-1 represents the current specSet)</param>
        Task<string> GetSpecSetVariables(int specSet);

        ///<summary>
        /// Calls a new server endpoint that will reset the specified values
        /// back to their initial values.
        /// </summary>
        /// <param name="selectedSimObjectNames"></param>
        Task<bool> ResetValuesToDefaultForVarAndParams(IEnumerable<string> selectedSimObjectNames);
    }
}
