/*
 * Maps parameter names, ignoring case, to condition-expression operands, for evaluating compiled
 * integer lambda expressions. ComputeValueFromLambdaExpression gathers the owner model's integer
 * parameters and adds an iterator parameter for each vector name the expression uses that is not
 * yet present. It then invokes the compiled delegate with the dictionary and the iterator value.
 * Reads through the IDictionary indexer log a warning for a missing key and return a shared
 * FalseExpression rather than throwing.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Parser
{
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Runtime.Serialization;

    public class ParameterDictionary : Dictionary<string, ISimObjectInConditionExpressions>, IDictionary<string, ISimObjectInConditionExpressions>
    {
        /// <summary>
        /// Created on the first missing-key read through the interface indexer, then reused by
        /// every dictionary.
        /// </summary>
        private static FalseExpression falseExpression;

        /// <summary>
        /// Expression trees that call through this MethodInfo on a ParameterDictionary reach the
        /// explicit interface indexer below, not Dictionary's own indexer.
        /// </summary>
        public static readonly MethodInfo ParameterDictionaryGet = typeof(IDictionary<string, ISimObjectInConditionExpressions>).GetMethod("get_Item", new Type[] { typeof(string) });

        /// <summary>
        /// With OrdinalIgnoreCase, "Flow" and "FLOW" are the same key, so adding both throws
        /// ArgumentException.
        /// </summary>
        public ParameterDictionary(int capacity)
            : base(capacity, StringComparer.OrdinalIgnoreCase)
        {
        }

        protected ParameterDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Only reached through an IDictionary reference; indexing a ParameterDictionary variable
        /// directly uses the base indexer, which throws KeyNotFoundException for missing keys.
        /// </summary>
        ISimObjectInConditionExpressions IDictionary<string, ISimObjectInConditionExpressions>.this[string key]
        {
            get
            {
                if (this.TryGetValue(key, out var t))
                {
                    return t;
                }

                // Lists every current key so the log shows which names were available.
                LogUtilities.DiagKeyNotFound.LogWarning("Key '{0}' not one of: {1}", key, string.Join(",", this.Keys));
                return ParameterDictionary.falseExpression ?? (ParameterDictionary.falseExpression = new FalseExpression());
            }

            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Every integer parameter must implement ISimObjectInConditionExpressions for the cast to
        /// succeed. Two names that differ only by case make Add throw.
        /// </summary>
        public static ParameterDictionary DictionaryOfIntegerParametersInOwnerModel(ModelBase owner)
        {
            Extensions.ThrowIfNullArgument(owner, nameof(owner));
            List<IParameterInstance> integerParameters = GetIntegerParameters(owner).ToList();
            ParameterDictionary result = new ParameterDictionary(integerParameters.Count);
            foreach (IParameterInstance param in integerParameters)
            {
                result.Add(param.Name, (ISimObjectInConditionExpressions)param);
            }

            return result;
        }

        private static IEnumerable<IParameterInstance> GetIntegerParameters(ModelBase owner)
        {
            // Keeps Integer parameters and drops any whose ParameterType is "Error".
            return owner.ParameterDictionary.Where(e => e.ParameterDataType == ParameterDataType.Integer && e.ParameterType != "Error");
        }

        /// <summary>
        /// The visitor collects names from the expression tree. Each name in VectorParameters that
        /// is missing from the dictionary gets an integer Parameter holding the iterator value. A
        /// name already present, such as a model parameter, keeps its existing entry.
        /// </summary>
        public static void ParseLamdaExpressionForTokenNamesAndAddToParameterDictionary(Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> lambdaExp, int iteratorParameterValue, ParameterDictionary dictionaryOfParameters)
        {
            var visitor = new ParameterNamesVisitor();
            visitor.Visit(lambdaExp);
            ParseLamdaExpressionForTokenNamesAndAddToParameterDictionaryPostVisit(iteratorParameterValue, dictionaryOfParameters, visitor);
        }

        private static void ParseLamdaExpressionForTokenNamesAndAddToParameterDictionaryPostVisit(int iteratorParameterValue, ParameterDictionary dictionaryOfParameters, ParameterNamesVisitor visitor)
        {
            foreach (var vectorName in visitor.VectorParameters)
            {
                if (!dictionaryOfParameters.ContainsKey(vectorName))
                {
                    Parameter iteratorVariable = CreateIteratorParameter(iteratorParameterValue, vectorName);
                    dictionaryOfParameters.Add(vectorName, iteratorVariable);
                }
            }
        }

        private static Parameter CreateIteratorParameter(int iteratorParameterValue, string iteratorParameterName)
        {
            // Has no owner; it exists only to hold the iterator value for the expression.
            return new Parameter(null, iteratorParameterName) { ParameterDataType = ParameterDataType.Integer, InstanceValue = iteratorParameterValue };
        }

        /// <summary>
        /// Item1 is the expression tree, which is only scanned for names; Item2 is its compiled
        /// delegate, which is what gets run. The dictionary is rebuilt on every call. With iterator
        /// value 2 and a vector name "i" that is not a model parameter, "i" maps to a Parameter
        /// holding 2 before the delegate runs.
        /// </summary>
        public static int ComputeValueFromLambdaExpression(Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> lambdaExp, ModelBase owner, int iteratorParameterValue = 0)
        {
            var compiledArrayLambdaExpression = lambdaExp.Item2;
            var dictionaryOfParameters = DictionaryOfIntegerParametersInOwnerModel(owner);
            ParseLamdaExpressionForTokenNamesAndAddToParameterDictionary(lambdaExp.Item1, iteratorParameterValue, dictionaryOfParameters);

            return compiledArrayLambdaExpression.Invoke(dictionaryOfParameters, iteratorParameterValue);
        }
    }
}
