/*
 * Turns compressor curve data into one equation per dependent variable, each with a residual of
 * map value minus variable value, for an external solver. The host writes variable values into the
 * shared values array. It then asks for residuals, derivatives, or a direct Solve that writes map
 * values into the dependent slots. Every map read goes through TryEvaluate, which blends across
 * suction-pressure keys by calling TryEvaluateAtPressure, which picks speed curves with Bracket.
 * Failures record a message through SetError, which GetErrorInformation later returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Math.Interpolation;
using SimCentral.Server.Engineering.Curves.Rev1;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.CompressorMap
{
    /// <summary>
    /// A compressor map as equations: for each dependent variable of the map (head, efficiency,
    /// ...), Dependent = Map(Flow, Speed, SuctionPressure). The map holds, per dependent variable,
    /// one curve of the dependent against the independent variable (flow) for each speed, grouped
    /// by suction pressure (revision 1: by geometry reference). Between two speed curves the value
    /// lies on the rays that join them (<see cref="CurveHelpers"/>), at the speed's fraction of
    /// the way from the lower to the upper curve; beyond the outermost speeds the rays are
    /// extended. Between suction pressures the value is interpolated linearly. Variables: the
    /// independent variable (named as in the curves), Speed, SuctionPressure, then the dependent
    /// variables.
    /// </summary>
    public sealed class CompMapExternalEquationSet : IExternalEquationSet
    {
        /// <summary>
        /// Slots of the values array and of each incidence list; dependent variable i sits at
        /// FirstDependent + i, and equation i is the one that fixes it.
        /// </summary>
        private const int Independent = 0;
        private const int Speed = 1;
        private const int SuctionPressure = 2;
        private const int FirstDependent = 3;

        /// <summary>
        /// Indexed by dependent variable, then keyed by suction pressure (or geometry reference),
        /// then by speed, giving one curve each; the sorted keys let Bracket find neighbours by
        /// position.
        /// </summary>
        private readonly List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolators;
        /// <summary>
        /// Parallel to interpolators; under each pressure the ray lists are keyed by the higher
        /// speed of an adjacent speed pair, or by the only speed when there is one, which is the
        /// key TryEvaluateAtPressure looks up.
        /// </summary>
        private readonly List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>> rays;
        private readonly string externalName;
        private readonly string[] variableNames;
        private readonly string[] equationNames;
        private readonly double[] values;
        /// <summary>
        /// Holds the latest message from SetError; while it is empty GetErrorInformation reports no
        /// error.
        /// </summary>
        private string errorMessage = string.Empty;

        public CompMapExternalEquationSet(List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>> interpolators,
                                          List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>> rays,
                                          string externalName)
        {
            // The collections are stored as given, not copied; null becomes an empty list, which
            // gives a set with no equations and only the three fixed variables.
            this.interpolators = interpolators ?? new List<SortedDictionary<double, SortedDictionary<double, IInterpolator>>>();
            this.rays = rays ?? new List<SortedDictionary<double, SortedDictionary<double, List<Ray>>>>();
            this.externalName = externalName;

            // Every curve of a dependent variable names the independent and that dependent variable.
            var curveNames = this.interpolators.Select(d => d.Values.SelectMany(s => s.Values).FirstOrDefault()?.GetVariableNames()).ToList();
            // Each entry is the variable names of the first curve of that dependent, or null when
            // it has none; the independent name comes from the first dependent that has a curve,
            // falling back to Flow.
            string independentName = curveNames.FirstOrDefault(n => n != null)?[0] ?? "Flow";
            // A dependent without curves is named by its one-based position, so the second becomes
            // Dependent2; equation names then add the prefix Calc, such as CalcHead for a Head
            // curve.
            var dependentNames = curveNames.Select((n, i) => n?[1] ?? "Dependent" + (i + 1).ToString(CultureInfo.InvariantCulture)).ToList();
            variableNames = new[] { independentName, "Speed", "SuctionPressure" }.Concat(dependentNames).ToArray();
            equationNames = dependentNames.Select(n => "Calc" + n).ToArray();
            // One slot per variable, all starting at zero; this is the state every residual,
            // derivative and Solve call reads.
            values = new double[variableNames.Length];
        }

        public int EquationCount => equationNames.Length;

        public int VariableCount => variableNames.Length;

        public int ParameterCount => 0;

        public IReadOnlyList<string> EquationNames => equationNames;

        public IReadOnlyList<string> VariableNames => variableNames;

        public IReadOnlyList<string> ParameterNames => new string[0];

        public IReadOnlyList<DataType> ParameterDataTypes => new DataType[0];

        public Severity GetEquationDescription(int equationNumber, out string description)
        {
            description = string.Empty;
            if (!IsEquation(equationNumber))
            {
                return Severity.Error;
            }

            // For a Head curve against Flow this gives "Head = Map(Flow, Speed, SuctionPressure)".
            description = variableNames[FirstDependent + equationNumber] + " = Map(" + variableNames[Independent] + ", Speed, SuctionPressure)";
            return Severity.None;
        }

        public Severity GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            incidence = new int[0];
            if (!IsEquation(equationNumber))
            {
                return Severity.Error;
            }

            // This order fixes the order GetEquationDerivatives fills: slot 0 flow, 1 speed, 2
            // suction pressure, 3 the equation's own dependent.
            incidence = new[] { Independent, Speed, SuctionPressure, FirstDependent + equationNumber };
            return Severity.None;
        }

        public Severity SetAllVariableValues(double[] newValues)
        {
            // A longer array is accepted; only its first values.Length entries are copied.
            if (newValues == null || newValues.Length < values.Length)
            {
                return SetError("Expected " + values.Length + " variable values.");
            }

            Array.Copy(newValues, values, values.Length);
            return Severity.None;
        }

        public Severity SetVariableValue(int index, double value)
        {
            if (index < 0 || index >= values.Length)
            {
                return SetError("There is no variable " + index + ".");
            }

            values[index] = value;
            return Severity.None;
        }

        public Severity GetAllVariableValues(double[] outValues)
        {
            if (outValues == null || outValues.Length < values.Length)
            {
                return SetError("Expected room for " + values.Length + " variable values.");
            }

            Array.Copy(values, outValues, values.Length);
            return Severity.None;
        }

        public Severity GetVariableValue(int index, out double value)
        {
            value = 0.0;
            if (index < 0 || index >= values.Length)
            {
                return SetError("There is no variable " + index + ".");
            }

            value = values[index];
            return Severity.None;
        }

        public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            minValue = null;
            maxValue = null;
            // No bounds are imposed on any variable; only the index is checked, and a bad index
            // returns Error without storing a message.
            return index >= 0 && index < values.Length ? Severity.None : Severity.Error;
        }

        /// <summary>
        /// The set has no parameters, so whole-array calls do nothing and any single-index access
        /// fails.
        /// </summary>
        public Severity SetParameterValues(object[] parameterValues) => Severity.None;

        public Severity SetParameterValue(int index, object value) => Severity.Error;

        public Severity GetParameterValues(object[] parameterValues) => Severity.None;

        public Severity GetParameterValue(int index, out object value)
        {
            value = null;
            return Severity.Error;
        }

        public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            // Infinity stays in the residual whenever the equation number or the map read fails.
            outResidual = double.PositiveInfinity;
            if (!IsEquation(equationNumber))
            {
                return Severity.Error;
            }

            if (!TryEvaluate(equationNumber, values[Independent], values[Speed], values[SuctionPressure], out double mapValue, out _))
            {
                return Severity.Error;
            }

            // Zero when the dependent variable equals the map value; this sign is why the
            // dependent's derivative is -1.
            outResidual = mapValue - values[FirstDependent + equationNumber];
            return Severity.None;
        }

        public Severity GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivatives)
        {
            // Fills outResiduals by equation index and stops at the first failing equation,
            // leaving later entries as they were.
            for (int i = 0; i < EquationCount; i++)
            {
                Severity severity = GetEquationResidual(i, out outResiduals[i], calculateDerivatives);
                if (severity != Severity.None)
                {
                    return severity;
                }
            }

            return Severity.None;
        }

        /// <summary>
        /// The derivatives in the order of the equation's incidence: flow (the map's slope), speed
        /// and suction pressure (central differences), and -1 for the dependent variable.
        /// </summary>
        public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            if (!IsEquation(equationNumber))
            {
                return Severity.Error;
            }

            double flow = values[Independent], speed = values[Speed], pressure = values[SuctionPressure];
            if (!TryEvaluate(equationNumber, flow, speed, pressure, out _, out double slope))
            {
                return Severity.Error;
            }

            // The steps are relative with a floor of 1: speed 3600 gives ds 0.0036, while speed
            // 0.2 gives 1e-6.
            double ds = 1e-6 * Math.Max(Math.Abs(speed), 1.0);
            double dp = 1e-6 * Math.Max(Math.Abs(pressure), 1.0);
            // Four extra map reads around the point are needed; if any of them fails, the whole
            // call returns Error with that read's message.
            if (!TryEvaluate(equationNumber, flow, speed + ds, pressure, out double speedUp, out _) ||
                !TryEvaluate(equationNumber, flow, speed - ds, pressure, out double speedDown, out _) ||
                !TryEvaluate(equationNumber, flow, speed, pressure + dp, out double pressureUp, out _) ||
                !TryEvaluate(equationNumber, flow, speed, pressure - dp, out double pressureDown, out _))
            {
                return Severity.Error;
            }

            // Flow uses the slope returned by the curve itself rather than a difference.
            outDerivatives[0] = slope;
            outDerivatives[1] = (speedUp - speedDown) / (2 * ds);
            outDerivatives[2] = (pressureUp - pressureDown) / (2 * dp);
            outDerivatives[3] = -1.0;
            return Severity.None;
        }

        public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            for (int i = 0; i < EquationCount; i++)
            {
                Severity severity = GetEquationDerivatives(i, outDerivatives[i]);
                if (severity != Severity.None)
                {
                    return severity;
                }
            }

            return Severity.None;
        }

        public bool NeedsInitialization() => false;

        public Severity Initialize(int[] knownVariables) => Severity.None;

        /// <summary>
        /// The map is read directly when flow, speed and suction pressure are known.
        /// </summary>
        public bool CanSolve(int[] knownVariableIndexes)
        {
            // Only the three map inputs matter; whether any dependent is known does not change the
            // answer.
            return knownVariableIndexes != null && knownVariableIndexes.Contains(Independent) &&
                   knownVariableIndexes.Contains(Speed) && knownVariableIndexes.Contains(SuctionPressure);
        }

        public void SetKnownVariables(int[] knownVariableIndexes)
        {
        }

        public Severity Solve(int[] knownVariableIndexes)
        {
            if (!CanSolve(knownVariableIndexes))
            {
                return SetError(externalName + ": the map is read at a known " + variableNames[Independent] + ", Speed and SuctionPressure.");
            }

            // Dependents are written in equation order; on a failure the loop stops, so earlier
            // dependents keep their new values and later ones their old.
            for (int i = 0; i < EquationCount; i++)
            {
                if (!TryEvaluate(i, values[Independent], values[Speed], values[SuctionPressure], out double mapValue, out _))
                {
                    return Severity.Error;
                }

                values[FirstDependent + i] = mapValue;
            }

            return Severity.None;
        }

        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = errorMessage;
            // Reports Error while the last stored message is non-empty.
            return errorMessage.Length == 0 ? Severity.None : Severity.Error;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Stores a message on failure, so callers that only return Severity.Error still leave
        /// GetErrorInformation something to report.
        /// </summary>
        private bool IsEquation(int equationNumber)
        {
            if (equationNumber >= 0 && equationNumber < EquationCount)
            {
                return true;
            }

            SetError("There is no equation " + equationNumber + ".");
            return false;
        }

        private Severity SetError(string message)
        {
            errorMessage = message;
            return Severity.Error;
        }

        /// <summary>
        /// The map's value of dependent variable <paramref name="dependent"/> and its slope in flow,
        /// interpolated linearly between the two suction pressures nearest the given one.
        /// </summary>
        private bool TryEvaluate(int dependent, double flow, double speed, double pressure, out double value, out double slope)
        {
            value = double.PositiveInfinity;
            slope = double.PositiveInfinity;
            // The keys come out of the SortedDictionary in ascending pressure order, which Bracket
            // relies on.
            var pressures = interpolators[dependent].Keys.ToList();
            if (pressures.Count == 0)
            {
                SetError(externalName + ": the map has no curve of " + variableNames[FirstDependent + dependent] + ".");
                return false;
            }

            // With one pressure key Bracket returns 0 and that curve set is used at any pressure;
            // otherwise upper is at least 1, so a lower neighbour exists.
            int upper = Bracket(pressures, pressure);
            if (!TryEvaluateAtPressure(dependent, pressures[upper], flow, speed, out value, out slope))
            {
                return false;
            }

            if (upper == 0)
            {
                return true;
            }

            if (!TryEvaluateAtPressure(dependent, pressures[upper - 1], flow, speed, out double lowerValue, out double lowerSlope))
            {
                return false;
            }

            // With value 10 at pressure 100 and 20 at pressure 200, pressure 150 gives fraction
            // 0.5 and value 15; pressure 250 gives fraction 1.5 and value 25, extending the line.
            // The slope is blended the same way.
            double fraction = (pressure - pressures[upper - 1]) / (pressures[upper] - pressures[upper - 1]);
            value = lowerValue + fraction * (value - lowerValue);
            slope = lowerSlope + fraction * (slope - lowerSlope);
            return true;
        }

        /// <summary>
        /// The value on the speed curves of one suction pressure: a single curve is read as it is;
        /// otherwise the curve at the speed is made from the rays of the pair of speed curves
        /// around it (the outermost pair beyond the map's speeds).
        /// </summary>
        private bool TryEvaluateAtPressure(int dependent, double pressure, double flow, double speed, out double value, out double slope)
        {
            // The pressure here is always one of the dictionary's own keys, handed in by
            // TryEvaluate.
            var curves = interpolators[dependent][pressure];
            var speeds = curves.Keys.ToList();
            IInterpolator curve;
            // With one speed curve the requested speed has no effect.
            if (speeds.Count == 1)
            {
                curve = curves[speeds[0]];
            }
            else
            {
                // With speeds 3000, 3600 and 4000, speed 3800 gives upper 2 and distance 0.5;
                // speed 2700 gives upper 1 and distance -0.5, reading outside the lowest pair.
                int upper = Bracket(speeds, speed);
                double distance = (speed - speeds[upper - 1]) / (speeds[upper] - speeds[upper - 1]);
                // Rays are stored under the higher speed of each pair, so speeds[upper] selects
                // the pair that Bracket chose.
                curve = CurveHelpers.MakeInterpolator(distance, rays[dependent][pressure][speeds[upper]]);
            }

            EvaluationErrorCodes code = curve.Evaluate(flow, out value, out slope);
            if (code != EvaluationErrorCodes.NoError)
            {
                // The message names the dependent, the flow and speed of the failed read, and the
                // curve's error code.
                SetError(string.Format(CultureInfo.InvariantCulture, "{0}: {1} at {2} = {3}, Speed = {4}: {5}", externalName,
                    variableNames[FirstDependent + dependent], variableNames[Independent], flow, speed, code));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The index of the upper key of the pair that holds <paramref name="x"/>: the first key at
        /// or above it, 1 below the keys and the last index above them (0 for a single key).
        /// </summary>
        private static int Bracket(List<double> keys, double x)
        {
            if (keys.Count == 1)
            {
                return 0;
            }

            // For keys 1000, 2000 and 3000: x 2500 gives 2; x 500 finds index 0 and is raised to
            // 1, the lowest pair; x 3500 finds nothing and gives 2, the highest pair. An exact
            // match such as 2000 gives 1, the pair below it.
            int index = keys.FindIndex(k => k >= x);
            return index < 0 ? keys.Count - 1 : Math.Max(index, 1);
        }
    }
}
