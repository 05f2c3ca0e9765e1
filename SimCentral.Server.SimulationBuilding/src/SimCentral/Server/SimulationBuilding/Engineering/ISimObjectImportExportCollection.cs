namespace SimCentral.Server.SimulationBuilding.Engineering
{
    using System.Xml.Linq;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Writes one owner of type T into the given XML element. T must be an ISimObject, and ns
    /// supplies the XML namespace to write with.
    /// </summary>
    public interface ISimObjectImportExportCollection<T>
        where T : ISimObject
    {
        /// <summary>
        /// Method to assemble the collection of T to the xml element.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="owner">Lists of T to serialize.</param>
        /// <param name="element">The element to save value to.</param>
        void AssembleCollection(XNamespace ns, T owner, XElement element);
    }
}
