/*
 * Collects the elements of the set tokens met while parsing one formula and requires every later
 * set token to name the same elements with the same complement flag. Elements are split on commas
 * and trimmed. Reserved function names go to FunctionsUsedInSet, and other names without quotes
 * that pass the emptiness check go to ParameterNamesInSet. All non-function elements go into the
 * compared set. The three collections stay null until something is first added to them or a first
 * set is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;

namespace Ixvoto.Math.Parser
{
    public class SetInfo
    {
        public HashSet<string> ElementsInSet { get; private set; }

        public bool IsSetComplementaryUsed { get; private set; }

        public HashSet<int> FunctionsUsedInSet { get; private set; }

        public HashSet<string> ParameterNamesInSet { get; private set; }

        public void CreateSetFromCommaSeparatedElements(Lexer lex, SetToken newSetToken)
        {
            // Example "a, \"b\", first()": first() matches function id 0 regardless of case, a
            // becomes a parameter name, and "b" with its quotes is only kept for comparison.
            var splitByComma = newSetToken.Value.Split(',').Select(a => a.Trim());
            var currentSet = new HashSet<string>();
            foreach (var element in splitByComma)
            {
                // Function elements are never added to currentSet, so repeating one does not
                // throw, and they take no part in the set comparison.
                if (currentSet.Contains(element))
                {
                    throw new ParserException("same or empty element is used more than once in formula");
                }

                var functionId = Lexer.GetFunctionId(element);
                if (functionId != -1)
                {
                    if (FunctionsUsedInSet == null)
                    {
                        FunctionsUsedInSet = new HashSet<int>();
                    }

                    this.FunctionsUsedInSet.Add(functionId);
                }
                else if (!element.IsNullOrEmpty() && !element.Contains("\""))
                {
                    if(ParameterNamesInSet == null)
                    {
                        ParameterNamesInSet = new HashSet<string>();
                    }
                    
                    ParameterNamesInSet.Add(element);
                    currentSet.Add(element);
                }
                else
                {
                    currentSet.Add(element);
                }

            }
            if (this.ElementsInSet != null)
            {
                // SetEquals ignores order, so {a, b} and {b, a} match; the exception carries the
                // formula and the lexer's current Index.
                if (!this.ElementsInSet.SetEquals(currentSet) || IsSetComplementaryUsed != newSetToken.IsComplementary)
                {
                    throw new ParserException("Different sets are used in formula", null, lex.Formula, lex.Index);
                }
            }

            this.ElementsInSet = currentSet;
            this.IsSetComplementaryUsed = newSetToken.IsComplementary;
        }
    }
}
