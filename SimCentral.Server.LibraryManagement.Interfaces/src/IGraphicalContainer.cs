using System.Collections.Concurrent;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// The graphical container has a collection of graphical objects, as well as a leading
    /// object which is the class object of the icon. There is typically only one graphical
    /// object in libraries, but there can be many in flowsheets.
    /// </summary>
    public interface IGraphicalContainer : ISimObject
    {
        /// <summary>
        /// List of Graphical Objects.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        IEnumerable<IGraphicalObject> GraphicalObjects { get; }

        /// <summary>
        /// Gets the graphical objects dictionary.
        /// </summary>
        /// <value>
        /// The graphical objects dictionary.
        /// </value>
        ConcurrentDictionary<string, IGraphicalObject> GraphicalObjectsDictionary { get; }

        /// <summary>
        /// Hides the library object from view while keeping it in the library.
        /// </summary>
        bool HideLibraryObject { get; set; }


        /// <summary>
        /// Gets errors.
        /// </summary>
        /// <value>
        /// The error message property.
        /// </value>
        string ErrorHistory { get; }

        /// <summary>
        /// Adds a graphical object under a name, or under a name built from a prefix.
        /// </summary>
        IGraphicalObject AddGraphicalObject(string name);

        IGraphicalObject AddGraphicalObject(string name, string prefix);

        /// <summary>
        /// True when a graphical object of that name exists.
        /// </summary>
        bool IconsExists(string name);

        /// <summary>
        /// Copies source under newName and returns the copy.
        /// </summary>
        IGraphicalObject CopyGraphicalObject(IGraphicalObject source, string newName);

        /// <summary>
        /// Gets or removes a graphical object by name; the remove call returns false when no object
        /// had that name.
        /// </summary>
        IGraphicalObject GetGraphicalObject(string name);

        bool RemoveGraphicalObject(string name);

        /// <summary>
        /// Loads the graphic data of the contained graphical objects.
        /// </summary>
        void LoadGraphicData();

        /// <summary>
        /// Adds a shape named from a name and prefix.
        /// </summary>
        ILmShape AddShape(string name, string prefix);

        /// <summary>
        /// Builds a name from root that no graphical object in this container uses yet.
        /// </summary>
        string UniqueName(string root);

        /// <summary>
        /// Updates the removed items.
        /// </summary>
        void UpdateRemovedItems(UnitOfWorkMsg work);

        /// <summary>
        /// Updates the unit of work new items.
        /// </summary>
        /// <param name="work">The work.</param>
        void UpdateNewItems(UnitOfWorkMsg work);

        /// <summary>
        /// Updates from unit of work dirty items.
        /// </summary>
        /// <param name="work">The work.</param>
        void UpdateDirtyItems(UnitOfWorkMsg work);

        /// <summary>
        /// Sets the icon.
        /// </summary>
        /// <param name="icon">The icon.</param>
        /// <param name="isCurveIcon">is this an Trend Icon.</param>
        void SetIcon(string icon, bool isCurveIcon = false);

        /// <summary>
        /// Marks the top object as needing solve, analyze or flowsheet equation validation, by
        /// flag.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);

        /// <summary>
        /// Records an error message against this container.
        /// </summary>
        void AddErrorMessage(string message);

        /// <summary>
        /// Stops integrating the top object; returns a success flag.
        /// </summary>
        bool StopIntegratingTopObject();

        /// <summary>
        /// Finds a child by its submodel name.
        /// </summary>
        ISimObject GetChildBySubmodelName(string childName);

        /// <summary>
        /// Processes the name change.
        /// </summary>
        /// <param name="oldName">Old name of the object.</param>
        void ProcessNameChange(string oldName);

        /// <summary>
        /// Gets the descendent. Supports full paths to the desired model.
        /// </summary>
        /// <typeparam name="T">A class that is derived from LmSimObject</typeparam>
        /// <param name="path">The path to be parsed to locate the desired model.</param>
        /// <returns>T (a valid LmSimObject derived object or null</returns>
        T GetDescendent<T>(string path) where T : class, ISimObject;

    }
}
