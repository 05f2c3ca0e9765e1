/*
 * Case-insensitive map from names to objects that the compiled lambdas receive. It also holds
 * cached reflection handles, the dictionary indexer getter and GetIntValue, which ExpressionParser
 * embeds in its trees.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Parser
{
    public class ParameterDictionary : Dictionary<string, ISimObjectInConditionExpressions>, IParameterDictionary
    {
        /// <summary>
        /// Names resolve regardless of letter case, matching the lexer's case-insensitive
        /// identifier table.
        /// </summary>
        public ParameterDictionary() : base(StringComparer.OrdinalIgnoreCase) {}

        protected ParameterDictionary(SerializationInfo info, StreamingContext context) : base(info, context) {}

        public static readonly MethodInfo ParameterDictionaryGet = typeof(IDictionary<string, ISimObjectInConditionExpressions>).GetMethod("get_Item", new[] { typeof(string) });
        public static readonly MethodInfo ParameterValueGet = typeof(ISimObjectInConditionExpressions).GetMethod("GetIntValue");
    }
}
