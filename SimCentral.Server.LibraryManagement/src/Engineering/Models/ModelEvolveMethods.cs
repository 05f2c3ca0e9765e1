/*
 * Upgrades a saved model's XML to a newer library schema by changing lists of Parameter and
 * Variable elements in place. Each public Evolve method first asks IsEvolutionRequired whether the
 * model's version is at or below that method's cut-off and the library's version is above it. Only
 * then does it rename, copy, convert or add elements, all in one fixed schema namespace. Callers
 * pass the element lists and an EvolveArgs that holds the two version strings and an optional load
 * context, whose log set IsEvolutionRequired fills. The two heat-exchanger swaps share
 * ReadValuesFromXml, UpdateValuesInXml and TryGetDouble, which use a large negative marker for
 * absent values.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.Logging;
using System.Xml.Linq;
using Ixvoto.Utilities;
#endregion

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// The class is static and has only two static name sets, which no method here modifies. Each
    /// method works on the lists its caller passes and changes them in place, so the caller sees
    /// the results without any return value.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Expected to have many dependencies.")]
    public static class ModelEvolveMethods
    {
        /// <summary>
        /// Renames the pipe Size and Sch parameters to Std.Size and Std.Sch, and splits a
        /// DN-prefixed size into a bare number plus a Standard parameter. Example: Size=DN150
        /// becomes Std.Size=150, with Standard=DN placed first in the list. Size=NextLargerDN keeps
        /// its value and still gets Standard=DN. Size=6in is only renamed.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Expected to have many dependencies.")]
        public static void EvolvePipeSizeScheduleParametersFrom41(List<XElement> paramElements, EvolveArgs p)
        {
            // A model at 4.0.x or exactly 4.1.0 with a library above 4.1.0 is rewritten. A model
            // already at 4.1.1 folds to 411, which is above 410, so IsEvolutionRequired returns
            // false and nothing changes.
            var evolutionCutOff = "4.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Pipe model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                // Every lookup and every new element in this method uses this namespace. A Name or
                // Value child in any other namespace is not found, and the string cast then gives
                // null.
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                // Only one Standard element is kept, even when several parameters ask for it. It
                // is inserted after the loop because inserting into a List while foreach walks it
                // throws InvalidOperationException.
                XElement insertedStandard = null;

                foreach (XElement var in paramElements)
                {
                    // Casting a missing Name element to string yields null, so the Equals call
                    // below expects each parameter to carry a Name child.
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("Size", StringComparison.Ordinal))
                    {
                        // Only the Name text changes. The element keeps its position and its
                        // Value, which the next lines may still rewrite.
                        var.SetElementValue(ns + "Name", "Std.Size");

                        string sizeValue = (string)var.Element(ns + "Value");

                        if (sizeValue.StartsWith("DN", StringComparison.Ordinal))
                        {
                            // Substring(2) drops just the two-letter prefix, so DN150 becomes 150
                            // and a bare DN becomes an empty value.
                            sizeValue = sizeValue.Substring(2);
                            var.SetElementValue(ns + "Value", sizeValue);
                            insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"), 
                                new XElement(ns + "Value", "DN"));
                        }
                        else if (sizeValue.Equals("NextLargerDN", StringComparison.Ordinal))
                        {
                            // NextLargerDN does not start with DN, so it reaches this branch with
                            // its text unchanged and only selects the DN standard.
                            insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                        }
                    }
                    else if (varName.Equals("Sch", StringComparison.Ordinal))
                    {
                        // Sch is renamed without touching its value. Other parameters pass through
                        // unchanged.
                        var.SetElementValue(ns + "Name", "Std.Sch");
                    }
                }

                if (insertedStandard != null)
                {
                    // Index 0 places Standard ahead of the renamed size and every other parameter
                    // in the list.
                    paramElements.Insert(0, insertedStandard);
                }
            }
        }

        /// <summary>
        /// Variable-side partner of the 4.1.0 pipe parameter step. It renames the Schedule.D_Other
        /// and Schedule.thk_Other variables to Std.D_Other and Std.thk_Other, leaving their values
        /// and all other variables as they were.
        /// </summary>
        public static void EvolvePipeSizeScheduleVariablesFrom41(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "4.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Pipe model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    // Name matching is ordinal and case-sensitive, so schedule.D_Other would not
                    // be renamed.
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("Schedule.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.D_Other");
                    }
                    else if (varName.Equals("Schedule.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.thk_Other");
                    }
                }
            }
        }

        /// <summary>
        /// Turns a Speedref variable into a Curve.SpeedRef parameter at the head of the parameter
        /// list and keeps the variable itself. The loop only reads the variable list and only
        /// writes the parameter list, so inserting inside the loop does not disturb the
        /// enumeration.
        /// </summary>
        public static void EvolveCompressorSpeedRefFrom43(IEnumerable<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "4.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Compressor model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("Speedref", StringComparison.Ordinal))
                    {
                        // XElement.Value joins the text of all descendants, Name included, so
                        // removing the name text leaves the value text. Example: Name Speedref
                        // with Value 3000 joins to Speedref3000, which becomes 3000. The text of
                        // any further child, such as a unit, would stay joined to the number.
                        string paramValue = var.Value.Replace("Speedref", "");
                        XElement newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "Curve.SpeedRef"),
                            new XElement(ns + "Value", paramValue));
                        // Each match is inserted at 0, so with several Speedref variables the last
                        // one found ends up first.
                        paramElements.Insert(0, newParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Same conversion as the 4.3.0 compressor step, but the new parameter is named plain
        /// SpeedRef. It is also inserted at the head of the list and keeps the Speedref variable in
        /// place.
        /// </summary>
        public static void EvolveCompressorSpeedRefFrom52(IEnumerable<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Compressor model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("Speedref", StringComparison.Ordinal))
                    {
                        // Uses the same text trick as the 4.3.0 step: the name text is stripped
                        // from the joined text of the whole element.
                        string paramValue = var.Value.Replace("Speedref", "");
                        XElement newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "SpeedRef"),
                            new XElement(ns + "Value", paramValue));
                        paramElements.Insert(0, newParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Copies FanH into a new Curve.SpdExpH and FanE into a new Curve.SpdExpEta with the same
        /// value; FanH and FanE stay. New elements are gathered in newParams and appended after the
        /// loop, because adding to paramElements inside its own foreach would throw
        /// InvalidOperationException.
        /// </summary>
        public static void EvolveCompressorParametersFrom43(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "4.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Compressor model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var newParams = new List<XElement>();
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    string paramValue = (string)param.Element(ns + "Value");
                    XElement newParameter = null;

                    // Switching on a null string matches no case. A parameter without a Name is
                    // therefore skipped here instead of failing.
                    switch ((string)param.Element(ns + "Name"))
                    {
                        case ("FanH"):
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "Curve.SpdExpH"),
                                new XElement(ns + "Value", paramValue));
                            break;
                        case ("FanE"):
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "Curve.SpdExpEta"),
                                new XElement(ns + "Value", paramValue));
                            break;
                    }
                    if (newParameter != null)
                    {
                        newParams.Add(newParameter);
                    }
                }

                // The copies go to the end of the list in the order their sources were met.
                paramElements.AddRange(newParams);
            }
        }

        /// <summary>
        /// Removes the Curve. prefix from seven compressor curve parameters by appending unprefixed
        /// copies. Example: Curve.IGVExpQ=1.5 gains a sibling IGVExpQ=1.5. The prefixed originals
        /// stay in the list, and any other Curve. parameter gets no copy.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveCompressorParametersFrom52(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Compressor model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var newParams = new List<XElement>();
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    // The value is read before the switch, so a parameter without a Value child
                    // still yields a copy whose Value element is empty.
                    string paramValue = (string)param.Element(ns + "Value");
                    XElement newParameter = null;
                    switch ((string)param.Element(ns + "Name"))
                    {
                        case "Curve.SpeedRef":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "SpeedRef"),
                                new XElement(ns + "Value", paramValue));
                            break;
                        case "Curve.SpdExpQ":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "SpdExpQ"),
                                new XElement(ns + "Value", paramValue));
                            break;
                        case "Curve.SpdExpH":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "SpdExpH"),
                                new XElement(ns + "Value", paramValue));
                            break;
                        case "Curve.SpdExpEta":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "SpdExpEta"),
                                new XElement(ns + "Value", paramValue));
                            break;
                        case "Curve.IGVExpQ":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "IGVExpQ"),
                                    new XElement(ns + "Value", paramValue));
                            break;
                        case "Curve.IGVExpH":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "IGVExpH"),
                                    new XElement(ns + "Value", paramValue));
                            break;
                        case "Curve.IGVExpEta":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "IGVExpEta"),
                                    new XElement(ns + "Value", paramValue));
                            break;
                    }
                    if (newParameter != null)
                    {
                        newParams.Add(newParameter);
                    }
                }

                paramElements.AddRange(newParams);
            }
        }

        /// <summary>
        /// Moves the pump Speedref and Dref variables into SpeedRef and DRef parameters, each
        /// inserted at index 0, using the same strip-the-name-text trick as the compressor steps.
        /// When both are present, the one later in varElements ends up first among the parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Expected to have many dependencies.")]
        public static void EvolvePumpRefSpeedAndDFrom52(IEnumerable<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Pump model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    XElement newParameter;
                    // A null name matches neither case, so a Name-less variable is skipped.
                    switch ((string)var.Element(ns + "Name"))
                    {
                        case "Speedref":
                            string speedRefValue = var.Value.Replace("Speedref", "");
                            newParameter = new XElement(ns + "Parameter", 
                                                new XElement(ns + "Name", "SpeedRef"),
                                                new XElement(ns + "Value", speedRefValue));
                            paramElements.Insert(0, newParameter);
                            break;
                        case "Dref":
                            // Example: Name Dref with Value 0.25 joins to Dref0.25, which becomes
                            // 0.25.
                            string dRefValue = var.Value.Replace("Dref", "");
                            newParameter = new XElement(ns + "Parameter",
                                                new XElement(ns + "Name", "DRef"),
                                                new XElement(ns + "Value", dRefValue));
                            paramElements.Insert(0, newParameter);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds ActuatorType from Actuator.Type, and Leak from FlowCalc.Leak or Flow.Leak, as
        /// copies at the end of the list. A list holding both leak names gets two Leak parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveValveActuatorParametersFrom52(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Valve model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var newParams = new List<XElement>();
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    XElement newParameter = null;
                    string paramValue = (string)param.Element(ns + "Value");
                    switch ((string)param.Element(ns + "Name")) 
                    {
                        case "Actuator.Type":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "ActuatorType"),
                                new XElement(ns + "Value", paramValue));
                            break;
                        case "FlowCalc.Leak":
                        // The two old leak names share one case, so either spelling yields a
                        // parameter named Leak with the same value.
                        case "Flow.Leak":
                            newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "Leak"),
                                new XElement(ns + "Value", paramValue));
                            break;
                    }
                    if (newParameter != null)
                    {
                        newParams.Add(newParameter);
                    }
                }

                paramElements.AddRange(newParams);
            }
        }

        /// <summary>
        /// Copies Character.Characteristic into a new parameter named Char, appended after the
        /// loop. Unlike the switch-based steps, the Equals call here expects every parameter to
        /// carry a Name.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveValveCharacterParameterFrom43(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "4.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Valve model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var newParams = new List<XElement>();
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    XElement newParameter = null;
                    string paramName = (string)param.Element(ns + "Name");
                    // The old parameter stays in the list next to its copy.
                    if (paramName.Equals("Character.Characteristic", StringComparison.Ordinal))
                    {
                        string paramValue = (string)param.Element(ns + "Value");
                        newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "Char"),
                            new XElement(ns + "Value", paramValue));
                    }
                    if (newParameter != null)
                    {
                        newParams.Add(newParameter);
                    }
                }

                paramElements.AddRange(newParams);
            }
        }

        /// <summary>
        /// Inserts Feps with the text value 1e-13 at the head of the list. Nothing checks for an
        /// existing Feps; the version gate is what keeps a model already past 4.3.0 from getting a
        /// second one.
        /// </summary>
        public static void EvolveGMRFepsParameterFromv43(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "4.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("GMR model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Feps"), new XElement(ns + "Value", "1e-13"));
                paramElements.Insert(0, newParam);
            }
        }

        /// <summary>
        /// Appends FlowCapacity=ValveDynamics without searching the existing list. If the 5.2.0
        /// source step later runs on the same list, it finds this element and changes its value to
        /// ConstantFlow.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveSourceFlowCapacityParameterValveDynamicsFrom43(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "4.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Source model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "FlowCapacity"),
                    new XElement(ns + "Value", "ValveDynamics"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Changes FlowCapacity=ValveDynamics to ConstantFlow in place. If no parameter has that
        /// exact pair, it appends Pressure=Constant instead. Example: FlowCapacity=ValveDynamics
        /// becomes ConstantFlow and nothing is added. FlowCapacity=Other leaves found false, so
        /// Pressure=Constant is appended.
        /// </summary>
        public static void EvolveSourceFlowCapacityParameterValveDynamicsFrom52(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Source model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                bool found = false;
                foreach (XElement param in paramElements)
                {
                    string paramValue = (string)param.Element(ns + "Value");
                    // The == operator on strings accepts null, so a parameter without a Name or
                    // Value child simply fails the test.
                    if (((string)param.Element(ns + "Name")) == "FlowCapacity" && paramValue == "ValveDynamics")
                    {
                        // Changing a child's value does not add to or remove from the list, so it
                        // is allowed inside the foreach.
                        param.SetElementValue(ns + "Value", "ConstantFlow");
                        found = true;
                    }
                }
                if (!found)
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Pressure"),
                        new XElement(ns + "Value", "Constant"));

                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Replaces a Sump value of Single with Initialize. Any other Sump value, and every other
        /// parameter, is left as it is.
        /// </summary>
        public static void EvolveColumnSumpParameterFrom62(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Column model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                foreach (XElement param in paramElements)
                {
                    var paramValue = (string)param.Element(ns + "Value");
                    // Both checks use == on strings, so a missing Name or Value fails the test
                    // without throwing.
                    if (((string)param.Element(ns + "Name")) == "Sump" && paramValue == "Single")
                    {
                        param.SetElementValue(ns + "Value", "Initialize");
                    }
                }
            }
        }

        /// <summary>
        /// Adds StaticHead=Include only when no parameter already has that name, so running it on
        /// an already evolved list adds nothing.
        /// </summary>
        public static void EvolveDrumSeparatorColumnParameterStaticHeadFrom53(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Drum Separator Column model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                // Select is lazy: Contains walks the current list and reads each Name child's
                // Value. A parameter without a Name child makes it throw NullReferenceException.
                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);

                if (!paramNames.Contains("StaticHead"))
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "StaticHead"),
                    new XElement(ns + "Value", "Include"));
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Appends StaticHead, taking its value from the first Sep.StaticHead or Shell.StaticHead
        /// parameter and falling back to Include. Example: Shell.StaticHead=Exclude yields
        /// StaticHead=Exclude, and with neither present the value is Include. No check is made for
        /// an existing StaticHead.
        /// </summary>
        public static void EvolveCSTRHXTRParameterStaticHeadFrom53(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "5.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("CSTR HXTR model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = null;
                string hxtrStaticHead = "Include";
                foreach (XElement param in paramElements)
                {
                    string paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("Sep.StaticHead", StringComparison.Ordinal) || paramName.Equals("Shell.StaticHead", StringComparison.Ordinal))
                    {
                        hxtrStaticHead = (string)param.Element(ns + "Value");
                        // break keeps the first match, so when both Sep.StaticHead and
                        // Shell.StaticHead exist, the one earlier in the list wins.
                        break;
                    }
                }

                newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "StaticHead"),
                    new XElement(ns + "Value", hxtrStaticHead));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Renames Geometry.HeadRatio to HeadRatio and keeps its value, or adds HeadRatio with
        /// value 0 when the old name is missing.
        /// </summary>
        public static void EvolveDrumHeadRatioFrom60(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Drum model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                
                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Geometry.HeadRatio"))
                {
                    // First finds the same element that Contains found. Only its Name text
                    // changes, so its position and value are kept. A second Geometry.HeadRatio
                    // would keep its old name.
                    paramElements.First(x => x.Element(ns + "Name").Value == "Geometry.HeadRatio").Element(ns + "Name").Value = "HeadRatio";
                }
                else
                {
                    // The integer 0 is written as the text 0 in the new Value element.
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "HeadRatio"),
                    new XElement(ns + "Value", 0));
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Adds a single ReferenceStreams=Typical parameter when Condenser or Reboiler is set to
        /// Internal. The loop stops at the first such match, so both being Internal still adds only
        /// one.
        /// </summary>
        public static void EvolveColumnParameterReferenceStreamsFrom61(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Column model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                
                XElement newParam = null;

                foreach (XElement param in paramElements)
                {
                    var paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("Condenser", StringComparison.Ordinal) || paramName.Equals("Reboiler", StringComparison.Ordinal))
                    {
                        string paramValue = (string)param.Element(ns + "Value");
                        if (paramValue.Equals("Internal", StringComparison.Ordinal))
                        {
                            newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "ReferenceStreams"),
                                                new XElement(ns + "Value", "Typical"));
                            // break ends the search early. The add itself happens after the loop,
                            // so the list is never changed during the enumeration.
                            break;
                        }
                    }
                }

                if (newParam != null)
                {
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Splits SizeRun and SizeBranch into a Manual flag plus StdRun.Size and StdBranch.Size
        /// parameters, and renames the schedule parameters to StdRun.Sch and StdBranch.Sch. An
        /// Automatic size is left alone and produces no new size element. Example: SizeRun=DN200
        /// becomes SizeRun=Manual, Standard=DN goes to the head of the list and StdRun.Size=200 to
        /// the end. SizeBranch=4in becomes Manual with StdBranch.Size=4in and no Standard.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveFlareMixSplitSizeScheduleParametersFrom61(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Mix/Split model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                // All three elements are built in the loop and added afterwards so the list is not
                // changed during the enumeration. One Standard element covers both run and branch.
                XElement insertedStandard = null;
                XElement insertedStdRunSize = null;
                XElement insertedStdBranchSize = null;

                foreach (XElement param in paramElements)
                {
                    string paramName = (string)param.Element(ns + "Name");

                    if (paramName.Equals("SizeRun", StringComparison.Ordinal))
                    {
                        string sizeRunValue = (string)param.Element(ns + "Value");
                        if (!sizeRunValue.Equals("Automatic", StringComparison.Ordinal))
                        {
                            // The old text was read into sizeRunValue before this overwrite, so
                            // the size lives on in the new StdRun.Size element.
                            param.SetElementValue(ns + "Value", "Manual");
                            if (sizeRunValue.StartsWith("DN", StringComparison.Ordinal))
                            {
                                sizeRunValue = sizeRunValue.Substring(2);
                                insertedStandard = new XElement(ns + "Parameter", 
                                                        new XElement(ns + "Name", "Standard"),
                                                        new XElement(ns + "Value", "DN"));
                            }
                            else if (sizeRunValue.Equals("NextLargerDN", StringComparison.Ordinal))
                            {
                                // NextLargerDN keeps its full text as the run size and still
                                // selects the DN standard.
                                insertedStandard = new XElement(ns + "Parameter",
                                    new XElement(ns + "Name", "Standard"),
                                    new XElement(ns + "Value", "DN"));
                            }

                            insertedStdRunSize = new XElement(ns + "Parameter",
                                                    new XElement(ns + "Name", "StdRun.Size"),
                                                    new XElement(ns + "Value", sizeRunValue));
                        }
                    }
                    else if (paramName.Equals("SizeBranch", StringComparison.Ordinal))
                    {
                        // Branch sizes follow the same rules as run sizes and produce
                        // StdBranch.Size. Whichever side sets Standard, it ends up as the single
                        // DN element.
                        string sizeBranchValue = (string)param.Element(ns + "Value");
                        if (!sizeBranchValue.Equals("Automatic", StringComparison.Ordinal))
                        {
                            param.SetElementValue(ns + "Value", "Manual");
                            if (sizeBranchValue.StartsWith("DN", StringComparison.Ordinal))
                            {
                                sizeBranchValue = sizeBranchValue.Substring(2);
                                insertedStandard = new XElement(ns + "Parameter",
                                                        new XElement(ns + "Name", "Standard"),
                                                        new XElement(ns + "Value", "DN"));
                            }
                            else if (sizeBranchValue.Equals("NextLargerDN", StringComparison.Ordinal))
                            {
                                insertedStandard = new XElement(ns + "Parameter",
                                    new XElement(ns + "Name", "Standard"),
                                    new XElement(ns + "Value", "DN"));
                            }

                            insertedStdBranchSize = new XElement(ns + "Parameter",
                                                        new XElement(ns + "Name", "StdBranch.Size"),
                                                        new XElement(ns + "Value", sizeBranchValue));
                        }
                    }
                    else if (paramName.Equals("SchRun.Sch", StringComparison.Ordinal))
                    {
                        // The schedule renames change only the name, so the schedule value carries
                        // over.
                        param.SetElementValue(ns + "Name", "StdRun.Sch");
                    }
                    else if (paramName.Equals("SchBranch.Sch", StringComparison.Ordinal))
                    {
                        param.SetElementValue(ns + "Name", "StdBranch.Sch");
                    }
                }

                // The final order is Standard at the head, then the run size, then the branch size
                // at the end.
                if (insertedStandard != null)
                {
                    paramElements.Insert(0, insertedStandard);
                }

                if (insertedStdRunSize != null)
                {
                    paramElements.Add(insertedStdRunSize);
                }

                if (insertedStdBranchSize != null)
                {
                    paramElements.Add(insertedStdBranchSize);
                }
            }
        }

        /// <summary>
        /// Renames the run and branch D_Other and thk_Other variables from the SchRun. and
        /// SchBranch. prefixes to StdRun. and StdBranch., matching the parameter renames of the
        /// 6.1.0 mix/split step. Values are untouched.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveFlareMixSplitSizeScheduleVariablesFrom61(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Mix/Split model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");
                    if (varName.Equals("SchRun.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "StdRun.D_Other");
                    }
                    else if (varName.Equals("SchRun.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "StdRun.thk_Other");
                    }
                    else if (varName.Equals("SchBranch.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "StdBranch.D_Other");
                    }
                    else if (varName.Equals("SchBranch.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "StdBranch.thk_Other");
                    }
                }
            }
        }

        /// <summary>
        /// Same split as the mix/split step, for Size1 and Size2, producing Std1.Size and Std2.Size
        /// and renaming Schedule1.Sch and Schedule2.Sch to Std1.Sch and Std2.Sch. Only a DN prefix
        /// adds Standard=DN here. A NextLargerDN value becomes a Std size as it stands, with no
        /// Standard element.
        /// </summary>
        public static void EvolveFlareEnlargerSizeScheduleParametersFrom61(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Enlarger model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement insertedStandard = null;
                XElement insertedStd1Size = null;
                XElement insertedStd2Size = null;

                foreach (XElement param in paramElements)
                {
                    string paramName = (string)param.Element(ns + "Name");

                    if (paramName.Equals("Size1", StringComparison.Ordinal))
                    {
                        string size1Value = (string)param.Element(ns + "Value");
                        if (!size1Value.Equals("Automatic", StringComparison.Ordinal))
                        {
                            // Example: Size1=DN80 becomes Manual and yields Std1.Size=80 plus
                            // Standard=DN. Size1=Automatic skips this block entirely.
                            param.SetElementValue(ns + "Value", "Manual");
                            if (size1Value.StartsWith("DN", StringComparison.Ordinal))
                            {
                                size1Value = size1Value.Substring(2);
                                insertedStandard = new XElement(ns + "Parameter",
                                                        new XElement(ns + "Name", "Standard"),
                                                        new XElement(ns + "Value", "DN"));
                            }

                            insertedStd1Size = new XElement(ns + "Parameter",
                                                    new XElement(ns + "Name", "Std1.Size"),
                                                    new XElement(ns + "Value", size1Value));
                        }
                    }
                    else if (paramName.Equals("Size2", StringComparison.Ordinal))
                    {
                        string size2Value = (string)param.Element(ns + "Value");
                        if (!size2Value.Equals("Automatic", StringComparison.Ordinal))
                        {
                            param.SetElementValue(ns + "Value", "Manual");
                            if (size2Value.StartsWith("DN", StringComparison.Ordinal))
                            {
                                size2Value = size2Value.Substring(2);
                                insertedStandard = new XElement(ns + "Parameter",
                                                        new XElement(ns + "Name", "Standard"),
                                                        new XElement(ns + "Value", "DN"));
                            }

                            insertedStd2Size = new XElement(ns + "Parameter",
                                                        new XElement(ns + "Name", "Std2.Size"),
                                                        new XElement(ns + "Value", size2Value));
                        }
                    }
                    else if (paramName.Equals("Schedule1.Sch", StringComparison.Ordinal))
                    {
                        // Only the names change, so the schedule values carry over to the Std1 and
                        // Std2 names.
                        param.SetElementValue(ns + "Name", "Std1.Sch");
                    }
                    else if (paramName.Equals("Schedule2.Sch", StringComparison.Ordinal))
                    {
                        param.SetElementValue(ns + "Name", "Std2.Sch");
                    }
                }

                // Standard goes to the head of the list, then Std1.Size and Std2.Size are appended
                // in that order.
                if (insertedStandard != null)
                {
                    paramElements.Insert(0, insertedStandard);
                }

                if (insertedStd1Size != null)
                {
                    paramElements.Add(insertedStd1Size);
                }

                if (insertedStd2Size != null)
                {
                    paramElements.Add(insertedStd2Size);
                }
            }
        }

        /// <summary>
        /// Renames the Schedule1. and Schedule2. D_Other and thk_Other variables to Std1. and Std2.
        /// names, in step with the 6.1.0 enlarger parameter renames. Values stay as they were.
        /// </summary>
        public static void EvolveFlareEnlargerSizeScheduleVariablesFrom61(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Pipe model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");
                    if (varName.Equals("Schedule1.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std1.D_Other");
                    }
                    else if (varName.Equals("Schedule1.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std1.thk_Other");
                    }
                    else if (varName.Equals("Schedule2.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std2.D_Other");
                    }
                    else if (varName.Equals("Schedule2.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std2.thk_Other");
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the 4.1.0 pipe rename for models at or below 6.1.0, with two differences: the
        /// schedule parameter is matched as Schedule.Sch, and a size of Actual selects
        /// Standard=None. Example: Size=Actual becomes Std.Size=Actual, and a Standard parameter
        /// with value None goes to the head of the list.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolvePipeSizeScheduleParametersFrom61(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Pipe/PipeRig model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement insertedStandard = null;

                foreach (XElement var in paramElements)
                {
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("Size", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.Size");

                        string sizeValue = (string)var.Element(ns + "Value");

                        if (sizeValue.StartsWith("DN", StringComparison.Ordinal))
                        {
                            sizeValue = sizeValue.Substring(2);
                            var.SetElementValue(ns + "Value", sizeValue);
                            insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                        }
                        else if (sizeValue.Equals("NextLargerDN", StringComparison.Ordinal))
                        {
                            insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                        }
                        else if (sizeValue.Equals("Actual", StringComparison.Ordinal))
                        {
                            // The Standard element built here also carries an empty
                            // IsTrackingGlobalOff child between Name and Value, which the DN cases
                            // do not have.
                            insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"), new XElement(ns + "IsTrackingGlobalOff"),
                                new XElement(ns + "Value", "None"));
                        }
                    }
                    else if (varName.Equals("Schedule.Sch", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.Sch");
                    }
                }

                if (insertedStandard != null)
                {
                    paramElements.Insert(0, insertedStandard);
                }
            }
        }

        /// <summary>
        /// Applies the same Schedule. to Std. variable renames as the 4.1.0 variable step, for
        /// models up to 6.1.0.
        /// </summary>
        public static void EvolvePipeSizeScheduleVariablesFrom61(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Pipe/PipeRig model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("Schedule.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.D_Other");
                    }
                    else if (varName.Equals("Schedule.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.thk_Other");
                    }
                }
            }
        }

        /// <summary>
        /// Copies Npanels into a new Nparallel parameter with the same value, appended after the
        /// loop; Npanels stays. If several Npanels parameters exist, the last one's value is used.
        /// </summary>
        public static void EvolveSolarFarmPanelsParameterFrom61(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("SolarFarm model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newSubModels = null;
                foreach (XElement param in paramElements)
                {
                    if (((string)param.Element(ns + "Name")).Equals("Npanels", StringComparison.Ordinal))
                    {
                        string paramValue = (string)param.Element(ns + "Value");
                        newSubModels = new XElement(ns + "Parameter", new XElement(ns + "Name", "Nparallel"),
                            new XElement(ns + "Value", paramValue));
                    }
                }

                if (newSubModels != null)
                {
                    paramElements.Add(newSubModels);
                }
            }
        }

        /// <summary>
        /// Turns the MWref and Tref variables into parameters with the same names, each inserted at
        /// the head of the parameter list. The value comes from stripping the name text from the
        /// element's joined text, as in the compressor steps. Example: a Tref variable with Value
        /// 288.15 gives the parameter Tref=288.15.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveFlareStackMWrefFrom62(IEnumerable<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Flare stack model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("MWref", StringComparison.Ordinal))
                    {
                        string paramValue = var.Value.Replace("MWref", "");
                        XElement newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "MWref"),
                            new XElement(ns + "Value", paramValue));
                        paramElements.Insert(0, newParameter);
                    }
                    else if (varName.Equals("Tref", StringComparison.Ordinal))
                    {
                        // Replace removes every occurrence of Tref in the joined text, not only
                        // the one from the Name child.
                        string paramValue = var.Value.Replace("Tref", "");
                        XElement newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "Tref"),
                            new XElement(ns + "Value", paramValue));
                        paramElements.Insert(0, newParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Renames the LHV variable to LHVm and keeps its value. The match is case-sensitive, so
        /// lhv is not renamed.
        /// </summary>
        public static void EvolveFlareStackLHVFrom82(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Flare stack model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");

                    if (varName.Equals("LHV", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "LHVm");
                    }
                }
            }
        }

        /// <summary>
        /// Appends RxnRateBasis=Absolute once when any of the three reaction FluidType parameters
        /// is present. Later matches only rebuild the same pending element, so one element is
        /// added.
        /// </summary>
        public static void EvolveProcessSourceRxnRateBasisFrom63(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Source model with reaction parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = null;

                foreach (XElement param in paramElements)
                {
                    string paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("Reaction.FluidType", StringComparison.Ordinal) || 
                        paramName.Equals("Reaction.StateL.FluidType", StringComparison.Ordinal) || 
                        paramName.Equals("Reaction.State.FluidType", StringComparison.Ordinal))
                    {
                        newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RxnRateBasis"),
                            new XElement(ns + "Value", "Absolute"));
                    }
                }

                if (newParam != null)
                {
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Appends RxnRateBasis=Absolute to the list whenever the 6.3.0 gate holds. No search is
        /// made for an existing RxnRateBasis, so only the version gate limits this to one addition
        /// per model.
        /// </summary>
        public static void EvolveEQRRxnRateBasisFrom63(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("EQR model parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RxnRateBasis"),
                    new XElement(ns + "Value", "Absolute"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Same unconditional RxnRateBasis=Absolute addition as the EQR step, behind the same 6.3.0
        /// gate.
        /// </summary>
        public static void EvolveCNVRRxnRateBasisFrom63(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {

                LogUtilities.LogInfo("CNVR model parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RxnRateBasis"),
                    new XElement(ns + "Value", "Absolute"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Appends RxnRateBasis=Absolute under a 7.0.0 gate, so models between 6.3.1 and 7.0.0 also
        /// get it, with no duplicate check.
        /// </summary>
        public static void EvolveCSTRRxnSetRxnRateBasisFrom70(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("CSTRRxnSet model parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RxnRateBasis"),
                    new XElement(ns + "Value", "Absolute"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Same 7.0.0 RxnRateBasis=Absolute addition as the CSTR reaction-set step.
        /// </summary>
        public static void EvolveColRxnSetRxnRateBasisFrom70(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("ColRxnSet model parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RxnRateBasis"),
                    new XElement(ns + "Value", "Absolute"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Same 7.0.0 RxnRateBasis=Absolute addition for the burner, appended at the end of the
        /// list.
        /// </summary>
        public static void EvolveBurnerRateBasisFrom70(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Burner model parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RxnRateBasis"),
                    new XElement(ns + "Value", "Absolute"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Changes the first Volume parameter's value from Holdup to Local. The break sits outside
        /// the Holdup test, so the loop stops at the first Volume whatever its value, and later
        /// Volume parameters are never examined.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveFlareMixSplitVolumeParametersFrom63(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Mix/Split model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    string paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("Volume", StringComparison.Ordinal))
                    {
                        string paramValue = (string)param.Element(ns + "Value");
                        if (paramValue.Equals("Holdup", StringComparison.Ordinal))
                        {
                            param.SetElementValue(ns + "Value", "Local");
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Splits the Reactions parameter into ReactionsSS and ReactionsTS, both with its value,
        /// and keeps Reactions. Both are inserted at index 0, SS first and then TS, so the list
        /// then starts with TS followed by SS. Example: Reactions=Include gives ReactionsTS=Include
        /// and ReactionsSS=Include at the front.
        /// </summary>
        public static void EvolveHXReactionParameterFrom63(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "6.3.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("HX model 'Reactions' parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement parameterReactionSS = null;
                XElement parameterReactionTS = null;

                foreach (XElement param in paramElements)
                {
                    var paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("Reactions", StringComparison.Ordinal))
                    {
                        string paramValue = (string)param.Element(ns + "Value");
                        parameterReactionSS = new XElement(ns + "Parameter", new XElement(ns + "Name", "ReactionsSS"),
                            new XElement(ns + "Value", paramValue));
                        parameterReactionTS = new XElement(ns + "Parameter", new XElement(ns + "Name", "ReactionsTS"),
                            new XElement(ns + "Value", paramValue));
                        // Only the first Reactions parameter is used.
                        break;
                    }
                }

                if (parameterReactionSS != null)
                {
                    paramElements.Insert(0, parameterReactionSS);
                    paramElements.Insert(0, parameterReactionTS);
                }
            }
        }

        /// <summary>
        /// Changes an Efficiency value of Curve to PowerCurve by writing through the Value element
        /// itself. Any other Efficiency value stays.
        /// </summary>
        public static void EvolveTurbineParametersFrom70(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Steam turbine 'Efficiency' parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    var paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("Efficiency", StringComparison.Ordinal))
                    {
                        XElement paramValue = param.Element(ns + "Value");
                        if (((string)paramValue).Equals("Curve", StringComparison.Ordinal))
                        {
                            paramValue.Value = "PowerCurve";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales listed renewables variables by 1e-3 when they carry a Value but no UOM child; a
        /// variable with a UOM is left as is. Example: Power with Value 2500 and no UOM becomes
        /// 2.5.
        /// </summary>
        public static void EvolveRenewablesUOMFrom70(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Renewables model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");
                    XElement value = var.Element(ns + "Value");
                    XElement valUOM = var.Element(ns + "UOM");
                    // HashSet<string>.Contains returns false for null, so a Name-less variable
                    // fails this test without throwing.
                    if (value != null && valUOM == null && UpdatedVariables.Contains(varName))
                    {
                        // The explicit double conversion of an XElement parses its text with XML
                        // rules. Text written with a comma decimal, such as 2,5, throws
                        // FormatException.
                        double newValue = (double) value * 1.0e-3;
                        var.SetElementValue(ns + "Value", newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Battery variant: it scales BatteryVariables members, which are the renewables names plus
        /// A, by 1e-3, and multiplies Ebank by 3600. Both apply only when the variable has a Value
        /// and no UOM child. Example: Ebank 2 becomes 7200, and Vcell 3700 becomes 3.7.
        /// </summary>
        public static void EvolveRenewablesBatteryUOMFrom70(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Renewables model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");
                    XElement value = var.Element(ns + "Value");
                    XElement valUOM = var.Element(ns + "UOM");
                    if (value != null && valUOM == null && BatteryVariables.Contains(varName))
                    {
                        double newValue = (double)value * 1.0e-3;
                        var.SetElementValue(ns + "Value", newValue);
                    }
                    else if (varName.Equals("Ebank", StringComparison.OrdinalIgnoreCase) && value != null && valUOM == null)
                    {
                        double newValue = (double)value * 3600.0;
                        var.SetElementValue(ns + "Value", newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Adds CritFlowCalc=Ignore when the list has no CritFlowCalc parameter, so an existing
        /// choice is kept. This step writes no log line.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveFlareMixSplitCritFlowCalcParametersFrom71(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (!paramNames.Contains("CritFlowCalc"))
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "CritFlowCalc"),
                    new XElement(ns + "Value", "Ignore"));
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Same CritFlowCalc=Ignore addition as the mix/split step, for the enlarger parameter
        /// list.
        /// </summary>
        public static void EvolveFlareEnlargerCritFlowCalcParametersFrom71(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (!paramNames.Contains("CritFlowCalc"))
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "CritFlowCalc"),
                    new XElement(ns + "Value", "Ignore"));
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Adds an InletStaticHead variable with value 0 to the variable list for each Elevations
        /// parameter whose value is not Disabled. The new element is a Variable, not a Parameter.
        /// It is added to varElements while the loop walks paramElements, so the enumeration is
        /// unaffected.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveDrumInletStaticHeadFrom72(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "7.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    var paramName = (string)param.Element(ns + "Name");
                    var paramValue = (string)param.Element(ns + "Value");
                    // Any Elevations value other than Disabled counts, including an unexpected
                    // one. A missing Value makes the Equals call fail.
                    if (paramName.Equals("Elevations", StringComparison.Ordinal) && !paramValue.Equals("Disabled", StringComparison.Ordinal))
                    {
                        XElement newVariable = new XElement(ns + "Variable", new XElement(ns + "Name", "InletStaticHead"),
                            new XElement(ns + "Value", 0));
                        varElements.Add(newVariable);
                    }
                }
            }
        }

        /// <summary>
        /// Appends RFState=Single without checking whether one is already present.
        /// </summary>
        public static void EvolveValveRFStateParameterFrom80(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Valve model RFState parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "RFState"),
                    new XElement(ns + "Value", "Single"));

                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Chooses a SumpVaporReturn parameter from the Sump parameter and the SumpContact
        /// variable. When Sump is missing or equal to None in any case, nothing is added. Otherwise
        /// a SumpContact with text exactly 0 gives To Stage Above, and any other text, or no
        /// SumpContact, gives Mix With Sump. Example: SumpContact=0.0 is compared as text, not as a
        /// number, and gives Mix With Sump.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveColumnSumpVaporReturnVariableToParameterFrom80(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Column sump configuration parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                string sumpConfig = "None";
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    if (((string)param.Element(ns + "Name")).Equals("Sump", StringComparison.Ordinal))
                    {
                        sumpConfig = param.Element(ns + "Value").Value;
                        // The first Sump parameter decides, and later ones are ignored.
                        break;
                    }
                }

                if (!sumpConfig.Equals("None", StringComparison.OrdinalIgnoreCase))
                {
                    XElement newParam = null;
                    foreach (XElement var in varElements)
                    {
                        if (((string)var.Element(ns + "Name")).Equals("SumpContact", StringComparison.Ordinal))
                        {
                            if (!var.Element(ns + "Value").Value.Equals("0", StringComparison.Ordinal))
                            {
                                // A non-zero contact leaves newParam null, which the fallback
                                // below turns into Mix With Sump.
                                break;
                            }
                            newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "SumpVaporReturn"),
                                    new XElement(ns + "Value", "To Stage Above"));
                            break;
                        }
                    }

                    if (newParam == null)
                    {
                        newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "SumpVaporReturn"),
                            new XElement(ns + "Value", "Mix With Sump"));
                    }

                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Copies FlowCalc.dplin into a new DPlin parameter with the same value and appends it
        /// after the loop. The old name is matched case-sensitively and stays in the list.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveValveDPlinParameterFrom80(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.0.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Valve model dplin parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var newParams = new List<XElement>();
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    XElement newParameter = null;
                    string paramName = (string)param.Element(ns + "Name");
                    if (paramName.Equals("FlowCalc.dplin", StringComparison.Ordinal))
                    {
                        string paramValue = (string)param.Element(ns + "Value");
                        newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "DPlin"),
                            new XElement(ns + "Value", paramValue));
                    }
                    if (newParameter != null)
                    {
                        newParams.Add(newParameter);
                    }
                }

                paramElements.AddRange(newParams);
            }
        }

        /// <summary>
        /// Adds RFState=Single and rewrites VaporPressure to Fluid when it was Calculate, and to
        /// Constant for any other value. It then adds Cavitation=Number when CavitationIndex is
        /// Calculate, or Cavitation=Ignore otherwise.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveOrificeParametersFrom80(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.0.0";

            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Orifice model RFState, VaporPressure, and Cavitation parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var newParams = new List<XElement>();
                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParameter = new XElement(ns + "Parameter", new XElement(ns + "Name", "RFState"),
                                    new XElement(ns + "Value", "Single"));

                // RFState is added before the loop starts, so the loop sees it too, though its
                // name matches neither test. Adding it here rather than inside the loop avoids
                // changing the list during the enumeration.
                paramElements.Add(newParameter);

                foreach (XElement param in paramElements)
                {
                    string paramName = (string)param.Element(ns + "Name");

                    if (paramName.Equals("VaporPressure", StringComparison.Ordinal))
                    {
                        // Both branches overwrite the value, so any VaporPressure other than
                        // Calculate, Constant included, ends up as Constant.
                        XElement paramValue = param.Element(ns + "Value");
                        if (((string)paramValue).Equals("Calculate", StringComparison.Ordinal))
                        {
                            paramValue.Value = "Fluid";
                        }
                        else
                        {
                            paramValue.Value = "Constant";
                        }
                    }

                    // A plain if, not else-if; a parameter matches at most one of the two names
                    // anyway.
                    if (paramName.Equals("CavitationIndex", StringComparison.Ordinal))
                    {
                        if (((string)param.Element(ns + "Value")).Equals("Calculate", StringComparison.Ordinal))
                        {
                            XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Cavitation"),
                                    new XElement(ns + "Value", "Number"));
                            newParams.Add(newParam);
                        }
                        else
                        {
                            XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Cavitation"),
                                new XElement(ns + "Value", "Ignore"));
                            newParams.Add(newParam);
                        }
                    }
                }

                // The Cavitation elements go after RFState at the end of the list. CavitationIndex
                // itself stays.
                paramElements.AddRange(newParams);
            }
        }

        /// <summary>
        /// Renames Cole.eps to eps, or Fittings.eps to eps only when Cole.eps is missing. A list
        /// holding both keeps Fittings.eps under its old name.
        /// </summary>
        public static void EvolveFlarelibPipeepsFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Fittings and Cole eps parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Cole.eps"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Cole.eps").Element(ns + "Name").Value = "eps";
                }
                else if (paramNames.Contains("Fittings.eps"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Fittings.eps").Element(ns + "Name").Value = "eps";
                }
            }
        }

        /// <summary>
        /// Builds Std1.Size and Std2.Size from Size1 and Size2, stripping a DN prefix and adding
        /// Standard=DN. When a size is missing it uses the default 1in. It also renames the
        /// schedule parameters, while Size1 and Size2 stay unchanged. Example: Size1=DN50 and no
        /// Size2 gives Standard=DN first, then Std1.Size=50 and Std2.Size=1in at the end.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveCwEnlargerSizeScheduleParametersFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("CW Enlarger model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                XElement insertedStandard = null;
                XElement insertedStd1Size = null;
                XElement insertedStd2Size = null;

                // Lazy query: each Contains below walks the list as it is at that moment.
                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Size1"))
                {
                    // Unlike the 6.1.0 enlarger step, Automatic is not treated specially here, so
                    // Size1=Automatic gives Std1.Size=Automatic.
                    var size1 = (string)paramElements.First(x => x.Element(ns + "Name").Value == "Size1").Element(ns + "Value");
                    if (size1.StartsWith("DN", StringComparison.Ordinal))
                    {
                        size1 = size1.Substring(2);
                        insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                    }
                    insertedStd1Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std1.Size"),
                                new XElement(ns + "Value", size1));
                }
                else
                {
                    insertedStd1Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std1.Size"),
                                new XElement(ns + "Value", "1in"));
                }

                if (paramNames.Contains("Size2"))
                {
                    var size2 = (string)paramElements.First(x => x.Element(ns + "Name").Value == "Size2").Element(ns + "Value");
                    if (size2.StartsWith("DN", StringComparison.Ordinal))
                    {
                        size2 = size2.Substring(2);
                        insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                    }
                    insertedStd2Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std2.Size"),
                                new XElement(ns + "Value", size2));
                }
                else
                {
                    insertedStd2Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std2.Size"),
                                new XElement(ns + "Value", "1in"));
                }

                if (paramNames.Contains("Schedule1.Sch"))
                {
                    // Only the first Schedule1.Sch is renamed, and its value is kept.
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule1.Sch").Element(ns + "Name").Value = "Std1.Sch";
                }
                if (paramNames.Contains("Schedule2.Sch"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule2.Sch").Element(ns + "Name").Value = "Std2.Sch";
                }

                if (insertedStandard != null)
                {
                    paramElements.Insert(0, insertedStandard);
                }

                // Both size parameters are appended whether or not the old sizes existed, so after
                // this step Std1.Size and Std2.Size are both present.
                paramElements.Add(insertedStd1Size);
                paramElements.Add(insertedStd2Size);
            }
        }

        /// <summary>
        /// Same as the CW enlarger step, except that the default for a missing Size1 or Size2 is
        /// 6in instead of 1in.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveProcessEnlargerSizeScheduleParametersFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Process Enlarger model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                XElement insertedStandard = null;
                XElement insertedStd1Size = null;
                XElement insertedStd2Size = null;

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Size1"))
                {
                    var size1 = (string)paramElements.First(x => x.Element(ns + "Name").Value == "Size1").Element(ns + "Value");
                    if (size1.StartsWith("DN", StringComparison.Ordinal))
                    {
                        size1 = size1.Substring(2);
                        insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                    }
                    insertedStd1Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std1.Size"),
                                new XElement(ns + "Value", size1));
                }
                else
                {
                    insertedStd1Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std1.Size"),
                                new XElement(ns + "Value", "6in"));
                }

                if (paramNames.Contains("Size2"))
                {
                    var size2 = (string)paramElements.First(x => x.Element(ns + "Name").Value == "Size2").Element(ns + "Value");
                    if (size2.StartsWith("DN", StringComparison.Ordinal))
                    {
                        size2 = size2.Substring(2);
                        insertedStandard = new XElement(ns + "Parameter", new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                    }
                    insertedStd2Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std2.Size"),
                                new XElement(ns + "Value", size2));
                }
                else
                {
                    insertedStd2Size = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std2.Size"),
                                new XElement(ns + "Value", "6in"));
                }

                if (paramNames.Contains("Schedule1.Sch"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule1.Sch").Element(ns + "Name").Value = "Std1.Sch";
                }
                if (paramNames.Contains("Schedule2.Sch"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule2.Sch").Element(ns + "Name").Value = "Std2.Sch";
                }

                if (insertedStandard != null)
                {
                    paramElements.Insert(0, insertedStandard);
                }

                paramElements.Add(insertedStd1Size);
                paramElements.Add(insertedStd2Size);
            }
        }

        /// <summary>
        /// Renames the Schedule1. and Schedule2. D_Other and thk_Other variables to Std1. and Std2.
        /// names, in step with the two 8.1.0 enlarger parameter steps.
        /// </summary>
        public static void EvolveProcessCwEnlargerSizeScheduleVariablesFrom81(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Enlarger model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");
                    if (varName.Equals("Schedule1.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std1.D_Other");
                    }
                    else if (varName.Equals("Schedule1.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std1.thk_Other");
                    }
                    else if (varName.Equals("Schedule2.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std2.D_Other");
                    }
                    else if (varName.Equals("Schedule2.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std2.thk_Other");
                    }
                }
            }
        }

        /// <summary>
        /// Renames LineSize to Std.Size in place, moving a DN prefix into a Standard=DN parameter
        /// at the head of the list, or appends Std.Size=1in when there is no LineSize. Schedule.Sch
        /// becomes Std.Sch. Example: LineSize=DN25 becomes Std.Size=25, with Standard=DN first.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveValveSizeScheduleParametersFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Valve model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("LineSize"))
                {
                    var parameter = paramElements.First(x => x.Element(ns + "Name").Value == "LineSize");
                    var linesize = (string)parameter.Element(ns + "Value");
                    if (linesize.StartsWith("DN", StringComparison.Ordinal))
                    {
                        linesize = linesize.Substring(2);
                        XElement newParam = new XElement(ns + "Parameter", 
                                new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                        // This insert happens outside any foreach over the list, so it is allowed.
                        // The lazy paramNames query sees the new element the next time it is used.
                        paramElements.Insert(0, newParam);
                    }
                    // The element keeps its list position; both its name and its possibly stripped
                    // value are rewritten.
                    parameter.Element(ns + "Name").Value = "Std.Size";
                    parameter.Element(ns + "Value").Value = linesize;
                }
                else
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std.Size"),
                        new XElement(ns + "Value", "1in"));
                    paramElements.Add(newParam);
                }

                // paramNames is re-evaluated here, so it reflects the changes above. Those changes
                // never touch Schedule.Sch, so the outcome is the same as if it had been checked
                // first.
                if (paramNames.Contains("Schedule.Sch"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule.Sch").Element(ns + "Name").Value = "Std.Sch";
                }
            }
        }

        /// <summary>
        /// Renames Schedule.D_Other and Schedule.thk_Other to Std.D_Other and Std.thk_Other for the
        /// orifice and flare valve variable lists, in step with their 8.1.0 parameter steps.
        /// </summary>
        public static void EvolveOrificeFlareValveSizeScheduleVariablesFrom81(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Orifice/FlareLib.Valve model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement var in varElements)
                {
                    string varName = (string)var.Element(ns + "Name");
                    if (varName.Equals("Schedule.D_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.D_Other");
                    }
                    else if (varName.Equals("Schedule.thk_Other", StringComparison.Ordinal))
                    {
                        var.SetElementValue(ns + "Name", "Std.thk_Other");
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the valve size step, for a parameter named Size. Size is renamed to
        /// Std.Size with any DN prefix stripped into Standard=DN, or Std.Size=1in is appended when
        /// Size is missing.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveCwLibOrificeSizeScheduleParametersFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Orifice model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Size"))
                {
                    var parameter = paramElements.First(x => x.Element(ns + "Name").Value == "Size");
                    var size = (string)parameter.Element(ns + "Value");
                    if (size.StartsWith("DN", StringComparison.Ordinal))
                    {
                        size = size.Substring(2);
                        XElement newParam = new XElement(ns + "Parameter",
                                new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                        paramElements.Insert(0, newParam);
                    }
                    parameter.Element(ns + "Name").Value = "Std.Size";
                    parameter.Element(ns + "Value").Value = size;
                }
                else
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std.Size"),
                        new XElement(ns + "Value", "1in"));
                    paramElements.Add(newParam);
                }

                if (paramNames.Contains("Schedule.Sch"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule.Sch").Element(ns + "Name").Value = "Std.Sch";
                }
            }
        }

        /// <summary>
        /// Same as the CW orifice step, except that a missing Size produces Std.Size=4in.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveProcessSteamOrificeSizeScheduleParametersFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Orifice model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Size"))
                {
                    var parameter = paramElements.First(x => x.Element(ns + "Name").Value == "Size");
                    var size = (string)parameter.Element(ns + "Value");
                    if (size.StartsWith("DN", StringComparison.Ordinal))
                    {
                        size = size.Substring(2);
                        XElement newParam = new XElement(ns + "Parameter",
                                new XElement(ns + "Name", "Standard"),
                                new XElement(ns + "Value", "DN"));
                        paramElements.Insert(0, newParam);
                    }
                    parameter.Element(ns + "Name").Value = "Std.Size";
                    parameter.Element(ns + "Value").Value = size;
                }
                else
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Std.Size"),
                        new XElement(ns + "Value", "4in"));
                    paramElements.Add(newParam);
                }

                if (paramNames.Contains("Schedule.Sch"))
                {
                    paramElements.First(x => x.Element(ns + "Name").Value == "Schedule.Sch").Element(ns + "Name").Value = "Std.Sch";
                }
            }
        }

        /// <summary>
        /// Applies the valve size rename to five column valve submodels, each identified by a name
        /// prefix. A submodel is handled only when its ValveSize.LineSizedCv parameter is present.
        /// Example: with RefluxValve.ValveSize.LineSizedCv present, RefluxValve.LineSize becomes
        /// RefluxValve.Std.Size with its value unchanged, or RefluxValve.Std.Size=1in is added. No
        /// DN stripping and no Standard parameter here.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveColValveSizeScheduleParametersFrom81(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";

            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Column submodel ColValve parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var ColValveSubModels = new[] { "RefluxValve", "RefluxValve2", "VoutValve", "DoutValve", "LoutValve" };
                foreach (string modelName in ColValveSubModels)
                {
                    // Rebuilt for each prefix. The prefixes differ, so one submodel's changes do
                    // not affect another's tests.
                    var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);

                    if (paramNames.Contains($"{modelName}.ValveSize.LineSizedCv"))
                    {
                        if (paramNames.Contains($"{modelName}.LineSize"))
                        {
                            paramElements.First(x => x.Element(ns + "Name").Value == $"{modelName}.LineSize").Element(ns + "Name").Value = $"{modelName}.Std.Size";
                        }
                        else
                        {
                            var newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", $"{modelName}.Std.Size"),
                            new XElement(ns + "Value", "1in"));
                            paramElements.Add(newParam);
                        }

                        if (paramNames.Contains($"{modelName}.Schedule.Sch"))
                        {
                            paramElements.First(x => x.Element(ns + "Name").Value == $"{modelName}.Schedule.Sch").Element(ns + "Name").Value = $"{modelName}.Std.Sch";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts FlowBasis=Mass at the head of the list when Operation is Source or Ramp and a
        /// variable named W exists. Any other Operation value, or no W variable, leaves the list as
        /// it is.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveRecycleFlowBasisFrom81(IEnumerable<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Recycle model FlowBasis parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Operation"))
                {
                    string paramValue = (string)paramElements.First(x => x.Element(ns + "Name").Value == "Operation").Element(ns + "Value");
                    if (paramValue.Equals("Source", StringComparison.Ordinal) || paramValue.Equals("Ramp", StringComparison.Ordinal))
                    {
                        // The variable list is only read here, so an IEnumerable is enough for
                        // varElements.
                        var varNames = varElements.Select(x => x.Element(ns + "Name").Value);
                        if (varNames.Contains("W"))
                        {
                            XElement newParam = new XElement(ns + "Parameter",
                                    new XElement(ns + "Name", "FlowBasis"),
                                    new XElement(ns + "Value", "Mass"));

                            paramElements.Insert(0, newParam);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends Size=Manual when a ValveSize.LineSizedCv parameter is present. No check is made
        /// for an existing Size.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveFlareValveSizeParametersFrom82(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Flare Valve parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("ValveSize.LineSizedCv"))
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Size"),
                        new XElement(ns + "Value", "Manual"));
                    paramElements.Add(newParam);
                }
            }
        }

        /// <summary>
        /// Renames the CapEx.Internals.FM variable to CapEx.Internals.FM_other when the
        /// CapEx.Internals.MOC parameter is Other; the variable keeps its value. Any other MOC
        /// value leaves the variable unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveColCapExMaterialCorrectionFactorFrom82(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Col CapEx Material parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("CapEx.Internals.MOC"))
                {
                    string paramValue = (string)paramElements.First(x => x.Element(ns + "Name").Value == "CapEx.Internals.MOC").Element(ns + "Value");
                    if (paramValue.Equals("Other", StringComparison.Ordinal))
                    {
                        var varNames = varElements.Select(x => x.Element(ns + "Name").Value);
                        if (varNames.Contains("CapEx.Internals.FM"))
                        {
                            XElement newVar = varElements.First(x => x.Element(ns + "Name").Value == "CapEx.Internals.FM");
                            newVar.Element(ns + "Name").Value = "CapEx.Internals.FM_other";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames Industry to StandardProperties and maps its value: Petro becomes Wet, and
        /// anything else becomes Ignore.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveSourceSinkIndustryParametersFrom82(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Source model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Industry"))
                {
                    var parameter = paramElements.First(x => x.Element(ns + "Name").Value == "Industry");
                    string paramValue = (string)parameter.Element(ns + "Value");
                    // The name changes before the value is decided. Both edits land on the same
                    // element, so its position is kept.
                    parameter.Element(ns + "Name").Value = "StandardProperties";
                    if (paramValue.Equals("Petro", StringComparison.Ordinal))
                    {
                        paramValue = "Wet";
                    }
                    else
                    {
                        paramValue = "Ignore";
                    }
                    parameter.Element(ns + "Value").Value = paramValue;
                }
            }
        }

        /// <summary>
        /// Same rename as the source step, but only Petro is mapped, to Wet. Other values are
        /// carried over as they were; for example Industry=Chem becomes StandardProperties=Chem.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Cyclomatic complexity is okay.")]
        public static void EvolveProcessStreamIndustryParametersFrom82(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "8.2.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Source model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("Industry"))
                {
                    var parameter = paramElements.First(x => x.Element(ns + "Name").Value == "Industry");
                    string paramValue = (string)parameter.Element(ns + "Value");
                    parameter.Element(ns + "Name").Value = "StandardProperties";
                    if (paramValue.Equals("Petro", StringComparison.Ordinal))
                    {
                        paramValue = "Wet";
                    }
                    parameter.Element(ns + "Value").Value = paramValue;
                }
            }
        }

        /// <summary>
        /// Appends OutletFluid=FlareGas. The extra null check makes the step also run for a model
        /// with no version, which IsEvolutionRequired alone would refuse because a null version
        /// parses as the single part 0.
        /// </summary>
        public static void EvolveFlareLibConverterOutputFluidFrom91(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "9.1.0";
            // With modelVersion null, the || short-circuits, so IsEvolutionRequired is not called
            // and no format error is logged.
            if (p.modelVersion == null || IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("FlareLib Converter model parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "OutletFluid"), new XElement(ns + "Value", "FlareGas"));
                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Appends Ports=Fixed under the same gate as the converter step, including models without
        /// a version.
        /// </summary>
        public static void EvolveControlsSelectPortsParameterFrom91(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "9.1.0";
            if (p.modelVersion == null || IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Controls Select Ports parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Ports"), new XElement(ns + "Value", "Fixed"));
                paramElements.Add(newParam);
            }
        }

        /// <summary>
        /// Swaps the hot and cold LMTD temperatures of an HXAC model and flips the sign of Duty and
        /// DT. Values are read into locals, with -1e35 marking absent ones, then swapped and
        /// written back through UpdateValuesInXml. That method renames a variable when only its
        /// partner had a value.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Expected to have many dependencies.")]
        public static void EvolveHXACSwapLMTDTemperaturesFrom91(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "9.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("HXAC model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                // -1e35 is the absent marker: a value read back that is greater than it counts as
                // present.
                var rmiss = -1.0e35;
                double originalThi = rmiss, originalThoHoldup = rmiss, originalTci = rmiss, originalTcoHoldup = rmiss, originalDuty = rmiss, originalDT = rmiss;

                ReadValuesFromXml(varElements, ns, rmiss, ref originalThi, ref originalThoHoldup, ref originalTci, ref originalTcoHoldup, ref originalDuty, ref originalDT);

                var swappedThi = originalTci;
                var swappedThoHoldup = originalTcoHoldup;
                var swappedTci = originalThi;
                var swappedTcoHoldup = originalThoHoldup;
                var swappedDuty = originalDuty;
                var swappedDT = originalDT;

                // Only a present value is negated, so an absent Duty stays at the marker and
                // UpdateValuesInXml leaves the Duty variable alone. Example: Duty 500 becomes
                // -500.
                if (originalDuty > rmiss)
                {
                    swappedDuty = -originalDuty;
                }
                if (originalDT > rmiss)
                {
                    swappedDT = -originalDT;
                }

                // Example: Thi=400 and Tci=300 are written back as LMTD.Thi=300 and LMTD.Tci=400,
                // and the holdup pair is swapped the same way.
                UpdateValuesInXml(varElements, ns, rmiss, swappedThi, swappedThoHoldup, swappedTci, swappedTcoHoldup, swappedDuty, swappedDT);
            }
        }
        
        /// <summary>
        /// Does the same temperature swap and DT sign flip as the HXAC step, but only for a model
        /// whose HotSide parameter is Tube. It leaves Duty alone by passing the absent marker in
        /// its place.
        /// </summary>
        public static void EvolveHXSwapLMTDTemperaturesForHotsideTubeFrom91(List<XElement> varElements, List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "9.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("HX model variables evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                foreach (XElement param in paramElements)
                {
                    if (((string)param.Element(ns + "Name")).Equals("HotSide", StringComparison.Ordinal))
                    {
                        if (((string)param.Element(ns + "Value")).Equals("Tube", StringComparison.Ordinal))
                        {
                            var rmiss = -1.0e35;
                            double originalThi = rmiss, originalThoHoldup = rmiss, originalTci = rmiss, originalTcoHoldup = rmiss, originalDuty = rmiss, originalDT = rmiss;

                            ReadValuesFromXml(varElements, ns, rmiss, 
                                ref originalThi, ref originalThoHoldup, ref originalTci, ref originalTcoHoldup, ref originalDuty, ref originalDT);

                            var swappedThi = originalTci;
                            var swappedThoHoldup = originalTcoHoldup;
                            var swappedTci = originalThi;
                            var swappedTcoHoldup = originalThoHoldup;
                            var swappedDT = originalDT;

                            if (originalDT > rmiss)
                            {
                                swappedDT = -originalDT;
                            }

                            // Passing rmiss as Duty makes UpdateValuesInXml skip the Duty
                            // variable.
                            UpdateValuesInXml(varElements, ns, rmiss,
                                swappedThi, swappedThoHoldup, swappedTci, swappedTcoHoldup, rmiss, swappedDT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds Reactions=Ignore when the list has no Reactions parameter, so an existing setting
        /// is kept.
        /// </summary>
        public static void EvolveRecycleReactionsParameterFrom91(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "9.1.0";
            if (IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Recycle model Reactions parameter evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (!paramNames.Contains("Reactions"))
                {
                    XElement newParam = new XElement(ns + "Parameter", new XElement(ns + "Name", "Reactions"),
                    new XElement(ns + "Value", "Ignore"));
                    paramElements.Add(newParam);
                }
            }
        }


        /// <summary>
        /// This is to read the LMTD temperatures and Duty from the input XML.
        /// For Hot side in Tube, we use this as well to fix the page Temperature order.
        /// We need to read them to see if they are not all missing, in which case, none massage is required to avoid an extra temperature page error.
        /// </summary>
        public static void ReadValuesFromXml(List<XElement> varElements, XNamespace ns, double Rmiss, ref double Thi, ref double ThoHoldup, ref double Tci,
            ref double TcoHoldup, ref double Duty, ref double DT)
        {
            // Each ref argument is written only when its variable appears; otherwise it keeps what
            // the caller set, which in this class is the absent marker. A value that fails to
            // parse also comes back as Rmiss through TryGetDouble. If a name occurs twice, the
            // later element's value is kept.
            foreach (XElement var in varElements)
            {
                string varName = (string)var.Element(ns + "Name");
                if (varName.Equals("LMTD.Thi", StringComparison.Ordinal))
                {
                    Thi = TryGetDouble(var, ns + "Value", Rmiss);
                }
                else if (varName.Equals("LMTD.ThoHoldup", StringComparison.Ordinal))
                {
                    ThoHoldup = TryGetDouble(var, ns + "Value", Rmiss);
                }
                else if (varName.Equals("LMTD.Tci", StringComparison.Ordinal))
                {
                    Tci = TryGetDouble(var, ns + "Value", Rmiss);
                }
                else if (varName.Equals("LMTD.TcoHoldup", StringComparison.Ordinal))
                {
                    TcoHoldup = TryGetDouble(var, ns + "Value", Rmiss);
                }
                else if (varName.Equals("Duty", StringComparison.Ordinal))
                {
                    Duty = TryGetDouble(var, ns + "Value", Rmiss);
                }
                else if (varName.Equals("DT", StringComparison.Ordinal))
                {
                    DT = TryGetDouble(var, ns + "Value", Rmiss);
                }
            }
        }

        /// <summary>
        /// This is to update the LMTD temperatures and Duty in the input XML.
        /// For Hot side in Tube, we use this as well to fix the page Temperature order.
        /// </summary>
        public static void UpdateValuesInXml(List<XElement> varElements, XNamespace ns, double Rmiss, double Thi, double ThoHoldup, double Tci,
            double TcoHoldup, double Duty, double DT)
        {
            // For each temperature variable, a present new value is written into it. If its own
            // new value is absent but its partner's is present, the variable is renamed to the
            // partner instead and keeps its old text. Example: a model holding only LMTD.Thi=350
            // gives new Thi absent and new Tci=350, so the element is renamed LMTD.Tci and still
            // reads 350.
            foreach (XElement var in varElements)
            {
                string varName = (string)var.Element(ns + "Name");
                if (varName.Equals("LMTD.Thi", StringComparison.Ordinal))
                {
                    if (Thi > Rmiss)
                    {
                        var.SetElementValue(ns + "Value", Thi);
                    }
                    else if (Tci > Rmiss)
                    {
                        // Renaming keeps the original text, which after the swap is exactly the
                        // partner's new value.
                        var.SetElementValue(ns + "Name", "LMTD.Tci");
                    }
                }
                else if (varName.Equals("LMTD.ThoHoldup", StringComparison.Ordinal))
                {
                    if (ThoHoldup > Rmiss)
                    {
                        var.SetElementValue(ns + "Value", ThoHoldup);
                    }
                    else if (TcoHoldup > Rmiss)
                    {
                        var.SetElementValue(ns + "Name", "LMTD.TcoHoldup");
                    }
                }
                else if (varName.Equals("LMTD.Tci", StringComparison.Ordinal))
                {
                    if (Tci > Rmiss)
                    {
                        var.SetElementValue(ns + "Value", Tci);
                    }
                    else if (Thi > Rmiss)
                    {
                        var.SetElementValue(ns + "Name", "LMTD.Thi");
                    }
                }
                else if (varName.Equals("LMTD.TcoHoldup", StringComparison.Ordinal))
                {
                    if (TcoHoldup > Rmiss)
                    {
                        var.SetElementValue(ns + "Value", TcoHoldup);
                    }
                    else if (ThoHoldup > Rmiss)
                    {
                        var.SetElementValue(ns + "Name", "LMTD.ThoHoldup");
                    }
                }
                else if (varName.Equals("Duty", StringComparison.Ordinal))
                {
                    // Duty and DT have no partner, so an absent value leaves them untouched.
                    if (Duty > Rmiss)
                    {
                        var.SetElementValue(ns + "Value", Duty);
                    }
                }
                else if (varName.Equals("DT", StringComparison.Ordinal))
                {
                    if (DT > Rmiss)
                    {
                        var.SetElementValue(ns + "Value", DT);
                    }
                }
            }
        }

        /// <summary>
        /// NumberStyles.Float accepts a sign, a decimal point and an exponent, so 1.5e3 parses.
        /// Thousands separators are not allowed, so 1,500 gives the default.
        /// </summary>
        private static double TryGetDouble(XElement element, XName name, double defaultValue)
        {
            var localElement = element.Element(name);
            double result;
            // A missing Value element or unparsable text gives the sentinel, not an exception.
            // Parsing uses the invariant culture.
            if (localElement == null || !double.TryParse(localElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Replaces a TubeSideModel or ShellSideModel value of Ratebased with Heat
        /// Transfer.RigHXSideRB. Like the other 9.1.0 steps with the null check, it treats a model
        /// without a version as needing the change.
        /// </summary>
        public static void EvolveHXCellTubeSideModelShellSideModelFrom91(List<XElement> paramElements, EvolveArgs p)
        {
            var evolutionCutOff = "9.1.0";
            if (p.modelVersion == null || IsEvolutionRequired(p, evolutionCutOff))
            {
                LogUtilities.LogInfo("Heat Transfer HXCell TubeSideModels and ShellSideModels parameters evolved from {0} to {1}", p.modelVersion, p.libraryVersion);

                var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                var paramNames = paramElements.Select(x => x.Element(ns + "Name").Value);
                if (paramNames.Contains("TubeSideModel"))
                {
                    var TubeParam = paramElements.First(x => x.Element(ns + "Name").Value == "TubeSideModel");
                    // Equals without a comparison type is ordinal and case-sensitive, so RateBased
                    // is left alone.
                    if (((string)TubeParam.Element(ns + "Value")).Equals("Ratebased"))
                    {
                        TubeParam.Element(ns + "Value").Value = "Heat Transfer.RigHXSideRB";
                    }
                }
                if (paramNames.Contains("ShellSideModel"))
                {
                    var ShellParam = paramElements.First(x => x.Element(ns + "Name").Value == "ShellSideModel");
                    if (((string)ShellParam.Element(ns + "Value")).Equals("Ratebased"))
                    {
                        ShellParam.Element(ns + "Value").Value = "Heat Transfer.RigHXSideRB";
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the model's version is at or below the cut-off and the library's
        /// version is above it. Each string is split on dots and each part parsed as an integer; an
        /// unparsable part counts as 0, and a null string as 0. Example: model 4.2.1 folds to 421,
        /// library 5.0.0 to 500 and cut-off 4.3.0 to 430. Since 421 ≤ 430 and 500 &gt; 430, the
        /// result is true; model 4.3.1 gives false.
        /// </summary>
        public static bool IsEvolutionRequired(EvolveArgs p, string versionCutOff)
        {
            int[] modelVersion = Array.ConvertAll((p.modelVersion?? "0").Split('.'), s => Int32.TryParse(s, out int n) ? n : 0);
            int[] libVersion = Array.ConvertAll((p.libraryVersion?? "0").Split('.'), s => Int32.TryParse(s, out int n) ? n : 0);
            int[] cutOff = Array.ConvertAll((versionCutOff?? "0").Split('.'), s => Int32.TryParse(s, out int n) ? n : 0);

            // All three strings must split into exactly three parts, or the step is skipped with
            // false. A null model version becomes 0, a single part, and lands here.
            if (!(new int[] { modelVersion.Length, libVersion.Length, cutOff.Length }).All(x => x == 3))
            {
                string message = "Simx upgrade expects libx version string to be of the form n.n.n for old version '{0}' and new version '{1}'"
                                .FormatWith(p.modelVersion, p.libraryVersion);
                // The load context's EvolutionLogs set keeps each message once. The error is
                // logged only when the set exists and lacks the message; with no context, nothing
                // is logged or recorded.
                ISet<string> logs = p.simLoadContext?.EvolutionLogs;
                if (logs != null && !logs.Contains(message))
                {
                    LogUtilities.LogError("{0}", message);
                }
                logs?.Add(message);
                return false;
            }
            else
            {
                int modVer = 0, libVer = 0, cutOffVer = 0;

                // Folds the three parts into one integer in base 10, major first. Example: 8.1.0
                // becomes 810.
                for (int i = 0; i < cutOff.Length; i++)
                {
                    modVer = (modVer * 10) + modelVersion[i];
                    libVer = (libVer * 10) + libVersion[i];
                    cutOffVer = (cutOffVer * 10) + cutOff[i];
                }

                // Equality with the cut-off still counts as old, so a model saved at exactly 4.1.0
                // is evolved by a 4.1.0 step.
                return ((modVer <= cutOffVer) && (libVer > cutOffVer));
            }
        }

        /// <summary>
        /// Names scaled by 1e-3 in EvolveRenewablesUOMFrom70. The default string comparer matches
        /// them case-sensitively.
        /// </summary>
        private static HashSet<string> UpdatedVariables = new HashSet<string>()
        {
            "P", "Power", "Ps", "Prat", "V", "Vin", "In.V", "Pin.V", "Vout", "Out.V", "Vcell", "Vexp", "Vnom", "Vfull", 
            "Vbank", "Vrev","Vocv", "Vact", "Vohm", "Vtn", "Vex", "Vmis", "s", "E0", "DV", "H", "R", "Rcell", "Rohmex", "Rmem", "Load_rat"
        };
        /// <summary>
        /// Names scaled by 1e-3 in EvolveRenewablesBatteryUOMFrom70: the same names as
        /// UpdatedVariables plus A.
        /// </summary>
        private static HashSet<string> BatteryVariables = new HashSet<string>()
        {
            "P", "Power", "Ps", "Prat", "V", "Vin", "In.V", "Pin.V", "Vout", "Out.V", "Vcell", "Vexp", "Vnom", "Vfull",
            "Vbank", "Vrev","Vocv", "Vact", "Vohm", "Vtn", "Vex", "Vmis", "s", "E0", "A", "DV", "H", "R", "Rcell", "Rohmex", "Rmem", "Load_rat"
        };
    }
}
