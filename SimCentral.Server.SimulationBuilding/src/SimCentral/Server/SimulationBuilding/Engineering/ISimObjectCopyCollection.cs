namespace SimCentral.Server.SimulationBuilding.Engineering
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Defines the common method signature for all the iteratable xml collections to copy.
    /// </summary>
    public interface ISimObjectCopyCollection
    {
        /// <summary>
        /// Assemble the collection for to be copied.
        /// </summary>
        /// <param name="copiedSimObjects">The copied objects that needs to be processed.</param>
        /// <param name="copiedElement">which specifies the element to be copied.</param>
        void CopyCollection(IEnumerable<ISimObject> copiedSimObjects, XContainer copiedElement);
    }
}
