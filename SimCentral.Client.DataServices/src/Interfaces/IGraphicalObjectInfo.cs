using System.Collections.Generic;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The graphical properties of an object's label and picture (offset, margin, alignment,
    /// thumbnail) sent to the server as strings of the object's item.
    /// </summary>
    public interface IGraphicalObjectInfo
    {
        /// <summary>
        /// Sends the properties to the server; false when there is no client data model yet.
        /// </summary>
        bool UpdateGraphicalProperties(IReadOnlyDictionary<string, string> graphicalStrings);
    }
}
