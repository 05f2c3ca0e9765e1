/*
 * Loads a simulation's history collection settings from its XML into HistoryConfigurations, then
 * makes sure the three tiers Fast, Medium and Slow exist with time windows that follow one
 * another. Load clears the existing configurations and applies an optional marker element that
 * limits history snapshots to visible variables. It then adds one configuration per Collection
 * element, taking Multiple and Points from the XML or, when they are absent, from the per-tier
 * defaults. Finally the tiers are created or recalculated: Fast starts at 0, Medium starts where
 * Fast ends and Slow starts where Medium ends, and dynamic history is initialised. The points
 * limit is read once from application settings and cached.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    public class HistoryLoader : Simulations.SimulationBuilder.ILoader
    {
        #region Fields

        /// <summary>
        /// For each tier, Multiple times the simulation time step gives the sampling interval, and
        /// Points times that interval gives the length of the tier's window.
        /// </summary>
        private const string FastSetName = "Fast";
        private const int FastFrom = 0;
        private const int DefaultFastMultiple = 1;
        private const int DefaultFastPoints = 300;

        
        private const string MediumSetName = "Medium";
        private const int DefaultMediumPoints = 570;
        private const int DefaultMediumMultiple = 10;

        private const string SlowSetName = "Slow";
        private const int DefaultSlowPoints = 600;
        private const int DefaultSlowMultiple = 50;

        private const string HistoryElementPath = "./x:HistoryCollections";

        private static readonly XmlNamespaceManager Namespaces;

        private const string VariablesHistoryElementName = "HistoryToHaveOnlyTrendedVariables";
        
        /// <summary>
        /// Keyed by tier name, Item1 is the number of points and Item2 the multiple; these values
        /// fill in collections whose XML leaves those elements out.
        /// </summary>
        public static readonly Dictionary<string, Tuple<int, int>> HistoryConfigurationDefaults = new Dictionary<string, Tuple<int, int>>();

        
        private const string NameElementPath = "Name";

        private const string MultipleElementPath = "Multiple";

        private const string PointsElementPath = "Points";

        private const int limitCacheDefault = 2000;

        /// <summary>
        /// Set on the first call to GetHistoryConfigurationPointsLimit and kept after that, so a
        /// later change to the setting is not picked up.
        /// </summary>
        private static int? limitCache;

        #endregion Fields 

        #region C'tors and Dtor

        static HistoryLoader()
        {
            // Registers the "x" prefix that HistoryElementPath uses in its XPath query.
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
            HistoryConfigurationDefaults[FastSetName] = new Tuple<int, int>(DefaultFastPoints, DefaultFastMultiple);
            HistoryConfigurationDefaults[MediumSetName] = new Tuple<int, int>(DefaultMediumPoints, DefaultMediumMultiple);
            HistoryConfigurationDefaults[SlowSetName] = new Tuple<int, int>(DefaultSlowPoints, DefaultSlowMultiple);
        }

        #endregion C'tors and Dtor 

        #region Methods

        // Public Methods

        public void Load(ISimulation simulation, XElement simulationElement)
        {
            using (var timer = LogUtilities.DiagParsing.Measure.Block(simulation.Name, nameof(HistoryLoader)))
            {
                // Cleared first so that only the configurations in this XML, plus the defaults
                // added at the end, remain after loading.
                simulation.HistoryConfigurations.Clear();

                var elements = GetHistoryElements(simulationElement);
                // This is the same namespace URI as the one registered under the "x" prefix, so
                // the element names below match the XPath result.
                XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                // The option is switched by the marker element's presence alone; its content is
                // not read.
                ProcessVariablesHistoryElement(simulation, elements, ns);

                foreach (var historyElement in elements.Elements(ns + "Collection"))
                {
                   ProcessHistoryElements(simulation, historyElement, ns);
                }

                // Defaults are applied after the XML collections, so only the missing tiers are
                // created and tiers loaded from XML have their windows recalculated.
                AddDefaultHistoryConfiguration(simulation);
            }
        }

        public static int GetHistoryConfigurationPointsLimit()
        {
            if (!limitCache.HasValue)
            {
                var limitSetting = ConfigurationManager.AppSettings["HistoryConfigurationPointsLimit"];
                int limit;
                // If the setting is missing or is not an integer, the limit is 2000.
                limitCache = limitSetting != null && int.TryParse(limitSetting, NumberStyles.Integer, CultureInfo.InvariantCulture, out limit)
                    ? limit
                    : limitCacheDefault;
            }
            return (int)limitCache;
        }

        // Private Methods

        private static void ProcessVariablesHistoryElement(ISimulation simulation, IEnumerable<XElement> historyElements, XNamespace ns)
        {
            XElement variablesElement = historyElements.Elements(ns + VariablesHistoryElementName).FirstOrDefault();

            if (variablesElement != null)
            {
                simulation.HistoryConfigurations.UpdateHistorySnapshotVariablesOption(HistorySnapshotVariablesOption.HistorySnapshotOnlyVisibleVariables);
            }
        }

        private static IEnumerable<XElement> GetHistoryElements(XElement element)
        {
            return element.XPathSelectElements(HistoryElementPath, Namespaces);
        }

        private static void ProcessHistoryElements(ISimulation simulation, XElement historyElement, XNamespace ns)
        {
            var logManager = simulation.GetExtension<ILogManager>();
            // The name comes from the Name attribute, while Multiple and Points are read as child
            // elements.
            var name = (string)historyElement.Attribute(NameElementPath);
            var multiple = historyElement.Element(ns + MultipleElementPath);
            var points = historyElement.Element(ns + PointsElementPath);
            
            var historyConfiguration = new HistoryConfiguration(simulation, name, Shared.SimObject.ItemTypes.HistoryConfiguration);

            // When Multiple or Points is missing, the defaults are looked up by the collection
            // name, so a collection named other than Fast, Medium or Slow that leaves either one
            // out throws KeyNotFoundException.
            SetMultiple(multiple, historyConfiguration);
            SetPoints(simulation, points, historyConfiguration);
            simulation.HistoryConfigurations.Add(name, historyConfiguration);
        }

        public static void AddDefaultHistoryConfiguration(ISimulation simulation)
        {
            // The order matters because Medium reads Fast's ToDuration and Slow reads Medium's.
            // With a time step of 1, Fast covers 0 to 300, Medium covers 300 to 300 + 570 × 10 =
            // 6000, and Slow covers 6000 to 6000 + 600 × 50 = 36000.
            AddFastSynergyData(simulation);
            AddMediumSynergyData(simulation);
            AddSlowSynergyData(simulation);
            // History is initialised only after all three tiers exist and have their final
            // windows.
            simulation.SimulationDynamic.InitializeHistory();
        }

        private static void AddSlowSynergyData(ISimulation simulation)
        {
            if (!simulation.HistoryConfigurations.Contains(SlowSetName))
            {
                var frequency = DefaultSlowMultiple * simulation.TimeStep;
                // The mid tier history configuration, Medium, is used to calculate the From value.
                var from = simulation.HistoryConfigurations[MediumSetName].ToDuration;
                CreateDefaultData(SlowSetName, simulation, frequency, from, DefaultSlowPoints, DefaultSlowMultiple);
            }
            else
            {
                var referenceConfiguration = simulation.HistoryConfigurations[MediumSetName];
                UpdateConfiguration(SlowSetName, simulation, referenceConfiguration.ToDuration);
            }
        }

        private static void AddMediumSynergyData(ISimulation simulation)
        {
            if (!simulation.HistoryConfigurations.Contains(MediumSetName))
            {
                var frequency = DefaultMediumMultiple * simulation.TimeStep;
                var from = simulation.HistoryConfigurations[FastSetName].ToDuration;
                CreateDefaultData(MediumSetName, simulation, frequency, from, DefaultMediumPoints, DefaultMediumMultiple);
            }
            else
            {
                var referenceConfiguration = simulation.HistoryConfigurations[FastSetName];
                UpdateConfiguration(MediumSetName, simulation, referenceConfiguration.ToDuration);
            }
        }

        private static void AddFastSynergyData(ISimulation simulation)
        {
            if (!simulation.HistoryConfigurations.Contains(FastSetName))
            {
                var frequency = DefaultFastMultiple * simulation.TimeStep;
                var from = 0;
                CreateDefaultData(FastSetName, simulation, frequency, from, DefaultFastPoints, DefaultFastMultiple);
            }
            else
            {
                // Fast always starts at 0, even when it was loaded from XML.
                UpdateConfiguration(FastSetName, simulation, 0);
            }
        }

        private static void UpdateConfiguration(string name, ISimulation simulation, double from)
        {
            var historyConfiguration = simulation.HistoryConfigurations[name];
            historyConfiguration.FromDuration = from;
            // The interval is recalculated from the current time step, so a multiple of 10 with a
            // step of 0.5 gives 5; with 570 points the window is then 2850 past FromDuration.
            historyConfiguration.Frequency = historyConfiguration.Multiple * simulation.TimeStep;
            historyConfiguration.ToDuration = historyConfiguration.NumberOfPoints * historyConfiguration.Frequency + historyConfiguration.FromDuration;
            // Revision is raised on every recalculation, including when no value actually changed.
            historyConfiguration.Revision++;
        }

        private static void CreateDefaultData(string name, ISimulation simulation, double frequency, double from, int points, int multiple)
        {
            var historyConfiguration = new HistoryConfiguration(simulation, name, Shared.SimObject.ItemTypes.HistoryConfiguration)
            {
                FromDuration = from,
                ToDuration = points * frequency + from,
                Frequency = frequency,
                Multiple = multiple,
                NumberOfPoints = points,
                ToolTip = StringResources.ResourceManager.GetString(name, CultureInfo.CurrentUICulture)
            };

            simulation.HistoryConfigurations.Add(name, historyConfiguration);
        }

        private static void SetMultiple(XElement multiple, IHistoryConfiguration historyConfiguration)
        {
            if (multiple != null)
            {
                // The explicit XElement-to-int conversion throws FormatException when the
                // element's text is not an integer.
                historyConfiguration.Multiple = (int)multiple;
            }
            else
            {
                var historyDefaults = HistoryConfigurationDefaults[historyConfiguration.Name];
                historyConfiguration.Multiple = historyDefaults.Item2;
            }
        }

        private static void SetPoints(ISimulation simulation, XElement points, IHistoryConfiguration historyConfiguration)
        {
            if (points != null)
            {
                historyConfiguration.NumberOfPoints = (int)points;
            }
            else
            {
                var historyDefaults = HistoryConfigurationDefaults[historyConfiguration.Name];
                historyConfiguration.NumberOfPoints = historyDefaults.Item1;
            }
            var limit = GetHistoryConfigurationPointsLimit();
            // A count over the limit only adds a loading warning; the configured value is kept.
            if (historyConfiguration.NumberOfPoints > limit)
                simulation.AddLoadingWarning(
                    string.Format(
                        "History Manager - Value set for number of points too large ({0}).  Select a value less than {1}.",
                        historyConfiguration.NumberOfPoints, limit));
        }

        #endregion Methods 
    }
}
