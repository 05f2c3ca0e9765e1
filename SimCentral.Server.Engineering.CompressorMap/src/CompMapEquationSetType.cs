using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using SimSci.SimCentral.Interfaces;

using Ixvoto.Math.Interpolation;
using SimCentral.Server.Engineering.Curves.Rev1;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using SimCentral.Server.Engineering.CompressorMap.Properties;
using SimCentral.Server.LibraryManagement.Interfaces;

using Utilities = Ixvoto.Utilities.Utilities;
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.Engineering.CompressorMap
{
    /// <summary>
    /// Performance curve equation set for SimCentral.
    /// </summary>
    public class CompMapEquationSetType : IExternalEquationSetType,
                                          IDisposable
    {
        readonly List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolators;
        readonly List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>> rays;
        readonly bool hasLoadProblem;
        readonly string loadProblemMessage;
        PooledStringBuilder psb;
        readonly double speedRef;
        readonly ICurveTypeFactory curveTypeFactory;

        string errorMsg;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompMapEquationSetType" /> class.
        /// </summary>
        /// <param name="parameters">The equation parameters.</param>
        public CompMapEquationSetType(string[] parameters)
        {
            this.curveTypeFactory = DependencyContainer.ServiceProvider.GetService<ICurveTypeFactory>(DependencyContainer.ServiceProvider.Instance);

            ICurveType curveTypesrc = null;
            const string keyWord = @"Config=";
            string curveTypeString = parameters.FirstOrDefault(s => s.StartsWith(keyWord, StringComparison.InvariantCulture));
            this.speedRef = GetSpeedRef(parameters);
            if (curveTypeString != null)
            {
                // Strips the 7-character "Config=" prefix, so "Config=<x/>" yields "<x/>".
                string curveTypeXml = curveTypeString.Substring(keyWord.Length, curveTypeString.Length - keyWord.Length);
                curveTypesrc = this.GetCurveTypeFromXmlString(curveTypeXml);
            }

            // This is null when no "Config=" parameter exists or the XML could not be parsed. The
            // early return leaves the interpolator and ray lists unset, and GetErrorInformation
            // then reports loadProblemMessage as an error.
            if (curveTypesrc == null)
            {
                this.hasLoadProblem = true;
                this.loadProblemMessage = "Error trying to read curve data from parameter";
                return;
            }
            else
            {
                this.interpolators = new List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>>();
                this.rays = new List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>>();
                this.LoadFromCurveTypeTwoParameters(curveTypesrc);
            }

            // create the rays only if no errors were found
            if (this.psb.Builder.Length == 0)
            {
                this.CreateRays(this.interpolators);
            }
        }

        ICurveType GetCurveTypeFromXmlString(string curveTypeXml)
        {
            try
            {
                XDocument xDoc = XDocument.Parse(curveTypeXml);
                XNamespace ns2 = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                // Only the first Curve element in this namespace is used. If there is none,
                // FirstOrDefault returns null, which the constructor reports as a load problem.
                ICurveType curveTypeSrc = (from lib in xDoc.Descendants(ns2 + "Curve")
                                           select this.curveTypeFactory.CreateFromXml(null, lib)).FirstOrDefault();
                return curveTypeSrc;
            }
            catch (XmlException ex)
            {
                this.errorMsg = Resources.XmlParserException;
                LogUtilities.LogError(ex, this.errorMsg);
            }

            return null;
        }

        void LoadFromCurveTypeTwoParameters(ICurveType curveType)
        {
            var independentVariables = new List<string>();

            // going through each of tables
            foreach (ICurveTypeTable curveTable in curveType.CurveTables)
            {
                // getting the dependant variable name.
                string dependentVariableName = curveTable.DependentVariableName;

                // check to see if this is a new dependent variable
                if (!independentVariables.Contains(dependentVariableName, StringComparer.Ordinal))
                {
                    // adding a dictionary for the dependent variable
                    independentVariables.Add(dependentVariableName);

                    // adding a list of interpolators
                    this.interpolators.Add(new SortedDictionary<double, SortedDictionary<double, IInterpolator>>());
                }

                // check for at least two points to perform interpolation
                if (curveTable.CurveTableItems.Count >= 2)
                {
                    // The interpolators list is indexed in the order that dependent variable names
                    // first appear, so this index selects that variable's dictionary.
                    int index = independentVariables.IndexOf(dependentVariableName);

                    // getting speed if there is only one parameter, default is 3600 but that can be configured
                    double speed = this.speedRef;
                    // The first curve-set parameter is speed and the second is suction pressure.
                    // With one parametric variable, every curve is stored under suction pressure
                    // 1. With none, every curve is also stored under speed speedRef.
                    if (curveType.ParametricVariableDictionary.Count > 0)
                    {
                        speed = curveTable.CurveSet.Parameters.ElementAt(0).Value;
                    }

                    // getting suction pressure for two parameter interpolation
                    double suctionPressure = 1d;
                    if (curveType.ParametricVariableDictionary.Count > 1)
                    {
                        suctionPressure = curveTable.CurveSet.Parameters.ElementAt(1).Value;
                    }

                    // check to see if suction pressure dictionary has already been created
                    if (!this.interpolators[index].ContainsKey(suctionPressure))
                    {
                        // creating dictionary for suction pressure and speed
                        this.interpolators[independentVariables.IndexOf(dependentVariableName)].Add(suctionPressure, new SortedDictionary<double, IInterpolator>());
                    }

                    // check to see if speed dictionary has already been created
                    if (!this.interpolators[index][suctionPressure].ContainsKey(speed))
                    {
                        // making interpolation
                        IInterpolator interpolator = MakeInterpolator(curveTable, curveType);

                        // check for interpolation errors
                        this.CheckInterpolatorErrors(interpolator);

                        // adding interpolator to the speed/suction pressure dictionary.
                        this.interpolators[index][suctionPressure].Add(speed, interpolator);
                    }
                }
            }

            // check the structure for zero suction pressure
            this.CheckInterpolatorParameters(this.interpolators);
        }

        void CheckInterpolatorParameters(List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolatorsTwoParameters)
        {
            // going through each of tables
            for (int i = 0; i < this.interpolators.Count; i++)
            {
                // check if the dictionary is not null or empty
                if (!this.interpolators[i].IsNullOrEmpty())
                {
                    // the flag is true if the smallest or largest suction pressure is 0
                    bool zeroFlag = this.interpolators[i].First().Key == 0 || this.interpolators[i].Last().Key == 0;

                    // go through every suction pressure as the first key of the dictionary
                    foreach (double suctionPressure in interpolatorsTwoParameters[i].Keys)
                    {
                        // check if entire curve is not 0
                        if (zeroFlag || this.interpolators[i][suctionPressure].First().Key == 0 || this.interpolators[i][suctionPressure].Last().Key == 0)
                        {
                            // variable is made true if none of the suction pressures are valid
                            zeroFlag = true;
                        }
                        else
                        {
                            // make the flag false as this key is not 0
                            zeroFlag = false;
                        }
                    }

                    if (zeroFlag)
                    {
                        // appending error information if the zeroFlag is true.
                        StringBuilder psb2 = this.psb.Builder;
                        psb2.AppendLine("Maximum or minimum value of parametric variable cannot be zero");
                    }
                }
            }
        }

        void CreateRays(List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolatorsTwoParameters)
        {
            // going through each table of the dictionary
            for (int i = 0; i < this.interpolators.Count; i++)
            {
                // making rays for interpolation point. Key: Suction Pressure, Value: dictionary with key: speed, value: list of rays
                this.rays.Add(new SortedDictionary<double, SortedDictionary<double, List<Ray>>>());

                // going through all points in the curve set
                foreach (KeyValuePair<double, SortedDictionary<double, IInterpolator>> kvp in interpolatorsTwoParameters[i])
                {
                    double key = kvp.Key;
                    SortedDictionary<double, IInterpolator> value = kvp.Value;

                    // create the ray dictionary for the suction pressure
                    this.rays[i].Add(key, new SortedDictionary<double, List<Ray>>());
                    List<double> keys = value.Keys.ToList();

                    for (int j = 1; j < keys.Count; j++)
                    {
                        // Each ray list is keyed by the higher speed of an adjacent pair and built
                        // from that curve and the next lower one. For speeds 3000, 3600 and 4000,
                        // the entries are at 3600 and 4000, and none is at 3000.
                        this.rays[i][key].Add(keys[j], CurveHelpers.GetRays(value[keys[j]], value[keys[j - 1]]));
                    }

                    // A suction pressure with a single speed curve gets rays from that curve
                    // alone. Every pressure entry holds at least one speed, because a pressure is
                    // only added together with its first interpolator.
                    if (keys.Count == 1)
                    {
                        this.rays[i][key].Add(keys[0], CurveHelpers.GetRays(value[keys[0]]));
                    }
                }
            }
        }

        void CheckInterpolatorErrors(IInterpolator interpolator)
        {
            StructuralErrorCodes structuralErrorCodes;

            if (interpolator == null)
            {
                this.psb.Builder.AppendLine("Interpolation type is not supported; only spline and table are supported");
                return;
            }

            // checking for structural error
            structuralErrorCodes = interpolator.GetStructuralError(out int errorPoint);
            // Any nonzero code marks bad input data. errorPoint identifies the offending point in
            // the message.
            if (structuralErrorCodes != 0)
            {
                // append the error condition if there is one.
                string[] parameterVariableNames = interpolator.GetVariableNames();
                string result = StringUtilities.FormatWith("Error in {0} vs {1} curve ({2}). " +
                    "Input data has a problem at point {3}", parameterVariableNames[0], parameterVariableNames[1], structuralErrorCodes, errorPoint);
                StringBuilder psb2 = this.psb.Builder;
                Utilities.Extensions.AppendLineIfNotNullOrEmpty(psb2, result);
            }
        }

        /// <summary>
        /// Creates an interpolator object.
        /// </summary>
        /// <param name="curveTable">The curve table.</param>
        /// <param name="curveType">The curve type.</param>
        /// <returns>The interpolator or null if the interpolation type is not known.</returns>
        static IInterpolator MakeInterpolator(ICurveTypeTable curveTable, ICurveType curveType)
        {
            // getting the independent variable
            string independentVariableName = curveType.IndependentVariable.Name;

            // creating the interpolator based on the dependent variable name
            string dependentVariableName = curveTable.DependentVariableName;
            IInterpolator result = null;
            // Throws KeyNotFoundException if the table's dependent variable is not in the curve
            // type's dictionary.
            InterpolationType interpolationType = curveType.DependentVariablesDictionary[dependentVariableName].InterpolationType;

            // only supporting spline and table interpolation
            if (interpolationType == InterpolationType.UnivariateSpline)
            {
                result = new SimSciSpline(curveTable.CurveTableItemsSorted, independentVariableName, dependentVariableName);
            }
            else if (interpolationType == InterpolationType.Table)
            {
                result = new SimSciSpline(curveTable.CurveTableItemsSorted, independentVariableName, dependentVariableName);
            }

            // This stays null for interpolation types other than spline and table.
            return result;
        }

        /// <summary>
        /// Disposes the compiled performance curve.
        /// <para>Consult Microsoft Developer documentation.</para>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // No finalizer work is needed once Dispose has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this object.
        /// </summary>
        /// <param name="disposing">Set to true if we are diposing.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #region IExternalEquationSetType implementation

        /// <summary>
        /// Create an instance of an equation.
        /// </summary>
        /// <param name="externalName">External name for the object.</param>
        /// <param name="equationSet">The equation set that was created.</param>
        /// <returns>Severity of the error.</returns>
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            // create a new instance of an equation
            equationSet = new CompMapExternalEquationSet(this.interpolators, this.rays, externalName);

            // Load and data errors are not reported here. Callers get them from
            // GetErrorInformation.
            return Severity.None;
        }

        /// <summary>
        /// Gets the error string and returns the severity of any errors.
        /// </summary>
        /// <param name="errorDescription">Description of the errors.</param>
        /// <returns>The severity of the error (Severity.Error is most severe, this is fatal).</returns>
        public Severity GetErrorInformation(out string errorDescription)
        {
            // A load problem takes precedence over any curve errors that were collected.
            if (this.hasLoadProblem)
            {
                errorDescription = this.loadProblemMessage;
                return Severity.Error;
            }

            Severity result = Severity.None;
            // Collected curve error messages become the description. Any non-empty text makes the
            // result an error.
            errorDescription = this.psb.ToStringAndFree();
            if (!errorDescription.IsNullOrEmpty())
            {
                result = Severity.Error;
            }

            return result;
        }

        /// <summary>
        /// Gets the property values of the external data. Not supported.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <param name="values">Values of the external data.</param>
        /// <returns>Severity of the errors.</returns>
        public Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotSupportedException();
        }

        #endregion

        private static double GetSpeedRef(string[] parameters)
        {
            // This is a case-sensitive prefix match, and only the first matching parameter is
            // used. A name such as "SpeedRefX=..." also matches.
            string speedRef = parameters.FirstOrDefault(s => s.StartsWith("SpeedRef", StringComparison.InvariantCulture));

            // defaults to 3600 if there's no parameter passed in
            double parameter = 3600d;
            if (!speedRef.IsNullOrEmpty())
            {
                // For "SpeedRef=1800", targetIndex is 9 and the length is 4, which yields "1800".
                int targetIndex = speedRef.IndexOf('=') + 1;
                int speedRefLength = speedRef.Length - targetIndex;
                string speedRefString = speedRef.Substring(targetIndex, speedRefLength);
                // A value that does not parse keeps the 3600 default. For example, "SpeedRef" with
                // no '=' makes IndexOf return -1, the whole string "SpeedRef" is parsed, and the
                // default is used.
                if (double.TryParse(speedRefString, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed))
                {
                    parameter = parsed;
                }
            }

            return parameter;
        }
    }
}
