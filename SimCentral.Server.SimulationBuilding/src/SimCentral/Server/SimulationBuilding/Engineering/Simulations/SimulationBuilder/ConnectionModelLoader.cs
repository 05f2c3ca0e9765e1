/*
 * Builds a simulation's per-port connection model configurations from the port-to-model map
 * returned for its associated libraries. On load, it then overrides each configuration's
 * configured model from the saved flowsheet XML, matching by port name regardless of case. A
 * refresh instead reconciles the existing list with the map. Configurations for ports missing from
 * the map are removed first, then existing ports get updated model lists and new ports get new
 * configurations. The revision counter rises only when a step changes the number of
 * configurations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Class is used to load connect models from libray
    /// </summary>
    [Export(typeof(IConnectionModelLoader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectionModelLoader : IConnectionModelLoader, ILoader
    {
        /// <summary>
        /// Maps the "x" prefix used by every XPath below to the schema namespace; it is built once
        /// in the static constructor and shared by all calls.
        /// </summary>
        private static readonly System.Xml.XmlNamespaceManager Namespaces;

        /// <summary>
        /// Relative to the simulation element passed to Load; each match is read for one Port child
        /// and one Model child.
        /// </summary>
        private const string ConnectionModelListElementPath = "./x:FlowSheet/x:Connections/x:ConnectionModels/x:ConnectionModel";
        private const string PortNameElementPath = "./x:Port";
        private const string ModelNameElementPath = "./x:Model";

        static ConnectionModelLoader()
        {
            Namespaces = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public void Load(ISimulation simulation, XElement simulationElement)
        {
            using (LogUtilities.DiagParsing.Measure.Block(simulation.Name, "ConnectionModelLoader"))
            {
                // Passing null leaves every configured model untouched here, so the XML loop below
                // is what sets them.
                LoadConnectionModelsFromLibraries(simulation, null);

                // Runs after the library pass because an XML entry can only update a configuration
                // that pass created; an entry whose port has no configuration is ignored.
                foreach (var connectionModelElements in simulationElement.XPathSelectElements(ConnectionModelListElementPath, Namespaces))
                {
                    PopulateConnectionModelPropertiesFromXml(simulation, connectionModelElements);
                }
            }
        }

        public void RefreshConnectionModelsFromLibraries(ISimulation simulation)
        {
            // Libraries.First() throws if the simulation has no libraries, so at least one is
            // required.
            var getPortToConnectionModelMaps = LibManager.GetPortToConnectionModelMap(((ISimulationInternal)simulation).AssociatedLibraryNames, simulation.Libraries.First());
            // Removal runs before adding so each count check sees one direction only; with 3
            // configurations and a map keeping 2 old ports plus 1 new, 3 to 2 bumps the revision,
            // then 2 to 3 bumps it again.
            RemoveConnectionModel(simulation, getPortToConnectionModelMaps);
            AddAndUpdate(simulation, getPortToConnectionModelMaps);
        }

    public void LoadConnectionModelsFromLibraries(ISimulation simulation, string configuredModelForConnection)
    {
      IDictionary<string, List<string>> portToConnectionModelMap = LibManager.GetPortToConnectionModelMap(((ISimulationInternal)simulation).AssociatedLibraryNames, simulation.Libraries.First());
      // One configuration is created per map entry without looking for an existing one for the
      // same port.
      foreach (var kvp in portToConnectionModelMap)
      {
        CreateNewConnectionModelConfiguration(simulation, kvp);
      }
      SetConfiguredModel(simulation, configuredModelForConnection);
    }

        /// <summary>
        /// Allows to manually configure connection models
        /// This is use for Consolidated copy paste action
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="configuredModelForConnection"></param>
        private static void SetConfiguredModel(ISimulation simulation, string configuredModelForConnection)
        {
            if (configuredModelForConnection != null)
            {
                foreach (ConnectionModelConfiguration connectionModelConfiguration in simulation.ConnectionModels)
                {
                    // Every configuration whose candidate list holds the name, ignoring case, gets
                    // it; the others keep their current configured model.
                    if (connectionModelConfiguration.Models.Contains(configuredModelForConnection, StringComparer.OrdinalIgnoreCase))
                    {
                        connectionModelConfiguration.ConfiguredModel = configuredModelForConnection;
                    }
                }
            }
        }

        /// <summary>
        /// Update connection model configuration from the Xml element
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="connectionModelElements"></param>
        internal static void PopulateConnectionModelPropertiesFromXml(ISimulation simulation, XNode connectionModelElements)
        {
            var portName = connectionModelElements.XPathSelectElement(PortNameElementPath, Namespaces);

            if (portName != null)
            {
                // The first configuration whose port matches the Port text, ignoring case, is
                // used; with no match the entry is skipped.
                var connectionModelConfig = simulation.ConnectionModels.FirstOrDefault((connection) => connection.PortName.Equals((string)portName, StringComparison.OrdinalIgnoreCase));
                if (connectionModelConfig != null)
                {
                    var modelName = connectionModelElements.XPathSelectElement(ModelNameElementPath, Namespaces);
                    connectionModelConfig.ConfiguredModel = modelName.Value;
                }
            }
        }

      private static void AddAndUpdate(ISimulation simulation, IDictionary<string, List<string>> getPortToConnectionModelMaps)
      {
        // The count before adding is compared afterwards, so model lists updated on existing ports
        // leave the count unchanged and do not bump the revision.
        var revision = simulation.ConnectionModels.Count;
        foreach (var item in getPortToConnectionModelMaps)
        {
          var existingConnectionModels = simulation.ConnectionModels.FirstOrDefault(item1 => item1.PortName.Equals(item.Key, StringComparison.OrdinalIgnoreCase));
          if (existingConnectionModels != null)
          {
            existingConnectionModels.UpdateModelsOnLibChanges(item.Value);
          }
          else
          {
            CreateNewConnectionModelConfiguration(simulation, item);
          }
        }
        UpdateRevisionNumber(simulation, revision);
      }

      private static void RemoveConnectionModel(ISimulation simulation, IDictionary<string, List<string>> getPortToConnectionModelMaps)
      {
        // Check it out if there's any connection model configuration was removed from the libary
        var removedConfigs = simulation.ConnectionModels.Where(temp => !getPortToConnectionModelMaps.Keys.Any(item => item.Equals(temp.PortName, StringComparison.OrdinalIgnoreCase))).ToList();
        var revision = simulation.ConnectionModels.Count;
        foreach (ConnectionModelConfiguration cfg in removedConfigs)
        {
          simulation.ConnectionModels.Remove(cfg);
        }
        UpdateRevisionNumber(simulation, revision);
      }

    private static void CreateNewConnectionModelConfiguration(ISimulation simulation, KeyValuePair<string, List<string>> item)
    {
      // A fresh unique name is taken on each call, before the new configuration is added to the
      // simulation.
      string uniqueName = ConnectionModelConfiguration.GetUniqueName(simulation);
      var connectionModelConfiguration = new ConnectionModelConfiguration(simulation, uniqueName, ModelBase.ItemTypes.ConnectionModelConfiguration)
      {
        PortName = item.Key
      };
      connectionModelConfiguration.Models.AddRange((item.Value));
      simulation.ConnectionModels.Add(connectionModelConfiguration);
    }

      private static void UpdateRevisionNumber(ISimulation simulation, int initalCount)
      {
        // Only a change in count matters, giving one increment per step however many
        // configurations were added or removed.
        if (initalCount != simulation.ConnectionModels.Count)
        {
          simulation.Revision++;
        }
      }
    }
}
