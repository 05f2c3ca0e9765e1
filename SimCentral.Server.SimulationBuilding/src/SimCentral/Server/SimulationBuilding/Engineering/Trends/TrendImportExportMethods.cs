/*
 * Converts a flowsheet's trends to and from XML. On export, AssembleObjectXmlMsg2 writes a Trend
 * element in this order: basic properties, plot configuration, a Variables element with one child
 * per time series, then axes. Children are only added when they carry text. On import,
 * CreateTrendsFromXml picks a name that does not clash, and CreateTrends adds the trend to the
 * flowsheet, then loads configuration, variables and axes. Each imported variable is looked up by
 * name in the simulation, and a series is created even when the lookup fails. A failure on one
 * variable is logged and the remaining variables still load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Ixvoto.Utilities.Logging;

using MoreLinq;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends {
    /// <summary>
    /// Trend Import Export Related
    /// </summary>
    public class TrendImportExportMethods : SimObjectImportExportCollection<Trend, IFlowsheet> {
        /// <summary>
        /// Gets the collection of Trends from the Flowsheet
        /// </summary>
        /// <param name="flowsheet">The Flowsheet</param>
        /// <returns>The collection of child Trends</returns>
        public override IEnumerable<Trend> AccessCollection(IFlowsheet flowsheet) {
            // The flowsheet passed in must be a concrete Flowsheet, or the cast throws
            // InvalidCastException.
            return ((Flowsheet)flowsheet).Trends;
        }

        /// <summary>
        /// Gets the XML Collection Name constant value
        /// </summary>
        /// <value>Collection Name</value>
        public override string XmlCollectionName {
            get {
                // Fixed element name for the collection of trends; it is returned as a constant
                // and does not depend on any instance state.
                return "Trends";
            }
        }

        ///<inheritdoc/>
        public override XElement AssembleObjectXmlMsg(Trend trend, XNamespace ns) {
            // Delegates to the static builder, which other code can also call without an instance
            // of this class.
            return AssembleObjectXmlMsg2(trend, ns);
        }

        /// <summary>
        /// Assemble trend XML element with in XML Namespace
        /// </summary>
        /// <param name="trend">trend item</param>
        /// <param name="ns">XML Namespace</param>
        /// <returns>xml element for queried trend obj</returns>
        public static XElement AssembleObjectXmlMsg2(Trend trend, XNamespace ns) {
            XElement xmlElementTrend = new XElement(ns + "Trend");

            // Properties and configuration come first, Variables next and axes last, which fixes
            // the child order of the exported Trend element.
            PlotImportExportMethods.AssembleBasicProperties(trend, ns, xmlElementTrend);
            PlotImportExportMethods.AssemblePlotConfiguration(trend, ns, xmlElementTrend);

            XElement xmlElementVariables = new XElement(ns + "Variables");
            AssembleTrendVariables(ns, trend, xmlElementVariables);
            // XElement.Value joins the text of all descendants. If every series was skipped or
            // carried no text, Value is empty and no Variables element is written at all.
            if (string.IsNullOrEmpty(xmlElementVariables.Value) == false) {
                xmlElementTrend.Add(xmlElementVariables);
            }

            PlotImportExportMethods.AssemblePlotAxes(trend, ns, xmlElementTrend);

            return xmlElementTrend;
        }

        private static void AssembleTrendVariables(XNamespace ns, Trend trend, XElement xmlElementVariables) {
            foreach (TrendTimeSeries trendTimeSeries in trend.TrendTimeSeriesCollection) {
                // A series whose cached reference name is "Select", compared ignoring case, is
                // left out of the export.
                if (trendTimeSeries.CachedReferenceName.Equals("Select", StringComparison.OrdinalIgnoreCase) == false) {
                    AssembleTrendVariable(ns, trendTimeSeries, trend, xmlElementVariables);
                }
            }
        }

        private static void AssembleTrendVariable(XNamespace ns, TrendTimeSeries trendTimeSeries, 
                                    Trend trend, XElement xmlElementVariables) {
            // The element is named from the series' ReferencesType. Import reads only children
            // named Variable or Parameter, so series of any other type do not come back on
            // re-import.
            XElement xmlElementVariable = new XElement(ns + SimObject.ItemTypeName(trendTimeSeries.ReferencesType));

            // Name and UOM are added before Axis and SeriesColor, which sets the child order
            // inside each variable element.
            AssembleTrendVariableDisplayUnit(trend, trendTimeSeries, ns, xmlElementVariable);

            AddTrendProperties(ns, xmlElementVariables, trendTimeSeries, xmlElementVariable);
        }

        private static void AddTrendProperties(XNamespace ns, XElement xmlElementVariables, 
                                    TrendTimeSeries trendItemValue, XElement xmlElementVariable) {
            // "L" is the axis the TrendTimeSeries constructor assigns by default, so it is not
            // written. On import, a missing Axis leaves the series on "L".
            if (string.IsNullOrEmpty(trendItemValue.Axis) == false && trendItemValue.Axis != "L") {
                XElement xmlElementAxis = new XElement(ns + "Axis", trendItemValue.Axis);
                xmlElementVariable.Add(xmlElementAxis);
            }
            if (string.IsNullOrEmpty(trendItemValue.SeriesColor) == false) {
                XElement xmlElementColor = new XElement(ns + "SeriesColor", trendItemValue.SeriesColor);
                xmlElementVariable.Add(xmlElementColor);
            }

            // A variable element with no name, unit, axis or color text is dropped instead of
            // being written empty.
            if (string.IsNullOrEmpty(xmlElementVariable.Value) == false) {
                xmlElementVariables.Add(xmlElementVariable);
            }
        }

        private static string FlattenNameForPortConnectorSimObject(PrimaryKey pk) {
            // Reformat PortConnector Name from "A.SDLATestCase.Inlet" to "Inlet", trim off Owner name
            int dotIndex = ((NameKey)pk).OriginalKey.IndexOf('.', 0);  // after owner name
            // For "A.SDLATestCase.Inlet", the first dot is at index 1 and the second at index 14,
            // so the result starts at index 15 and is "Inlet". With one dot or none, dotIndex2 is
            // -1 and the whole key is returned.
            int dotIndex2 = ((NameKey)pk).OriginalKey.IndexOf('.', dotIndex + 1); // right before actual given port name
            return ((NameKey)pk).OriginalKey.Substring(dotIndex2 + 1);
        }

        /// <summary>
        /// Assembles individual Trend Variable Display Unit when export Xml
        /// </summary>
        private static void AssembleTrendVariableDisplayUnit(Trend trend, TrendTimeSeries trendItemValue,
                                                            XNamespace ns, XElement xmlElementVariable) 
        {
            // The referenced object is resolved from the cached id in the simulation of the
            // trend's owner, which must be a Flowsheet.
            ISimObject simObject = PlotReferenceItemBase.GetReferenceObject(((Flowsheet)trend.Owner).Simulation, trendItemValue.ReferencedObjectId);

            // is this simObject a Variable or Parameter? 
            string portConnectorVariableName = null;

            // There are three cases. A live Variable or Parameter writes its name, plus a UOM only
            // if the user set the units. A live object of any other type writes nothing here. A
            // missing object writes its cached name and a UOM.
            if (simObject != null) {
                if (simObject.ItemType == SimObject.ItemTypes.Parameter
                    || simObject.ItemType == SimObject.ItemTypes.Variable) {
                    // portConnectorVariableName is still null at this point, so the cached
                    // reference name is what gets written.
                    AddSimObjectNameAndDisplayUnitsToXmlElement(trendItemValue, ns, xmlElementVariable, simObject, portConnectorVariableName);
                }
            } else {
                AssembleTrendItem(trendItemValue, ns, xmlElementVariable);
            }
        }

        private static void AssembleTrendItem(TrendTimeSeries trendItemValue, XNamespace ns, XElement xmlElementVariable) {
            string variableName = trendItemValue.CachedReferenceName;
            XElement xmlElementName = new XElement(ns + "Name", variableName);
            xmlElementVariable.Add(xmlElementName);
            // The check is on the series' ToString() text, not on DisplayUnit, so the UOM element
            // holds whatever DisplayUnit is whenever that text is non-empty.
            if (String.IsNullOrEmpty(trendItemValue.ToString()) == false) {
                XElement xmlElementUoM = new XElement(ns + "UOM", trendItemValue.DisplayUnit);
                xmlElementVariable.Add(xmlElementUoM);
            }
        }

        private static void AddSimObjectNameAndDisplayUnitsToXmlElement(TrendTimeSeries trendItemValue, XNamespace ns, XElement xmlElementVariable, ISimObject simObject, string portConnectorVariableName = null) {
            // found the var 
            string variableName = trendItemValue.CachedReferenceName;
            if (portConnectorVariableName != null) {
                XElement xmlElementName = new XElement(ns + "Name", portConnectorVariableName);
                xmlElementVariable.Add(xmlElementName);
            } else {
                if (string.IsNullOrEmpty(variableName) == false) {
                    XElement xmlElementName = new XElement(ns + "Name", variableName);
                    xmlElementVariable.Add(xmlElementName);
                }
            }

            // Units that came from the variable are not exported. On import, a variable takes its
            // units from the simulation unless a UOM element is present, and a present UOM marks
            // the units as user-set again.
            if (trendItemValue.IsUnitsSetByUser && string.IsNullOrEmpty(trendItemValue.ToString()) == false) {
                XElement xmlElementUoM = new XElement(ns + "UOM", trendItemValue.DisplayUnit);
                xmlElementVariable.Add(xmlElementUoM);
            }
        }

        /// <summary>
        /// create Trend based on xml info.
        /// </summary>
        /// <param name="model">The model with which to associate the trend</param>
        /// <param name="ns">XML Namespace</param>
        /// <param name="element">The XML element.</param>
        /// <returns>the Trend element</returns>
        public static Trend CreateTrendsFromXml(IModelBase model, XNamespace ns, XElement element) {
            string trendName = (string)element.Element(ns + "Name");
            Flowsheet flow = (Flowsheet)model;
            string theName;
            ISimObject peer;
            // If a child of the flowsheet already has this name, a unique name derived from it is
            // used, so importing the same trend twice does not collide.
            if (flow.TryGetChildByName(trendName, out peer)) {
                theName = flow.GetUniqueNameFromExistingName(trendName);
            } else {
                theName = trendName;
            }
            return CreateTrends(model, ns, element, theName);
        }

        private static Trend CreateTrends(IModelBase model, XNamespace ns, XElement element, string trendName) {
            // AddTrend may return null; nothing is loaded in that case and null goes back to
            // CreateTrendsFromXml's caller.
            Trend newTrend = Trend.AddTrend((Flowsheet)model, trendName);
            if (newTrend == null) { return null; }

            PlotImportExportMethods.LoadConfigurationFromXml(newTrend, ns, element);

            LoadVariableFromXml(newTrend, ns, element);
            // Axes from the XML are applied only after every series has been added and CreateAxes
            // has run for each one.
            PlotImportExportMethods.LoadAxesFromXml(newTrend, ns, element);

            return newTrend;
        }

        private static void LoadVariableFromXml(Trend newTrend, XNamespace ns, XElement element) {
            XElement xmlElement = element.Element(ns + "Variables");
            if (xmlElement == null) { return; }

            // All Variable children load before any Parameter children. For example, XML listing
            // Parameter P and then Variable V yields the series V and then P.
            foreach (XElement variableXElement in xmlElement.Elements(ns + "Variable")) {
                LoadTrendVariableData(newTrend, ns, variableXElement);
            }
            foreach (XElement variableXElement in xmlElement.Elements(ns + "Parameter")) {
                LoadTrendVariableData(newTrend, ns, variableXElement);
            }
        }

        private static bool IsValidSimObjectTypeForTrendTimeSeries(ISimObject simObject) {
            return simObject.ItemType == SimObject.ItemTypes.Variable || simObject.ItemType == SimObject.ItemTypes.Parameter;
        }
        private static void LoadTrendVariableData(Trend newTrend, XNamespace ns, XElement variableXElement) {
            string variableName = (string)variableXElement.Element(ns + "Name");

            // A variable element without a Name is logged and skipped; the other variables still
            // load.
            if (variableName == null) {
                LogUtilities.LogError("Missing Variable or Parameter name tag in Trend " + newTrend.Name);
                return;
            }

            try {
                ISimObject simObject;
                // The lookup searches the whole simulation that owns the trend's flowsheet, by the
                // name written in the XML.
                bool found = ((Flowsheet)newTrend.Owner).Simulation.TryGetVariableOrParameterByName(variableName, out simObject);

                TrendTimeSeries trendtimeSeries = null;
                // When the name is not found, or names something other than a Variable or
                // Parameter, a series is still created with that name. Its type is taken from the
                // XML element name instead of a live object.
                if (found == false || IsValidSimObjectTypeForTrendTimeSeries(simObject) == false) {
                    trendtimeSeries = CreateTrendTimeSeriesForDeletedOrInvalidTypeSimObject(newTrend, ns, variableXElement, variableName);
                } else if (simObject.ItemType == SimObject.ItemTypes.Variable) {
                    trendtimeSeries = GetTrendTimeSeriesFromVariable(newTrend, simObject, variableName);
                } else if (simObject.ItemType == SimObject.ItemTypes.Parameter) {
                    trendtimeSeries = GetTrendTimeSeriesFromParameter(newTrend, simObject, variableName);
                }

                // XML values are applied last, so a UOM, Axis or SeriesColor in the file overrides
                // what was copied from the variable.
                InitializeNewTrendTimeSeries(trendtimeSeries, ns, variableXElement);
                AddTimeSeries(newTrend, trendtimeSeries, variableName);
                // CreateAxes runs after each variable, including one rejected as a duplicate.
                newTrend.CreateAxes();
            } catch (Exception ex) {
                LogUtilities.LogInfo("Type: {0}", ex.GetType());
                LogUtilities.LogError(ex);
                LogUtilities.LogError("Missing trend variable " + variableName + " in Trend " + newTrend.Name);
            }
        }

        private static void AddTimeSeries(Trend newTrend, TrendTimeSeries trendTimeSeries, string trendVariableName) {
            // Duplicates are matched on Name ignoring case, so "FT1.PV" and "ft1.pv" count as the
            // same series and only the first is kept.
            if (newTrend.TrendTimeSeriesCollection.Any(a => a.Name.Equals(trendVariableName, StringComparison.OrdinalIgnoreCase)) == false) {
                newTrend.TrendTimeSeriesCollection.Add(trendTimeSeries);
            } else {
                LogUtilities.WriteLine("Duplicate variable {0}, exists in Trend Reference {1}", trendVariableName, newTrend.Name);
            }
        }

        private static TrendTimeSeries CreateTrendTimeSeriesForDeletedOrInvalidTypeSimObject(Trend newTrend, XNamespace ns, 
                    XElement variableXElement, string variableName) {
            TrendTimeSeries trendtimeSeries = new TrendTimeSeries(newTrend, variableName);
            
            // The element's expanded name is compared with "{namespace}Variable" or
            // "{namespace}Parameter". If neither matches, ReferencesType keeps its default.
            if (variableXElement.Name == "{" + ns + "}Variable") {
                trendtimeSeries.ReferencesType = SimObject.ItemTypes.Variable;
            } else if (variableXElement.Name == "{" + ns + "}Parameter") {
                trendtimeSeries.ReferencesType = SimObject.ItemTypes.Parameter;
            }
            return trendtimeSeries;
        }

        private static TrendTimeSeries GetTrendTimeSeriesFromVariable(Trend newTrend, ISimObject simObject, string variableName) {
            // Min, Max, display units, type and description are copied from the live variable when
            // the series is created.
            IVariableInstance variableInstance = simObject as IVariableInstance;
            string name = variableName;
            TrendTimeSeries result = new TrendTimeSeries(newTrend, name) {
                Min = variableInstance.MinValue,
                Max = variableInstance.MaxValue,
                DisplayUnit = variableInstance.DisplayUnits,
                ReferencesType = simObject.ItemType,
                Description = simObject.Description
            };
            return result;
        }

        private static TrendTimeSeries GetTrendTimeSeriesFromParameter(Trend newTrend, ISimObject simObject, string parameterName) {
            IParameterInstance variableInstance = simObject as IParameterInstance;
            string name = parameterName;

            TrendTimeSeries result = new TrendTimeSeries(newTrend, name) {
                Min = System.Convert.ToDouble(variableInstance.MinValue, CultureInfo.InvariantCulture),
                Max = System.Convert.ToDouble(variableInstance.MaxValue, CultureInfo.InvariantCulture),
                DisplayUnit = variableInstance.DisplayUnits,
                ReferencesType = simObject.ItemType,
                Description = simObject.Description
            };
            return result;
        }

        private static void InitializeNewTrendTimeSeries(TrendTimeSeries trendTimeSeries, XNamespace ns, XElement variableXElement) {
            // A non-empty UOM both replaces the display unit and sets IsUnitsSetByUser, which
            // makes the export write the UOM again. Empty or missing Axis and SeriesColor leave
            // the constructor defaults in place.
            string userProvidedDisplayUnits = (string)variableXElement.Element(ns + "UOM");
            if (string.IsNullOrEmpty(userProvidedDisplayUnits) == false) {
                trendTimeSeries.IsUnitsSetByUser = true;
                trendTimeSeries.DisplayUnit = userProvidedDisplayUnits;
            }

            string axis = (string)variableXElement.Element(ns + "Axis");
            if (string.IsNullOrEmpty(axis) == false) {
                trendTimeSeries.Axis = axis;
            }

            string seriesColor = (string)variableXElement.Element(ns + "SeriesColor");
            if (string.IsNullOrEmpty(seriesColor) == false) {
                trendTimeSeries.SeriesColor = seriesColor;
            }
        }
    }
}
