using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataModel;
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// A graphical object that holds other graphical objects, found either by name or by object id.
    /// </summary>
    public interface IGraphicalContainer : IGraphicalObject
    {
        // Contained graphical objects
        [NotNull]
        SimObjectCollection<IGraphicalObject> GraphicalObjects { get; }

        IGraphicalObject GetGraphicalObject(string name);

        IGraphicalObject GetGraphicalObject(long objectId);

        //Any Icons related to placed object on the canvas
        string CanvasIcons { get; set; }

        // Any Icons related to object attached simManager
        string SimManagerIcons { get; set; }

        bool HideLibraryObject { get; set; }

        string UserFriendlyName { get; }

        bool IsError { get; }

        void ClearChildren();

        /// <summary>
        /// workUpdates is keyed by object id; each entry holds the integer values to set on that
        /// object.
        /// </summary>
        void UpdateModelObjectInts(List<ISimObject> objectList,Dictionary<long, Dictionary<string, int>> workUpdates);
    }
}
