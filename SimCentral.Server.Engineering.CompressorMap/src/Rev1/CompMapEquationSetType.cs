/*
 * Builds a cache of interpolators from a curve definition that arrives as an XML string among the
 * constructor parameters, and shares that cache with compressor-map equation sets. The constructor
 * reads the reference values and the XML. It groups each curve table by dependent variable, then
 * by geometry value, then by speed value, and turns each table with at least two points into an
 * interpolator. Validation messages collect in a shared string builder, and rays between
 * neighbouring speed curves are built only when no message was recorded. CreateEquationSet gives
 * each new equation set the same interpolator and ray collections, while GetErrorInformation
 * reports the load or validation outcome.
 */
using Ixvoto.Math;
using Ixvoto.Math.Interpolation;
using SimCentral.Server.Engineering.Curves.Rev1;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Engineering.CompressorMap.Properties;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SimCentral.Server.Engineering.CompressorMap.Rev1
{
    /// <summary>
    /// Defines an External Equation Set Type that provides the capabilities to create instances of the External Equation Set that interpolate values from a compressor characteristic curve
    /// </summary>
    public class CompMapEquationSetType : SimSci.SimCentral.Interfaces.IExternalEquationSetType, IDisposable
    {
        // List of 2 Parameter Lookup tables. The list contains an entry for each Dependent Variable defined in the Curve Type.
        // The Inner dictionary contains entries for each unique value of Speed/Speed Ref (ie 1.0), outer (nested) dictionary is based on unique values of Rotor Diameter
        // The inner most dictionary is a lookup of Flow (based on the nornalized flow rate value) to the interpolator
        private readonly List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolators;
        /// <summary>
        /// Parallel to interpolators: the same list index is the same dependent variable and the
        /// outer key is the same geometry value. Each inner key is a speed value whose rays come
        /// from that speed curve and the next lower one (see CreateRays).
        /// </summary>
        private readonly List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>> rays;
        /// <summary>
        /// True when the curve type has exactly six parametric variables; every table is then
        /// rescaled by GetScaleForNonDimensional, which reads curve-set parameters 2 to 5.
        /// </summary>
        private readonly bool useNonDimensionalScaling;
        // This is for the codes which came across deserializing the curve type xml string.
        private readonly bool hasLoadProblem;
        private readonly string loadProblemMessage;
        /// <summary>
        /// Collects messages from CheckInterpolatorErrors and CheckInterpolatorParameters; any text
        /// here stops CreateRays from running and is returned by GetErrorInformation.
        /// </summary>
        private PooledStringBuilder psb;
        /// <summary>
        /// Fallback speed and geometry keys, used when the curve type defines fewer than one or two
        /// parametric variables.
        /// </summary>
        private readonly double speedRef;
        private readonly double geomRef;

        private readonly ICurveTypeFactory curveTypeFactory;
        /// <summary>
        /// Holds the XML parse message for logging; GetErrorInformation reports loadProblemMessage
        /// instead.
        /// </summary>
        private string errorMsg;

        /// <summary>
        /// Initializes a new instance of the CompMapEquationSetType class.
        /// </summary>
        /// <param name="parameters">Curve reference Name </param>
        public CompMapEquationSetType(string[] parameters)
        {
            // 1. Get the proper curve factory LibraryManagement.TurboCurveTypeFactory (IoC container)
            curveTypeFactory = DependencyContainer.ServiceProvider.GetService<ICurveTypeFactory>(DependencyContainer.ServiceProvider.Instance);
            // 2. Create the CurveType instance from CompressorCharacteristic Parameter (ICurveType compressorCharacteristic = curveTypeFactory.CreateFromXml(null, xCompressorCharacteristic);
            ICurveType curveType = null;
            string keyWord = "Config=";
            // Only the first parameter starting with Config= is used, and everything after that
            // prefix is taken as the curve XML, so an '=' inside the XML is kept.
            var compressorCharacteristic = parameters.FirstOrDefault(s => s.StartsWith(keyWord, StringComparison.InvariantCulture));
            // Parsed before the XML so that the fallback keys are set when
            // LoadFromCurveTypeTwoParameters reads them.
            this.speedRef = GetSpeedRef(parameters);
            this.geomRef = GetGeomRef(parameters);

            if (compressorCharacteristic != null)
            {
                var config = compressorCharacteristic.Substring(keyWord.Length, compressorCharacteristic.Length - keyWord.Length);
                curveType = GetCurveTypeFromXmlString(config);
            }

            // A missing Config entry, XML that fails to parse and XML without a Curve element all
            // end here; the collections stay null and GetErrorInformation returns the fixed
            // message below.
            if (curveType == null)
            {
                this.hasLoadProblem = true;
                this.loadProblemMessage = "Error trying to read curve data from parameter";
                return;
            }
            else
            {
                this.useNonDimensionalScaling = curveType.ParametricVariableDictionary.Count == 6;
                this.interpolators = new List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>>();
                this.rays = new List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>>();
                // 3. Create the instance of Interpolator and cache for future use
                LoadFromCurveTypeTwoParameters(curveType);
            }

            // Rays are built only from a set of interpolators with no recorded message; otherwise
            // the rays list stays empty and the messages are reported instead.
            if (this.psb.Builder.Length == 0)
            {
                this.CreateRays(this.interpolators);
            }
        }

        /// <summary>
        /// Returns the curve built from the first Curve element in the schema namespace, or null
        /// when there is none; only XmlException is handled, and it is logged and also gives null.
        /// </summary>
        private ICurveType GetCurveTypeFromXmlString(string curveTypeXml)
        {
            try
            {
                XDocument doc = XDocument.Parse(curveTypeXml);
                XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

                ICurveType curveType = doc.Descendants(ns + "Curve").Select(lib => this.curveTypeFactory.CreateFromXml(null, lib)).FirstOrDefault();
                return curveType;
            }
            catch (XmlException ex)
            {
                this.errorMsg = Resources.XmlParserException;
                LogUtilities.LogError(ex, this.errorMsg);
            }

            return null;
        }

        /// <summary>
        /// Each distinct dependent variable, in order of first appearance, gets one list slot, and
        /// that slot index is what MakeInterpolator receives as index. Tables are keyed by
        /// geometry, then by speed; when two tables for one variable share both keys, the first one
        /// read wins and the later ones are ignored. The zero-key check runs once, after all tables
        /// are read.
        /// </summary>
        private void LoadFromCurveTypeTwoParameters(ICurveType curveType)
        {

            List<string> dependentVariables = new List<string>(curveType.CurveTables.Count);

            foreach (ICurveTypeTable curveTable in curveType.CurveTables)
            {
                string dependentVariable = curveTable.DependentVariableName;
                if (!dependentVariables.Contains(dependentVariable, StringComparer.Ordinal))
                {
                    dependentVariables.Add(dependentVariable);
                    this.interpolators.Add(new SortedDictionary<double, SortedDictionary<double, IInterpolator>>());
                }

                // A table with fewer than two points gets no interpolator, but its dependent
                // variable still keeps its slot.
                if (curveTable.CurveTableItems.Count >= 2)
                {
                    int index = dependentVariables.IndexOf(dependentVariable);
                    double scale = this.useNonDimensionalScaling ? GetScaleForNonDimensional(curveTable) : 1.0;

                    double speedRef = this.speedRef;
                    if (curveType.ParametricVariableDictionary.Count > 0)
                    {
                        // The speed key is the first curve-set parameter times the scale, so with
                        // scale 0.5 a parameter of 2.0 is stored under 1.0; the geometry key below
                        // is not scaled.
                        double par1 = curveTable.CurveSet.Parameters.ElementAt(0).Value * scale;
                        speedRef = par1;
                    }

                    double geomRef = this.geomRef;
                    if (curveType.ParametricVariableDictionary.Count > 1)
                    {
                        double par2 = curveTable.CurveSet.Parameters.ElementAt(1).Value;
                        geomRef = par2;
                    }

                    // Create/get dictionary for outer Param lookup 
                    if (!this.interpolators[index].ContainsKey(geomRef))
                    {
                        this.interpolators[dependentVariables.IndexOf(dependentVariable)].Add(geomRef, new SortedDictionary<double, IInterpolator>());
                    }

                    if (!this.interpolators[index][geomRef].ContainsKey(speedRef))
                    {
                        IInterpolator interpolator = MakeInterpolator(curveTable, curveType, scale, index);
                        CheckInterpolatorErrors(interpolator);
                        this.interpolators[index][geomRef].Add(speedRef, interpolator);
                    }
                }
            }
            CheckInterpolatorParameters();
        }

        /// <summary>
        /// Because the dictionaries are sorted, First and Last are the smallest and largest keys.
        /// Geometry keys are checked once and speed keys once per geometry, and any zero among them
        /// adds one message per dependent variable.
        /// </summary>
        private void CheckInterpolatorParameters()
        {
            for (int i = 0; i < this.interpolators.Count; i++)
            {
                if (!this.interpolators[i].IsNullOrEmpty())
                {
                    bool zeroValue = this.interpolators[i].First().Key == 0 || this.interpolators[i].Last().Key == 0;
                    foreach (var geomRef in this.interpolators[i].Keys)
                    {
                        zeroValue = zeroValue || this.interpolators[i][geomRef].First().Key == 0 || this.interpolators[i][geomRef].Last().Key == 0;
                    }
                    if (zeroValue)
                    {
                        StringBuilder sb = this.psb.Builder;
                        sb.AppendLine("Maximum or minimum value of parametric variable cannot be zero");
                    }
                }
            }
        }

        /// <summary>
        /// For each geometry, speeds are walked in ascending order and each entry is keyed by the
        /// higher of two neighbouring speeds. Keys 0.8, 1.0 and 1.2 give entries at 1.0 (built from
        /// 1.0 and 0.8) and at 1.2 (built from 1.2 and 1.0), with none at the lowest speed. A
        /// geometry with a single speed curve instead gets rays from that curve alone, under its
        /// own key.
        /// </summary>
        private void CreateRays(List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolatorsTwoParameters)
        {
            for (int i = 0; i < this.interpolators.Count; i++)
            {
                this.rays.Add(new SortedDictionary<double, SortedDictionary<double, List<Ray>>>());
                foreach (KeyValuePair<double, SortedDictionary<double, IInterpolator>> parameters in interpolatorsTwoParameters[i])
                {
                    var geomRef = parameters.Key;
                    var interpolators = parameters.Value;

                    this.rays[i].Add(geomRef, new SortedDictionary<double, List<Ray>>());

                    var speedRefList = interpolators.Keys.ToList();

                    for (int j = 1; j < speedRefList.Count; j++)
                    {
                        this.rays[i][geomRef].Add(speedRefList[j], CurveHelpers.GetRays(interpolators[speedRefList[j]], interpolators[speedRefList[j - 1]]));
                    }

                    if (speedRefList.Count == 1)
                    {
                        this.rays[i][geomRef].Add(speedRefList[0], CurveHelpers.GetRays(interpolators[speedRefList[0]]));
                    }
                }
            }
        }

        private void CheckInterpolatorErrors(IInterpolator interpolator)
        {
            // A null interpolator means MakeInterpolator met an interpolation type other than
            // LinearCorelated or Spline.
            if (interpolator == null)
            {
                this.psb.Builder.AppendLine("Curve table has an unsupported interpolation type");
                return;
            }
            int index;
            // GetStructuralError gives a code and the index of the point where the input data
            // fails; the message names the two variables, the code and that index.
            StructuralErrorCodes code = interpolator.GetStructuralError(out index);
            if (code != StructuralErrorCodes.NoError)
            {
                var varNames = interpolator.GetVariableNames();
                string errorMsg = StringUtilities.FormatWith("Error in {0} vs {1} curve ({2}). Input data has a problem at point {3}", varNames[0], varNames[1], code, index);
                StringBuilder sb = this.psb.Builder;
                sb.AppendLineIfNotNullOrEmpty(errorMsg);
            }
        }

        /// <summary>
        /// Each point becomes x times scale and y times scale squared, except in dependent-variable
        /// slot 1, whose y values stay as they are. With scale 0.5, point (10, 8) becomes (5, 2) in
        /// other slots and (5, 8) in slot 1. LinearCorelated and Spline both produce a
        /// SimSciSpline; any other type returns null.
        /// </summary>
        private static IInterpolator MakeInterpolator(ICurveTypeTable curveTable, ICurveType curveType, double scale, int index)
        {
            string independentVariable = curveType.IndependentVariable.Name;
            string dependentVariable = curveTable.DependentVariableName;

            InterpolationType interpolationTypeType = curveType.DependentVariablesDictionary[dependentVariable].InterpolationType;

            IInterpolator interpolator = null;
            double xFactor = scale;
            double yFactor = index != 1 ? Math.Pow(scale, 2) : 1;
            var tupleSequence = curveTable.CurveTableItemsSorted.Select(item => new Tuple<double, double>(item.Item1 * xFactor, item.Item2 * yFactor));
            if (interpolationTypeType == InterpolationType.LinearCorelated)
            {
                interpolator = new SimSciSpline(tupleSequence, independentVariable, dependentVariable);
            }
            else if (interpolationTypeType == InterpolationType.Spline)
            {
                interpolator = new SimSciSpline(tupleSequence, independentVariable, dependentVariable);
            }
            return interpolator;
        }

        #region Implement IDisposable
        /// <summary>
        /// Dispose's the unmanaged resources
        /// </summary>
        public void Dispose()
        {
            // No resources are held, so the virtual overload is empty; suppressing finalization
            // follows the standard dispose pattern.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources held by this instance
        /// </summary>
        /// <param name="disposing">True if called explicitly by a client</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion Implement IDisposable
        #region Implement IRtoEquationSetType
        /// <summary>
        /// Creates and completes instantiation of an External Equation Set
        /// </summary>
        /// <param name="externalName">Optional external reference</param>
        /// <param name="equationSet">Completed EQSet</param>
        /// <returns>Severity of the method call</returns>
        public SimSci.SimCentral.Interfaces.Severity CreateEquationSet(string externalName, out SimSci.SimCentral.Interfaces.IExternalEquationSet equationSet)
        {
            // The equation set is built from this instance's interpolators and rays. The call
            // returns None whatever the load or validation state, so only GetErrorInformation
            // reports those errors.
            equationSet = new CompMapExternalEquationSet(this.interpolators, this.rays, externalName);
            return SimSci.SimCentral.Interfaces.Severity.None;
        }

        /// <summary>
        /// Gets a description of the most recent error
        /// </summary>
        /// <param name="errorDescription">Error Description</param>
        /// <returns>Severity of the method call</returns>
        public SimSci.SimCentral.Interfaces.Severity GetErrorInformation(out string errorDescription)
        {
            // A load problem takes precedence. Otherwise the collected validation text is
            // returned, with Error when it is non-empty and None when it is empty.
            if (this.hasLoadProblem)
            {
                errorDescription = this.loadProblemMessage;
                return SimSci.SimCentral.Interfaces.Severity.Error;
            }
            SimSci.SimCentral.Interfaces.Severity severity = SimSci.SimCentral.Interfaces.Severity.None;
            errorDescription = this.psb.ToStringAndFree();

            if (!errorDescription.IsNullOrEmpty())
            {
                severity = SimSci.SimCentral.Interfaces.Severity.Error;
            }

            return severity;
        }

        /// <summary>
        /// For future use. Gets property value using the parameter value
        /// </summary>
        /// <param name="name">Property Name</param>
        /// <param name="values">Values for the property</param>
        /// <returns>Severity of the method call</returns>
        public SimSci.SimCentral.Interfaces.Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotImplementedException();
        }
        #endregion
        #region Private

        private static double GetSpeedRef(string[] parameters)
        {
            // Matches any parameter that begins with SpeedRef and parses the text after its first
            // '='. With no '=', IndexOf gives -1, so the whole entry is parsed and fails.
            // NumberStyles.Any with the invariant culture accepts forms such as 1,200 as 1200.
            string param = parameters.FirstOrDefault(s => s.StartsWith("SpeedRef", StringComparison.InvariantCulture));
            // The default is 3600 when no SpeedRef entry exists or its value does not parse.
            double speedRef = 3600.0;
            if (!param.IsNullOrEmpty())
            {
                param = param.Substring(param.IndexOf('=') + 1);
                if (double.TryParse(param, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed))
                {
                    speedRef = parsed;
                }
            }
            return speedRef;
        }

        private static double GetGeomRef(string[] parameters)
        {
            string param = parameters.FirstOrDefault(s => s.StartsWith("GeomRef", StringComparison.InvariantCulture));
            // The default is 1, with the same parsing rules as SpeedRef, so a failed parse also
            // gives the default.
            double geomRef = 1;
            if (!param.IsNullOrEmpty())
            {
                param = param.Substring(param.IndexOf('=') + 1);
                if (double.TryParse(param, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsed))
                {
                    geomRef = parsed;
                }
            }
            return geomRef;
        }

        /// <summary>
        /// Reads curve-set parameters 2 to 5 as rotor diameter D, flow per revolution Q, head H and
        /// exponent n. It computes z = H·D·gasConstant·1000 / Q, multiplied by n because evaluation
        /// runs left to right, and returns sqrt(H) / sqrt(z), which reduces to sqrt(Q /
        /// (D·gasConstant·1000·n)).
        /// </summary>
        public static double GetScaleForNonDimensional(ICurveTypeTable curveTable)
        {
            double rotorDiameterHere = curveTable.CurveSet.Parameters.ElementAt(2).Value;
            double flowPerRevMaxEff = curveTable.CurveSet.Parameters.ElementAt(3).Value;
            double adiabaticHeadMaxEff = curveTable.CurveSet.Parameters.ElementAt(4).Value;
            double polytropicExponent = curveTable.CurveSet.Parameters.ElementAt(5).Value;

            double gasConstant = 8.314;

            // Worked case: with H = 1, D = 1, Q = 8314 and n = 1, z is 1 and the scale is 1. With
            // positive H, D and n, a Q of zero makes z infinite and the scale 0.
            double zCompressmax = adiabaticHeadMaxEff * rotorDiameterHere * gasConstant * 1000 / flowPerRevMaxEff * polytropicExponent;
            double scale = (Math.Sqrt(adiabaticHeadMaxEff) / Math.Sqrt(zCompressmax));

            return scale;
        }

        #endregion Private
    }
}
