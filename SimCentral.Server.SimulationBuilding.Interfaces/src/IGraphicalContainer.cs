namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Interface to operate Graphical Objects inside a flowsheet container.
    /// </summary>
    public interface IGraphicalContainer : ISimObject
    {
        /// <summary>
        /// Gets Graphical Objects dictionary.
        /// </summary>
        Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary { get; }

        /// <summary>
        /// Adds a graphical object under this name to this container.
        /// </summary>
        ICanvasGraphicalObject AddGraphicalObject(string name);

        /// <summary>
        /// Returns the first graphical object in the container.
        /// </summary>
        ICanvasGraphicalObject FirstCanvasGraphicalObject();

        /// <summary>
        /// Getter for the graphical object based on the name.
        /// </summary>
        /// <param name="name">Name of the graphical object to retrieve.</param>
        /// <returns>The graphical object instance.</returns>
        ICanvasGraphicalObject GetGraphicalObject(string name);

        /// <summary>
        /// Loads the graphical data for the objects in this container.
        /// </summary>
        void LoadGraphicData();

        /// <summary>
        /// Determine if a name is in use in the collection of graphical objects.
        /// </summary>
        bool IsNameInUse(string name);

        /// <summary>
        /// Returns a unique name for the given base.
        /// </summary>
        /// <param name="root">Base name for which to created a unique name.</param>
        /// <returns>Unique graphical name.</returns>
        string UniqueName(string root);

        /// <summary>
        /// Remove the given object from the graphical object dictionary.
        /// </summary>
        /// <param name="name">The name of the graphical object toi remove.</param>
        /// <returns><c>true</c> if the graphical object was removed; otherwise <c>false</c>.</returns>
        bool RemoveGraphicalObject(string name);

        /// <summary>
        /// Overload that adds the object under an explicitly given owner container.
        /// </summary>
        ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name);
    }
}
