using System;
using System.Collections.Generic;
using System.Text;
using Ixvoto.Utilities;

namespace SimCentral.Server.Shared
{
   

    public static class SimObjectNameParser
    {

        /// <summary>
        /// Parses &lt;psid&gt;[&lt;expression&gt;] into targetSimObjectName and expressionName
        /// 
        /// Assumption: This method assumes that [ is the last character of the name.  The name itself can have a [ in the name.
        /// </summary>
        /// <param name="simObjectName"></param>
        /// <param name="targetSimObjectName"></param>
        /// <param name="possibleSubscriptName"></param>
        public static void ExtractNameAndSubscript(this string simObjectName, out string targetSimObjectName, ref string possibleSubscriptName)
        {
            // LastIndexOf is used, so in "a[1][2]" only the final "[2]" counts as the subscript.
            // Without brackets innerLength is at most zero, and the whole name becomes the target.
            var indexInnerStart = simObjectName.LastIndexOf('[');
            var indexInnerEnd = simObjectName.LastIndexOf(']');

            var targetNameLength = (indexInnerStart < 0) ? simObjectName.Length : indexInnerStart; // This is either the whole name or the front part of the name
            var innerLength = indexInnerEnd - indexInnerStart - 1;

            // Empty brackets, as in "x[]", give innerLength 0, and the name is returned whole with
            // the subscript left unchanged.
            if (innerLength > 0)
            {
                // This element is either subscripted or has a subscripted name
                if (simObjectName.Length > indexInnerEnd + 1)
                {
                    // Subscript isn't the last thing in the simObjectName, so we need to handle the whole expression. We call the subscript name "" and say that the entire thing is the target.
                    targetNameLength = simObjectName.Length;
                }
                else //the subscript isn't a name reference
                {

                    possibleSubscriptName = simObjectName.Substring(indexInnerStart + 1, innerLength);
                    //trim off quotes
                    if (possibleSubscriptName.Length > 2 && possibleSubscriptName[0] == '\"' &&
                        possibleSubscriptName[possibleSubscriptName.Length - 1] == '\"')
                    {
                        possibleSubscriptName = possibleSubscriptName.Substring(1, possibleSubscriptName.Length - 2);
                    }
                }
            }

            targetSimObjectName = simObjectName.Substring(0, targetNameLength);
        }

        /// <summary>
        /// Returns the position of every '.', for example "a.b.c" gives [1, 3]; a string with no
        /// dots gives an empty list.
        /// </summary>
        public static List<int> NameSplitterIndex(string s)
        {
            if (s == null) throw new ArgumentNullException("s");
            var retval = new List<int>();

            var pos = 0;

            while ((pos = s.IndexOf('.', pos)) != -1)
            {
                retval.Add(pos);

                // Increment by 1 to move past the character we just found.
                pos++;
            }
            return retval;
        }
        /// <summary>
        /// Parses the element name from the 
        /// Assumes the name is of the format: &lt;Fullpath (with . separators &gt;.&lt;ElementNAme&gt;[&lt;lastindex&gt;]
        /// if we have arrays, the full path wil include the index as part of the path to parse through
        /// </summary>
        /// <param name="objectIdOrNameIncludingElementName"></param>
        /// <param name="objectIdOrName"></param>
        /// <returns></returns>
        public static string GetElementName(string objectIdOrNameIncludingElementName, ref string objectIdOrName)
        {
           // With no '.' present, dotIndex is -1 and the whole string is treated as the last
           // segment.
           var  dotIndex = objectIdOrNameIncludingElementName.LastIndexOf('.');

            var str = objectIdOrNameIncludingElementName.Substring(dotIndex + 1, objectIdOrNameIncludingElementName.Length - (dotIndex + 1));

            var indexInnerStart = str.IndexOf('[');
            // A '[' at position 0 of the last segment is not treated as an indexer, so
            // objectIdOrName is left unchanged.
            if(indexInnerStart > 0)
            {
                //the first indexing
                var indxer = dotIndex + indexInnerStart + 1;
                objectIdOrName = objectIdOrNameIncludingElementName.Substring(0, indxer);
            }

            dotIndex = str.LastIndexOf(']');

            // Returns the text between the first '[' and the last ']' of the last segment, for
            // example "v[3]" gives "3", or empty when there is none.
            return dotIndex > indexInnerStart ? str.Substring(indexInnerStart + 1, dotIndex - (indexInnerStart + 1)) : string.Empty;
        }

