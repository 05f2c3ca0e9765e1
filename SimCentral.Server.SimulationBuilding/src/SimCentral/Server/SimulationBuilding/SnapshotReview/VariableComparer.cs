/*
 * Decides, per variable, whether a solved value is close enough to a reference value, using
 * tolerance entries loaded from an embedded JSON resource. Entries are keyed by model type and
 * variable name, with a fallback to the bare name. Each entry can carry a percent or absolute
 * mode, a skip condition evaluated as a DataTable expression, and a flag for sub-model checking.
 * SetTolerance overwrites the tolerances of existing entries in place for one run, and
 * ResetToDefaultTolerance reloads the resource to undo that.
 */
using MoreLinq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;

namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    /// <summary>
    /// Shape of one JSON entry. Skip supplies the condition variable's Name and a Condition
    /// expression that mentions it.
    /// </summary>
    class VariableTolerance
    {
        public string VariableName { get; set; }
        public double Tolerance { get; set; }
        public string Mode { get; set; }
        public string ModelType { get; set; }
        public string SkipCondition { get; set; }
        public Skip Skip { get; set; }
        public bool CheckSubModel { get; set; }
    }
    public class VariableComparer : IVariableComparer
    {
        /// <summary>
        /// Keys are ModelType.VariableName, or just the variable name when ModelType is empty;
        /// lookups are ordinal and case-sensitive.
        /// </summary>
        private IReadOnlyDictionary<string, VariableTolerance> toleranceDictionary; 
        /// <summary>
        /// Below this magnitude of the reference value, percent mode falls back to an absolute
        /// difference to avoid dividing by a near-zero value.
        /// </summary>
        const double ThresholdLimit = 0.0001;
        /// <summary>
        /// Used only to evaluate skip-condition expressions. The public constructor creates it
        /// after the private constructor has loaded the entries.
        /// </summary>
        private DataTable dt;

        public VariableComparer() : this(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(VariableComparer), "KeyVariable_Tolerance_Limit.json"))
        {
            dt = new DataTable();
        }

        private VariableComparer(Stream dataStream)
        {
            toleranceDictionary =
                new ReadOnlyDictionary<string, VariableTolerance>(
                    LoadJsonFile(dataStream));
        }

        /// <summary>
        /// Returns true when the values are within tolerance or the variable has no entry, and
        /// false when they differ by more than the tolerance.
        /// </summary>
        public bool IsVariableValueChanged(string name, string modelType, double variableInstanceValue, double referenceValue)
        {
            return CompareValueWithTolerance(name, modelType, variableInstanceValue, referenceValue);
        }

        public bool IsVariableElementValueChanged(string name, string modelType, double variableDataValue, double referenceValue)
        {
            return CompareValueWithTolerance(name, modelType, variableDataValue, referenceValue);
        }

        public string GetConditionVariableName(string name, string modelType)
        {
            if (TryGetVariableTolerance(name, modelType, out var variableTolerance) && variableTolerance.Skip != null)
            {
                return variableTolerance.Skip.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up the bare variable name only, so an entry stored under a model-type key is not
        /// found here and the result is false.
        /// </summary>
        public bool ShouldCheckSubModel(string variableName)
        {
            toleranceDictionary.TryGetValue(variableName, out var variableTolerance);
            return variableTolerance != null && variableTolerance.CheckSubModel;
        }

        /// <summary>
        /// The condition variable's name is replaced textually by the value in invariant form. With
        /// Name Phase and Condition Phase &lt; 0.5, a value of 0.2 gives 0.2 &lt; 0.5, which
        /// evaluates to true. An expression that fails to evaluate or isn't boolean counts as not
        /// skipping.
        /// </summary>
        public bool ShouldSkipVariable(string name, string modelType, double conditionValue)
        {
            if (TryGetVariableTolerance(name, modelType, out var variableTolerance) && variableTolerance.Skip != null)
            {
                var expression = variableTolerance.Skip.Condition.Replace(variableTolerance.Skip.Name, conditionValue.ToString(CultureInfo.InvariantCulture));

                if (TryEvaluateExpression(expression, out bool condition))
                    return condition;
            }

            return false;
        }
        internal bool TryEvaluateExpression(string expression, out bool result)
        {
            try
            {
                result = (bool)dt.Compute(expression, string.Empty);
                return true;
            }
            catch
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// Expects a JSON array of objects. Null or empty input leaves the tolerances unchanged,
        /// and entries without a matching stored key are ignored. Only Tolerance is copied, onto
        /// the stored entry objects.
        /// </summary>
        public void SetTolerance(string tolerance)
        {
            if (string.IsNullOrEmpty(tolerance))
                return;

            using (var reader = new JsonTextReader(new StringReader(tolerance)))
            {
                var jsonArray = JArray.Load(reader);
                var objects = jsonArray.Cast<JObject>();

                foreach (var jObject in objects)
                {
                    var snapshotTolerance = jObject.ToObject<VariableTolerance>();
                    if (snapshotTolerance != null 
                        && TryGetVariableTolerance(snapshotTolerance.VariableName, snapshotTolerance.ModelType, out var tolVal))
                    {
                        tolVal.Tolerance = snapshotTolerance.Tolerance;
                    }
                }
            }
        }

        public void ResetToDefaultTolerance()
        {
            toleranceDictionary =
                new ReadOnlyDictionary<string, VariableTolerance>(
                    LoadJsonFile(Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(VariableComparer), "KeyVariable_Tolerance_Limit.json")));
        }

        private string GetKey(string variableName, string modelType)
        { 
            return string.IsNullOrEmpty(modelType) ? variableName : $"{modelType}.{variableName}";
        }

        /// <summary>
        /// The model-specific entry wins; if it is absent, an entry stored under the bare variable
        /// name applies to every model type.
        /// </summary>
        private bool TryGetVariableTolerance(string variableName, string modelType, out VariableTolerance toleranceObj)
        {
            var key = GetKey(variableName, modelType);
            return toleranceDictionary.TryGetValue(key, out toleranceObj) || toleranceDictionary.TryGetValue(variableName, out toleranceObj);
        }

        public bool IsVariableToCheck(string variableName, string modelType)
        {
            return TryGetVariableTolerance(variableName, modelType, out var toleranceObj) ? true : false;
        }

        private bool CompareValueWithTolerance(string variableName, string modelType, double variableValue, double referenceValue)
        {
            // A difference equal to the tolerance still passes. For example, with mode Percent,
            // tolerance 1, reference 0.00005 and value 0.00008, the reference is below
            // ThresholdLimit, so the absolute difference 0.00003 is compared and passes.
            if (TryGetVariableTolerance(variableName, modelType, out var varToTolerance))
            {
                // Percent mode example: a value of 102 against a reference of 100 gives a diff of
                // 2, compared against a tolerance in percent. A reference below the threshold
                // falls back to the absolute difference.
                var diff = varToTolerance.Mode == "Percent" && Math.Abs(referenceValue) >= ThresholdLimit
                    ? Math.Abs((variableValue - referenceValue) / referenceValue) * 100
                    : Math.Abs(variableValue - referenceValue);

                if (diff > varToTolerance.Tolerance)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A missing resource stream raises InvalidOperationException, and two entries that produce
        /// the same key make Add throw.
        /// </summary>
        private IDictionary<string, VariableTolerance> LoadJsonFile(Stream dataStream)
        {
            using (var sReader = new StreamReader(dataStream ?? throw new InvalidOperationException()))
            using (var reader = new JsonTextReader(sReader))
            {
                var jsonArray = JArray.Load(reader);
                var dictionary = new Dictionary<string, VariableTolerance>(jsonArray.Count, StringComparer.Ordinal);
                var objects = jsonArray.Cast<JObject>();

                foreach (var jObject in objects)
                {
                    var variableToTolerance = jObject.ToObject<VariableTolerance>();
                    var key = GetKey(variableToTolerance.VariableName, variableToTolerance.ModelType);
                    dictionary.Add(key, variableToTolerance);
                }

                return dictionary;
            }
        }
    }
}
