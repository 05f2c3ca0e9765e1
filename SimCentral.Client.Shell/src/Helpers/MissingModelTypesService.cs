/*
 * Formats notification messages captioned "Unresolved Model Types" or "Unlicensed Libraries" into
 * readable text. The message body is a semicolon-separated list. Items starting with
 * "Unlicensed\t", items starting with "Lib:", and plain dotted names are sorted into three
 * de-duplicated sorted lists. The text is then assembled in order: a header chosen from which
 * lists are non-empty, per-list sections, unlicensed names, and closing texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.Shell.Resources;
using SortedMissingModelsList = System.Collections.Generic.SortedList<string, string>;

namespace SimCentral.Client.Shell.Helpers
{
    [Export(typeof(INotificationMessageFormatter))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MissingModelTypesService : INotificationMessageFormatter
    {
        public bool CanFormat(NotificationMessage notificationMessage)
        {
            return notificationMessage.Caption == "Unresolved Model Types" ||
                   notificationMessage.Caption == "Unlicensed Libraries";
        }

        public (string caption, string formattedMessage) FormatMessage(NotificationMessage notificationMessage)
        {
            return (notificationMessage.Caption, FormatMissingTypesContentMessage(notificationMessage.Message));
        }

        public static string FormatMissingTypesContentMessage(string missingTypesString)
        {
            string leadingLibraryString = StringResources.LeadingMissingSimulationTypesString;
            string leadingLibraryTypeString = StringResources.LeadingMissingLibraryTypesString;
            string leadingUnlicensedLibraryString = StringResources.LeadingUnlicensedLibrary;
            string missingPostText = StringResources.MissingPostText;
            string unlicensedFormatString = StringResources.UnlicensedPostFormat;

            SplitMissingModelTypesStringIntoLibraryAndSimulation(missingTypesString, out
                SortedMissingModelsList missingLibraryTypes, out SortedMissingModelsList missingUnlicensedLibraryTypes,
                out SortedMissingModelsList missingSimulationTypes);

            HashSet<string> missingLibraries = new HashSet<string>();
            HashSet<string> unlicensedLibraries = new HashSet<string>();

            // Each entry is "category\tlibrary": the first part goes to unlicensedLibraries and a
            // non-empty second part to missingLibraries. For example, "Model\tStd" adds "Model"
            // and "Std".
            foreach (var libraryAndType in missingUnlicensedLibraryTypes.Values)
            {
                string[] splitString = libraryAndType.Split('\t');

                string libraryType = splitString.Length > 0 ? splitString[0] : string.Empty;
                unlicensedLibraries.Add(libraryType);

                string libraryName = splitString.Length > 1 ? splitString[1] : string.Empty;
                if (!string.IsNullOrEmpty(libraryName))
                {
                    missingLibraries.Add(libraryName);
                }
            }

            StringBuilder msg = new StringBuilder();
            // Any simulation or library types pick the first header, with its wording depending on
            // unlicensed entries; only unlicensed entries get the second; an empty input gets
            // none.
            if (missingSimulationTypes.Count > 0 || missingLibraryTypes.Count > 0)
            {
                msg.Append(missingUnlicensedLibraryTypes.Count > 0
                    ? StringResources.UnlicensedMessageText + ":" + Environment.NewLine
                    : StringResources.MissingModelOrFluidTypeMessageText + ":" + Environment.NewLine);
            }
            else if (missingUnlicensedLibraryTypes.Count > 0)
            {
                msg.Append(StringResources.UnlicensedLibrariesMessageText + ":" + Environment.NewLine);
            }

            AppendMissingTypes(msg, missingSimulationTypes, leadingLibraryString);
            AppendMissingTypes(msg, missingLibraryTypes, leadingLibraryTypeString);

            if (missingLibraries.Count > 0)
            {
                msg.Append(Environment.NewLine);
                msg.Append(leadingUnlicensedLibraryString);
                msg.Append(": ");
                // Library names are sorted case-insensitively, unlike the unlicensed list below,
                // which uses the default string ordering.
                msg.AppendLine(string.Join(", ",
                    missingLibraries.OrderBy((v) => v, StringComparer.OrdinalIgnoreCase)));
            }

            // This blank line is always written, so an empty input string returns just a newline.
            msg.AppendLine();
            if (missingLibraryTypes.Count > 0 || missingSimulationTypes.Count > 0)
            {
                msg.Append(missingPostText);
            }

            if (missingUnlicensedLibraryTypes.Count > 0)
            {
                // The extra blank lines separate the unlicensed text only when library-type text
                // precedes it.
                if (missingLibraryTypes.Count > 0)
                {
                    msg.AppendLine();
                    msg.AppendLine();
                }

                msg.AppendFormat(CultureInfo.CurrentCulture, unlicensedFormatString,
                    string.Join(", ", unlicensedLibraries.OrderBy(v => v)));
            }

            return msg.ToString();
        }

        private static void SplitMissingModelTypesStringIntoLibraryAndSimulation(string missingTypesString, out SortedMissingModelsList missingLibraryTypes,
            out SortedMissingModelsList missingUnlicensedLibraryTypes, out SortedMissingModelsList missingSimulationTypes)
        {
            // Empty entries are removed, so doubled or trailing semicolons add nothing.
            string[] missingModelTypes = missingTypesString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            missingLibraryTypes = new SortedMissingModelsList();
            missingUnlicensedLibraryTypes = new SortedMissingModelsList();
            missingSimulationTypes = new SortedMissingModelsList();
            foreach (string missingItem in missingModelTypes)
            {
                if (missingItem.StartsWith("Unlicensed\t", StringComparison.Ordinal))
                {
                    string[] splitString = missingItem.Substring("Unlicensed\t".Length).Split('\t');

                    string defCat = splitString.Length > 0 ? splitString[0] : string.Empty;
                    string library = splitString.Length > 1 ? splitString[1] : string.Empty;
                    // Unlicensed items without a second field starting with "Lib:" are dropped.
                    // "Unlicensed\tModel\tLib:Std.Tank" is stored as "Model\tStd", keeping only
                    // the text before the first dot.
                    if (!string.IsNullOrEmpty(library) && library.StartsWith("Lib:", StringComparison.Ordinal))
                    {
                        string[] libStrings = library.Substring("Lib:".Length).Split('.');

                        if (libStrings.Length > 0)
                        {
                            string typeAndLibrary = defCat + "\t" + libStrings[0];
                            // Keys equal their values, and duplicates are skipped because
                            // SortedList.Add throws on an existing key.
                            if (!missingUnlicensedLibraryTypes.ContainsKey(typeAndLibrary))
                            {
                                missingUnlicensedLibraryTypes.Add(typeAndLibrary, typeAndLibrary);
                            }
                        }
                    }
                }
                else if (missingItem.StartsWith("Lib:", StringComparison.Ordinal))
                {
                    string modelName = missingItem.Substring("Lib:".Length);
                    if (!missingLibraryTypes.ContainsKey(modelName))
                    {
                        missingLibraryTypes.Add(modelName, modelName);
                    }
                }
                else
                {
                    // LastIndexOf returns -1 when there is no dot, so the whole item is kept;
                    // "A.B.Pump" becomes "Pump".
                    string simName = missingItem.Substring(missingItem.LastIndexOf('.') + 1);
                    if (!missingSimulationTypes.ContainsKey(simName))
                    {
                        missingSimulationTypes.Add(simName, simName);
                    }
                }
            }
        }

        private static void AppendMissingTypes(StringBuilder stringBuilder, SortedMissingModelsList missingTypes, string leadingText)
        {
            // Returning early on an empty list also keeps the trim below from cutting text that it
            // did not append.
            if (missingTypes.Count == 0)
            {
                return;
            }

            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append(leadingText);
            stringBuilder.Append(": ");

            AppendMissingLibraryTypeAndCount(stringBuilder, missingTypes);
            // Every value is followed by ", ", and the final selector removes the last two
            // characters; "Std.Valve" and "Std.Pump" yield "Std.Pump, Std.Valve".
            missingTypes.Values.Aggregate(stringBuilder, (sb, s) => sb.Append(s).Append(", "), sb =>
            {
                sb.Length -= 2;
                return sb;
            });
            stringBuilder.Append(Environment.NewLine);

        }

        internal static void AppendMissingLibraryTypeAndCount(StringBuilder stringBuilder, SortedMissingModelsList missingTypes)
        {
            // Keys are grouped by the text before their first dot, and only groups of five or more
            // are reported. For example, six "Std.*" library types give "6 model types from Std".
            // Simulation keys have no dots left after the split, so each forms its own group of
            // one.
            var moreThanTypeCountGroupedByLibraryName =
                missingTypes.ToList()
                            .GroupBy(x => x.Key.Split('.')[0])
                            .Select(x => new { LibraryName = x.Key, Values = x.Distinct().Count() })
                            .ToList()
                            .Where(p => p.Values >= 5);

            if (moreThanTypeCountGroupedByLibraryName.Any())
            {
                // The summary is written before the full list that AppendMissingTypes appends, and
                // its trailing ", " is trimmed the same way.
                moreThanTypeCountGroupedByLibraryName.Aggregate(stringBuilder,
                    (sb, s) => sb.Append(s.Values.ToString() + " model types from " + s.LibraryName + ", "), sb =>
                    {
                        sb.Length -= 2;
                        return sb;
                    });

                stringBuilder.Append(Environment.NewLine);
            }
        }
    }
}
