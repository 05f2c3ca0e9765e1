using JetBrains.Annotations;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Ixvoto.Utilities
{
    public static class StringUtilities
    {
        public static readonly int DefaultSeparatorLineSize = 25;

        /// <summary>
        /// Replaces occurrences of <paramref name="wordToFind"/> that are delimited by a word boundary with <paramref name="replacement"/>
        /// </summary>
        /// <param name="original">The string to search</param>
        /// <param name="wordToFind">The word to replace</param>
        /// <param name="replacement">The replacement text to use</param>
        /// <param name="regexOptions">Any regex options to pass to Regex</param>
        /// <returns>A string with all occurrences of word boundry delimted word replaced</returns>
        public static string ReplaceWholeWord(this string original, string wordToFind, string replacement, RegexOptions regexOptions = RegexOptions.None)
        {
            // wordToFind is placed into the pattern without escaping, so it is read as regex
            // syntax. \b only matches next to word characters, so a word that starts or ends with
            // punctuation may not match.
            string pattern = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"\b{0}\b", wordToFind);

            return Regex.Replace(original, pattern, replacement, regexOptions);
        }

        /// <summary>
        /// Takes a string and replaces no more than <paramref name="replaceLength"/> characters, starting at <paramref name="startIndex"/>, with <paramref name="wordToReplace"/>
        /// </summary>
        /// <param name="original">original text containing item to be replaced at <paramref name="startIndex"/> - <paramref name="replaceLength"/></param>
        /// <param name="wordToReplace">The replacement text to use</param>
        /// <param name="startIndex">place within <paramref name="original"/> where the replace will being</param>
        /// <param name="replaceLength">Number of characters to be replaces, starting at <paramref name="startIndex"/></param>
        /// <returns>original string with item between <paramref name="startIndex"/> and <paramref name="startIndex"/> + <paramref name="replaceLength"/> replaced with <paramref name="wordToReplace"/></returns>
        public static string ReplaceAt(this string original, string wordToReplace, int startIndex, int replaceLength)
        {
            // startIndex + replaceLength must lie within original, or StringBuilder.Remove throws
            // ArgumentOutOfRangeException.
            return new StringBuilder(original).Remove(startIndex, replaceLength).Insert(startIndex, wordToReplace).ToString();
        }

        /// <summary>
        /// Takes a string and removes all whitespace from it.
        /// </summary>
        /// <param name="source">The string from which to remove whitespace.</param>
        /// <returns>The string with no whitespace</returns>
        public static string RemoveWhiteSpace(this string source)
        {
            return Regex.Replace(source, @"\s+", string.Empty);
        }

        /// <summary>
        /// Replaces every occurrence of a given string with a second given string, using the given comparison to find the occurrences.
        /// </summary>
        /// <param name="source">The Original string in which the whole string must be found and replaced by the second string.</param>
        /// <param name="oldString">The string to be replaced.</param>
        /// <param name="newString">The string to replace old string with.</param>
        /// <param name="comp">The type of string comparison to use for the replacement.</param>
        /// <returns>the final string with the second string in the places of the first string</returns>
        public static string Replace(this string source, string oldString, string newString, StringComparison comp)
        {
            int start = source.IndexOf(oldString, comp);
            bool occurrenceExists = (start >= 0);

            while (occurrenceExists)
            {
                source = source.Remove(start, oldString.Length);
                source = source.Insert(start, newString);

                // The search resumes after the inserted text, so a newString that contains
                // oldString is not matched again. For example, replacing "a" with "aa" in "a"
                // gives "aa", not an endless loop.
                start = source.IndexOf(oldString, start + newString.Length, comp);

                occurrenceExists = (start >= 0);
            }

            return source;
        }

        /// <summary>
        ///     This function is used to combine the names of each function argument with its value in a string format,
        ///     so it can be used to log the function call in an event viewer for debugging purposes
        /// </summary>
        /// <param name="names">A string array of the function arguments</param>
        /// <param name="values">An object array of values</param>
        /// <returns>A string containing all function arguments and their values</returns>
        public static string ParametersToString(string[] names, object[] values)
        {
            // values needs at least as many entries as names, none of them null, because ToString
            // is called on each one directly. For example, {"x","y"} with {1,2} gives "x = 1, y =
            // 2".
            var stringList = new string[names.Length];

            for (int i = 0; i < names.Length; i++)
            {
                string currentName = names[i];
                string currentValue = values[i].ToString();

                string stringElement = currentName + " = " + currentValue;

                stringList[i] = stringElement;
            }

            return string.Join(", ", stringList);
        }

        /// <summary>
        /// Converts a list of any variety to a readable output that distinguishes nested lists and delimits items with commas
        /// </summary>
        /// <param name="list">List of items to convert</param>
        /// <returns>A readable string representation of <paramref name="list"/></returns>
        public static string ToReadableString(this IEnumerable list)
        {
            var stringBuilderObject = PooledStringBuilder.GetInstance();
            var sb = stringBuilderObject.Builder;
            sb.Append('[');    // open bracket
            // A null item is written as empty text.
            foreach (object item in list)
            {
                sb.Append((item?.ToString()) + ", ");
            }

            // After '[' the length is 1, so this is only true once at least one ", " has been
            // appended. An empty list gives "[]".
            if (sb.Length > 2)
            {
                sb.Remove(sb.Length - 2, 2);   // remove last comma
            }

            sb.Append(']');    // close bracket

            return stringBuilderObject.ToStringAndFree();
        }

        /// <summary>
        /// Converts given size to a separator line consisting of hyphens
        /// </summary>
        /// <param name="size">Length of separator line</param>
        /// <returns>separator line consisting of hyphen (-) and size is <paramref name="size"/></returns>
        public static string ToSeparatorLine(int size)
        {
            int lineLength = size;
            return new string('-', lineLength);
        }

        /// <summary>
        /// Converts default size <see cref="DefaultSeparatorLineSize"/> to a separator line consisting of hyphens
        /// </summary>
        /// <returns>Separator line of consisting of hypens (-) separator line consisting of hyphen (-) and size is <see cref="DefaultSeparatorLineSize"/></returns>
        public static string ToSeparatorLine()
        {
            return ToSeparatorLine(DefaultSeparatorLineSize);
        }

        /// <summary>
        /// For example, {"a","b","c"} gives "a, b and c", {"a"} gives "a", and an empty array gives
        /// "".
        /// </summary>
        public static string GetListInSentenceForm(string[] allowedText)
        {
            int numberOfItems = allowedText.Length;
            switch (numberOfItems)
            {
                case 0:
                    return string.Empty;
                case 1:
                    return allowedText[0];
                default:
                    var leadingItems = allowedText.Take(numberOfItems - 1);
                    string lastValue = allowedText.Last();
                    return string.Join(", ", leadingItems) + " and " + lastValue;
            }
        }

        /// <summary>
        /// Returns -1 when n ≤ 0 or when there are fewer than n matches. Each search starts one
        /// past the last match, so overlaps count: "aaa", "aa", 2 gives 1.
        /// </summary>
        public static int IndexOfNth(string source, string search, int n)
        {
            var startIndex = -1;
            for (int i = 0; i < n; i++)
            {
                startIndex = source.IndexOf(search, startIndex + 1, StringComparison.Ordinal);
                if (startIndex == -1)
                {
                    break;
                }
            }

            return startIndex;
        }

        /// <summary>
        /// The annotation lets JetBrains tools check the placeholders against the arguments.
        /// Invariant culture keeps the output the same on every machine.
        /// </summary>
        [StringFormatMethod("mask")]
        public static string FormatWith(this string mask, params object[] parameters)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, mask, parameters);
        }

        /// <summary>
        /// Turns a string into its one line version by removing the newlines at the end and changing newlines to ||
        /// </summary>
        /// <param name="input">string potentially ending in new </param>
        /// <returns>a string which shows all the information pertaining to a message without newlines</returns>
        public static string OneLine(this string input)
        {
            if (input.IsNullOrEmpty())
            {
                return string.Empty;
            }

            // TrimEnd strips all trailing whitespace, not just newlines. Only Environment.NewLine
            // sequences are replaced, so on Windows a lone "\n" stays.
            return input.TrimEnd().Replace(Environment.NewLine, "  ||  ");
        }

        /// <summary>
        /// Joins the elements of this collection using a separator string between items
        /// </summary>
        /// <typeparam name="T">The type of object to join</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="separator">The separator to place between items</param>
        /// <returns>A string concatenation of the collection items with <paramref name="separator"/> separating the items</returns>
        public static string JoinWith<T>(this IEnumerable<T> collection, string separator)
        {
            return string.Join(separator, collection);
        }

        /// <summary>
        /// Determines whether the string contains another string based on <see cref="StringComparison"/>
        /// </summary>
        /// <param name="source">Source string instance being used</param>
        /// <param name="toCheck">String to check if the source contains</param>
        /// <param name="comparisonType">Comparison type to use</param>
        /// <returns>True if source contains string</returns>
        public static bool Contains(this string source, string toCheck, StringComparison comparisonType)
        {
            return source.IndexOf(toCheck, comparisonType) >= 0;
        }

        /// <summary>
        /// Determines whether the string contains another character.
        /// </summary>
        /// <param name="source">Source string instance being used</param>
        /// <param name="toCheck">Character to check if the source contains</param>
        /// <returns>True if source contains character</returns>
        public static bool Contains(this string source, char toCheck)
        {
            return source.IndexOf(toCheck) >= 0;
        }

        /// <summary>
        /// Determines whether the string starts with given character
        /// </summary>
        /// <param name="source">Source string instance being used</param>
        /// <param name="toCheck">Character to check if the source starts with</param>
        /// <returns>True if source starts with character</returns>
        public static bool StartsWith(this string source, char toCheck)
        {
            // An empty source gives false.
            return (source.Length > 0) && (source[0] == toCheck);
        }

        /// <summary>
        /// Determines whether the string ends with given character
        /// </summary>
        /// <param name="source">Source string instance being used</param>
        /// <param name="toCheck">Character to check if the source ends with</param>
        /// <returns>True if source ends with character</returns>
        public static bool EndsWith(this string source, char toCheck)
        {
            return (source.Length > 0) && (source[source.Length - 1] == toCheck);
        }

        /// <summary>
        /// Reports the index of the first occurrence of the specified character in this instance.
        /// </summary>
        /// <param name="source">Source string instance being used</param>
        /// <param name="toCheck">Character to check in the source</param>
        /// <param name="comparisonType">Comparison type to use</param>
        /// <returns>The first index of occurence of character if source contains it else -1</returns>
        public static int IndexOf(this string source, char toCheck, StringComparison comparisonType)
        {
            // The character is passed as a string so that comparisonType, for example
            // OrdinalIgnoreCase, applies.
            return source.IndexOf(toCheck.ToString(), comparisonType);
        }

        public static string Indent(this string source, string indentWith)
        {
            var stringBuilderObject = PooledStringBuilder.GetInstance();
            var sb = stringBuilderObject.Builder;
            // Split always returns at least one element, so Last() is safe. An empty source gives
            // just indentWith. AppendLine writes Environment.NewLine, so the line breaks come out
            // as they went in. The last line gets no newline, so no trailing break is added.
            string[] tokensWithSignals = source.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            for (int i = 0; i < tokensWithSignals.Length - 1; i++)
            {
                string token = tokensWithSignals[i];
                sb.AppendLine(indentWith + token);
            }

            sb.Append(indentWith + tokensWithSignals.Last());

            return stringBuilderObject.ToStringAndFree();
        }

        /// <summary>
        /// Only whole delimiter-separated tokens count, and the result keeps the trailing
        /// delimiter. For example, "a.b.c" and "a.b.d" give "a.b.". The last token of the shortest
        /// item is never included, so "a.b" and "a.b.c" give "a.".
        /// </summary>
        public static string LargestCommonPrefix(this IReadOnlyList<string> input, char delimiter = '.')
        {
            if (input.IsNullOrEmpty())
            {
                return string.Empty;
            }

            var tokenPrefixes = input
                .Select(item => item.Split(delimiter))
                .ToList();

            string[] shortestToken = tokenPrefixes.OrderBy(s => s.Length).FirstOrDefault();

            if (shortestToken.IsNullOrEmpty() || shortestToken.Length == 1)
            {
                return string.Empty;
            }

            string longestCommonString = string.Empty;
            for (var i = 0; i < shortestToken.Length - 1; i++)
            {
                var token = shortestToken[i];

                // Make sure before adding all others prefixes are same in that place
                if (tokenPrefixes.Any(otherToken => otherToken[i] != token))
                {
                    return longestCommonString;
                }

                longestCommonString += token + delimiter;
            }

            return longestCommonString;
        }

        /// <summary>
        /// Split all the source strings subject to the given with chunk size
        /// </summary>
        /// <param name="sourceStrings">the source collection</param>
        /// <param name="delimiter">delimiter used to merge the strings</param>
        /// <param name="chunkSize">chunk size, max total characters for the merged strings</param>
        /// <returns>list of the merged strings</returns>
        /// <exception cref="ArgumentException"> this will be thrown if a single source item exceeds the chunk size</exception>
        public static IEnumerable<string> JoinStringsByChunk(this IReadOnlyCollection<string> sourceStrings, string delimiter, int chunkSize)
        {
            // This is an iterator, so the checks and the exception run only when the result is
            // enumerated, not when the method is called. An empty source yields no chunks.
            if (sourceStrings.Count == 0)
            {
                yield break;
            }

            var results = new StringBuilder();
            foreach (var sourceString in sourceStrings)
            {
                if (sourceString.Length > chunkSize)
                {
                    throw new ArgumentException("The item '" + sourceString +
                                                "' exceeds the chunk size " + chunkSize);
                }

                // For example, with "," and chunkSize 5, the inputs "ab", "cd", "ef" give "ab,cd"
                // (length 5, which fits) and then "ef", because "ab,cd,ef" would be 8.
                var resultLength = results.Length == 0
                    ? sourceString.Length
                    : results.Length + delimiter.Length + sourceString.Length;

                // While results is empty, the length is at most chunkSize because of the check
                // above, so an empty chunk is never yielded.
                if (resultLength > chunkSize)
                {
                    var result = results.ToString();
                    results.Clear();
                    yield return result;
                }

                if (results.Length != 0)
                {
                    results.Append(delimiter);
                }

                results.Append(sourceString);
            }

            yield return results.ToString();
        }

        /// <summary>
        /// Splits a comma separated value (e.g. first_string,second_string).
        /// Commas between a pair of double quotes do not split; the quotes are kept in the result.
        /// This code assumes that every opening quote is being followed by an ending quote.
        /// </summary>
        /// <param name="value">The value being split</param>
        /// <returns>The parts of <paramref name="value"/> between the splitting commas</returns>
        public static IEnumerable<string> SplitComma(this string value)
        {
            // For example, a,"b,c",d splits into a, "b,c" and d. An empty string yields one empty
            // part, and a trailing comma yields a trailing empty part.
            string currentString = string.Empty;
            bool protectedSection = false;
            foreach (char character in value)
            {
                if (protectedSection)
                {
                    currentString += character;

                    // Close the protected section.
                    if (character == '"')
                    {
                        protectedSection = false;
                    }
                }
                else
                {
                    // The comma is a split we want, so add the new string to the list.
                    if (character == ',')
                    {
                        yield return currentString;
                        currentString = string.Empty;
                    }
                    else
                    {
                        // We need to add the current character.
                        currentString += character;

                        // Do we want to protect this?
                        if (character == '"')
                        {
                            protectedSection = true;
                        }
                    }
                }
            }

            yield return currentString;
        }

        public static string ConsecutiveIntsAsString(this IList<int> sortedInts)
        {
            if (sortedInts.IsNullOrEmpty())
            {
                return string.Empty;
            }

            if (sortedInts.Count == 1)
            {
                return sortedInts[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // The value minus its index is the same for every element only when the ints form one
            // run. Skip(1).Any() is therefore true when they do not. For example, {3,4,5} gives
            // 3,3,3 and "3 -> 5", while {1,2,4} gives 1,1,2 and "1, 2, 4".
            var isConsecutiveIndexes = sortedInts.Select((i, j) => i - j).Distinct().Skip(1).Any();
            return isConsecutiveIndexes
                ? string.Join(", ", sortedInts)
                : $"{sortedInts[0]} -> {sortedInts[sortedInts.Count - 1]}";
        }

        public static string GetEquationFormulaWithoutQuotesAroundTheModelName(string formula)
        {
            return formula.Replace("\"", string.Empty);
        }

        public static string EncloseStringWithDoubleQuotes(string str)
        {
            return $"\"{str}\"";
        }

        public static void AppendLine(
            this StringBuilder sb,
            System.Globalization.CultureInfo info,
            string interpolatedString)
        {
            sb.AppendLine(interpolatedString);
        }

        public static void Append(
            this StringBuilder sb,
            System.Globalization.CultureInfo info,
            string interpolatedString)
        {
            sb.Append(interpolatedString);
        }

        public static void AppendJoin(this StringBuilder sb, char separator, IEnumerable<string> data)
        {
            sb.Append(string.Join(separator.ToString(), data));
        }
    }
}
