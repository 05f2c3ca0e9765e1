/*
 * Declares the store of simulation XML documents keyed by name, with rename, copy, stream import
 * and export, and a catalogue of simulation properties alongside.
 */
using System.IO;
using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Where simulation documents are kept, by simulation name.
    /// </summary>
    public interface ISimulationRepository
    {
        ISimulationPropertiesRepository SimulationPropertiesRepository { get; }

        void Save(XDocument doc, string name);

        XDocument Load(string name);

        void Delete(string name);

        bool Exist(string name);

        void Rename(string oldName, string newName);

        /// <summary>
        /// Copy returns the catalogue entry of the new copy.
        /// </summary>
        ISimulationProperties Copy(string oldName, string newName);

        bool Export(string simName, string exportFormat, int maxSize, Stream outStream);

        XDocument Import(string simName, string creator, Stream inStream);

        string GetNextSimName();
    }
}
