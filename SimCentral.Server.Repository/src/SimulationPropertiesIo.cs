/*
 * Supplies the Save that the production base leaves empty. It writes every entry under a
 * SimulationMetadata root in the inherited namespace, in the element layout that the base Load
 * reads back.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Utilities.Repository;
using System.IO;
using System.Xml.Linq;

namespace SimCentral.Server.Repository
{
   /// <summary>Special implementation constructed for use in the events scenario testing</summary>
   public class SimulationPropertiesIo : SimulationPropertiesIoProd
   {
      /// <summary>Save the simulation metadata to disk</summary>
      public override void Save(string filePath, Dictionary<string, ISimulationProperties> simulationMetadata)
      {
         try
         {
            XDocument metadataDoc = new XDocument();
            XElement metadataRoot = new XElement(ns + "SimulationMetadata");

            metadataDoc.Add(metadataRoot);

            // Dictionary keys are ignored; each element's Name comes from the value. Creator and
            // Description are written only when non-empty, while Created and Modified are always
            // written in XML date format.
            foreach (var adapter in simulationMetadata)
            {
               XElement metadata = new XElement(ns + "Simulation");
               metadata.Add(new XElement(ns + "Name", adapter.Value.Name));
               if (!string.IsNullOrEmpty(adapter.Value.Creator))
                  metadata.Add(new XElement(ns + "Creator", adapter.Value.Creator));
               metadata.Add(new XElement(ns + "Created", adapter.Value.Created));
               metadata.Add(new XElement(ns + "Modified", adapter.Value.Modified));

               if (!string.IsNullOrEmpty(adapter.Value.Description))
                  metadata.Add(new XElement(ns + "Description", adapter.Value.Description));

               metadataRoot.Add(metadata);
            }

            // Replaces any existing file at filePath with the newly built document.
            metadataDoc.Save(filePath);
         }
         catch (IOException)
         {
         }
      }
   }
}
