/*
 * Reads a simulation metadata XML file into a dictionary keyed by simulation name. Exists and
 * Delete go straight to the file system. Save is virtual and empty here, so writing comes from a
 * subclass such as SimulationPropertiesIo. The subclass shares the protected ns namespace with
 * Load, so the two keep the same element names.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Utilities.Repository;
using Ixvoto.Utilities;
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace SimCentral.Server.Repository
{
   /// <summary>Repository for managing Simulation Properties Association between library GUID and name</summary>
   [Export(typeof(ISimulationPropertiesIO))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class SimulationPropertiesIoProd : ISimulationPropertiesIO
   {
      /// <summary>SimulationAssociation IO implementation - send back to initiator of method call</summary>
      public Dictionary<string, ISimulationProperties> Load(string filePath)
      {
         var retVal = new Dictionary<string, ISimulationProperties>();

         // A missing file is not an error; callers receive an empty dictionary.
         if (!File.Exists(filePath))
         {
            return retVal;
         }

         XDocument metadataDoc = XDocument.Load(filePath);
         // The root is checked by local name only, but child elements are looked up in ns, so
         // entries written in another namespace are silently skipped.
         if ((metadataDoc.Root != null) && (metadataDoc.Root.Name.LocalName == "SimulationMetadata"))
         {
            foreach (XElement element in metadataDoc.Root.Elements())
            {
               // Name
               XElement nameElement = element.Element(ns + "Name");
               // Entries without a non-empty Name are skipped, because the name is the dictionary
               // key.
               if (nameElement != null && !string.IsNullOrEmpty(nameElement.Value))
               {
                  // Creator
                  string creator = string.Empty;
                  XElement creatorElement = element.Element(ns + "Creator");
                  if (creatorElement != null && !string.IsNullOrEmpty(creatorElement.Value))
                  {
                     creator = creatorElement.Value;
                  }

                  // Created and Modified are UTC dates
                  DateTime created = new DateTime();
                  // A missing or empty Created leaves the default DateTime, which is
                  // DateTime.MinValue.
                  XElement createdElement = element.Element(ns + "Created");
                  if (createdElement != null && !string.IsNullOrEmpty(createdElement.Value))
                  {
                     // Parsing uses the invariant culture; a value carrying a zone or offset is
                     // converted to local time and then back to UTC, and a value with no zone
                     // information is treated as local time and shifted.
                     created = DateTime.Parse(createdElement.Value, CultureInfo.InvariantCulture).ToUniversalTime();
                  }

                  var simulationProperties = new SimulationProperties(nameElement.Value, creator, created);

                  // Modified
                  XElement modifiedElement = element.Element(ns + "Modified");
                  if (modifiedElement != null && !string.IsNullOrEmpty(modifiedElement.Value))
                  {
                     simulationProperties.Modified = DateTime.Parse(modifiedElement.Value, CultureInfo.InvariantCulture).ToUniversalTime();
                  }

                  // Description
                  XElement descElement = element.Element(ns + "Description");
                  if (descElement != null && !string.IsNullOrEmpty(descElement.Value))
                  {
                     simulationProperties.Description = descElement.Value;
                  }

                  // Dictionary.Add throws ArgumentException on a second entry with the same Name,
                  // which aborts the whole load.
                  retVal.Add(nameElement.Value, simulationProperties);
               }
            }
         }

         return retVal;
      }

      public bool Exists(string filePath)
      {
         return File.Exists(filePath);
      }

      public void Delete(string filePath)
      {
         // File.Delete does not throw when the file is already absent.
         File.Delete(filePath);
      }

      /// <summary>
      /// Shared with subclasses so that Save writes element names that Load will find.
      /// </summary>
      protected readonly XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
      private const string SimNamespace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

      /// <summary>
      /// Writes nothing in this class; subclasses override it to persist metadata.
      /// </summary>
      public virtual void Save(string filePath, Dictionary<string, ISimulationProperties> simulationMetadata)
      {
      }
   }
}