        /// <summary>
        /// This function does a simple check to ensure the name is formed correctly and has a minimum valid length.
        /// the logic is:
        /// sim.fs.vars.var is valid but not sim.fs.vars or even sim.fs; all the combinations of sim.name.variablename is valid
        /// Will return false if the combo is different like this "skin.fs.var" or usi.fs.var OR invalid length like sim.fs
        /// </summary>
        /// <param name="simObjectName"></param>
        /// <param name="mainFlowsheetFullName"></param>
        /// <returns></returns>
        public static bool IsValidSimObjectNameFormat(string mainFlowsheetFullName, string simObjectName)
        {
            // Ordinal prefix match; the length check requires at least two more characters past
            // the prefix. The character after the prefix must be a '.'.
            if (simObjectName.StartsWith(mainFlowsheetFullName, StringComparison.Ordinal))
            {
                if (simObjectName.Length > mainFlowsheetFullName.Length + 1 && simObjectName[mainFlowsheetFullName.Length] == '.')
                {
                    //we have reached here because of having a valid simulation format e.g. sim.<fsname>.<varname>
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// THis fucntion receives an expanded name like a.b[i][j].d.d[o]
        /// and removes all indices and any text within indexers.
        /// </summary>
        /// <param name="flattenName"></param>
        /// <returns></returns>
        public static string RemoveSquareBracketsAndTextWithin(string flattenName)
        {
            var outSbFlatten = new StringBuilder(flattenName);
            var outSbSB = new StringBuilder(outSbFlatten.Capacity);

            // Text inside brackets is skipped at any nesting depth. Unbalanced brackets, as in
            // "a[b", return null.
            var bracketCount = 0;
            // remove arrays
            for (var i = 0; i < outSbFlatten.Length; i++)
            {
                if (outSbFlatten[i] == '[')
                    bracketCount++;

                if (bracketCount == 0)
                {
                    outSbSB.Append(outSbFlatten[i]);
                }

                if (outSbFlatten[i] == ']')
                    bracketCount--;
            }

            // finds a '[' and then a ']'
            if (bracketCount == 0)
                return outSbSB.ToString();

            return null;
        }




        /// <summary>
        /// Will receive an expression like sim.fs.a[i]
        /// returns sim.fs.a
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string RemoveLastIndexerIfAny(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var beginIndex = value.LastIndexOf('[');

                // A leading '[' at index 0 is kept, so a string starting with '[' is returned
                // unchanged.
                if (beginIndex > 0)
                {
                    value = value.Substring(0, beginIndex);
                }
            }

            return value;
        }

        /// <summary>
        /// This function cn be used to 
        /// retrieve first non indexed portion of the property or even a variable name
        /// for example, if a.b[i] is given  as input, it returns 'a'
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetFirstArrayRoot(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var beginIndex = value.IndexOf('[');

                if (beginIndex > 0)
                {
                    value = value.Substring(0, beginIndex);
                }
            }
            return value;
        }

        /// <summary>
        /// Complete variable name that contains Array Element and Var/Parameter Name.
        /// Example: sim.fs.spreadsheet.spreadsheetvars[1,2].value 
        /// output value returns spreadsheetvars[1,2].value
        /// </summary>
        /// <param name="simObjectName"></param>
        /// <param name="simulationName"></param>
        /// <param name="flowSheetName"></param>
        /// <param name="arrayElementName"></param>
        /// <returns></returns>
        public static string GetArrayElementAndVarParamName(this string simObjectName, string simulationName, string flowSheetName, out string arrayElementName)
        {
            string exp;
            string returnExp;

            var prefix = String.Join(".", simulationName, flowSheetName);

            var _returnExp = simObjectName;

            // Assumes simObjectName begins with "simulation.flowsheet." and throws
            // ArgumentOutOfRangeException if it is shorter than that prefix plus one.
            returnExp = _returnExp.Substring(prefix.Length + 1, _returnExp.Length - (prefix.Length + 1));
            arrayElementName = string.Empty;

            if (StringUtilities.EndsWith(simObjectName, ']'))
            {
                exp = returnExp;
                // exp holds the name with the prefix already removed, so GetElementName's dot
                // position is relative to the stripped text. Only the element name and exp's cut
                // point come from this call.
                arrayElementName = SimObjectNameParser.GetElementName(simObjectName, ref exp);
                var _returnExp1 = exp;

                returnExp = _returnExp1.Substring(prefix.Length + 1, _returnExp1.Length - (prefix.Length + 1));
            }
            return returnExp;
        }
    }
}
