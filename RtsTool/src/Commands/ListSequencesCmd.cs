/*
 * Lists the sequences known to the RTS WebUI service as a table and writes it as text, CSV or JSON
 * to the console or to a file. Run stores the settings paths and initializes the context; Execute
 * then runs ExecuteWithConsole, which checks the options, contacts the server, opens the WebUI
 * channel and calls OuputListResult. That method fetches the sequences, ConvertToReportLines
 * reduces each to one SequenceLine, and GetRows turns those into a header row plus one row per
 * sequence with column widths. A formatter then renders the rows and Output sends them to the
 * console or a file.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Text.Json;
using CsvHelper;
using Google.Protobuf.WellKnownTypes;
using SimCentral.Rts.Shared.Container;
using RtsTaskCommon;
using Simcentralrts;
using SimCentral.Rts.Shared.Logging;
using Serilog;
using System.IO;
using SimCentral.Rts.Shared.Settings;
using System.Globalization;

namespace RtsTool.Commands
{
    [Export(typeof(IListSequencesCmd))]
    [Shared]
    class ListSequencesCmd : IListSequencesCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly Common common;
        private readonly InternalSettingsService internalSettingsService;
        private readonly LoggerUtilities loggerUtilities;

        /// <summary>
        /// One report line per sequence. ActiveBackfill and ActiveSchedule hold the last active
        /// backfill timestamp and the last active schedule, in the order the service returned them,
        /// or null when there are none.
        /// </summary>
        public class SequenceLine
        {
            public string SequenceName { get; set; } = null!;
            public string? InstanceName { get; set; }
            public string? ActiveBackfill { get; set; }
            public ActiveScheduleRec? ActiveSchedule { get; set; }

            public CustomFieldRec[] CustomFields { get; internal set; } = null!;
        }

        private ILogger Log => loggerUtilities.LoggerSession.Log;

        // Month day and time of starttime or last actual time
        const string DateTimeFmt_TextSortable = "yyyy-MM-dd HH:mm";

        // hh:mm:ss: hours, minutes, seconds, fff: milliseconds
        const string TimespanFmt = @"hh\:mm\:ss\.fff";
        /// <summary>
        /// Read through the service on every access rather than cached.
        /// </summary>
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        [ImportingConstructor]
        public ListSequencesCmd(ContainerSettings containerSettings, CommonContext ctx, InternalSettingsService internalSettingsService, ConsoleUtilities consoleUtilities, Common common, LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// Returns Execute's task as a plain Task, so callers do not see the response tuple.
        /// </summary>
        public Task Run(string settingsFile, string internalSettingsFile, string server, bool all, string format, string output)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;

            ctx.Initialize(
                startLogClient: true,
                settingsConfigurator: (internalSettings, rtsSettings) =>
                {
                    //Change the log level for commands where console output should only contains the sequences.
                    if (all && !string.IsNullOrEmpty(format))
                    {
                        Internal.initial_loglevel = "Warning";
                    }
                });

            return Execute(server, all, format, output);
        }

        internal Task<(string Response, ServerRunStatus ServerRunStatus)> Execute(string server, bool all, string format, string output) => this.consoleUtilities.WriteCommandResponse(

                async () =>
                {
                    return await ExecuteWithConsole(server, all, format, output).ConfigureAwait(false);
                });

        private async Task<(string? Response, ServerRunStatus ServerRunStatus)> ExecuteWithConsole(string server, bool all, string format, string output)
        {
            // Format and output are only accepted together with all; without it, either one makes
            // the command log a warning and return Error with a null response.
            if (!all)
            {
                if (!string.IsNullOrEmpty(format))
                {
                    Log.Warning("'all' option required when specifying format");
                    return (null, ServerRunStatus.Error);
                }

                if (!string.IsNullOrEmpty(output))
                {
                    Log.Warning("'all' option required when specifying output");
                    return (null, ServerRunStatus.Error);
                }
            }

            //Make sure the server is running.
            common.RtsServerChannel(server);

            //Obtain the channel for the RtsWebUi service, after ensuring Rts Service has been started.
            var channelRtsWebUi = common.RtsWebUiChannel(server);

            // A null WebUI channel means no connection, and the command returns Error without
            // listing anything.
            if (channelRtsWebUi == null)
            {
                Log.Warning("Could not establish connection to RTS WebUI");
                return (null, ServerRunStatus.Error);
            }

            // Format is lower-cased so CSV, Json and similar match. Without -f the list is text.
            await OuputListResult(all, output, (format ?? string.Empty).ToLower(CultureInfo.InvariantCulture), channelRtsWebUi).ConfigureAwait(false);

            // Reached only after the list has been written; an exception from fetching, formatting
            // or writing never gets here.
            await channelRtsWebUi.ShutdownAsync().ConfigureAwait(false);

            // Info with an empty response, as the list itself has already been written.
            return (string.Empty, ServerRunStatus.Info);
        }

        private async Task OuputListResult(bool all, string output, string format, IOsChannel channelRtsWebUi)
        {
            var webUiClient = common.CreateRtsWebUISvcClient(channelRtsWebUi);
            // Asynchronous fetch with default call options, so no deadline or headers are set
            // here.
            var response = await webUiClient.ListSequencesAsync(new Empty(), new Grpc.Core.CallOptions()).ConfigureAwait(false);

            // The two flags say whether any sequence has an active backfill or an active schedule,
            // and they decide which columns GetRows keeps.
            var (sequenceLines, backfillsPresent, scheduledRunsPresent) = ConvertToReportLines(response.Sequences);

            (IReadOnlyList<List<string>> rows, int[] widths) = GetRows(sequenceLines, backfillsPresent, scheduledRunsPresent, all);

            // Any other format, such as "xml", throws InvalidOperationException before anything is
            // written.
            string result = format switch
            {
                "csv" => FormatAsCsv(rows),
                "json" => FormatAsJson(rows),
                "text" or "" => FormatAsText(rows, widths),
                _ => throw new InvalidOperationException($"Invalid format specified: '{format}'"),
            };

            Output(output, format, result);
        }

        /// <summary>
        /// Writes to the console when no output path is given. Otherwise a missing extension is
        /// taken from the format: "report" with format json becomes "report.json", while
        /// "report.dat" is kept as it is. The path is then made absolute, the file is overwritten
        /// and its path is printed. Any failure is logged with the full path, or with the raw name
        /// if the path could not be resolved, and then rethrown.
        /// </summary>
        private void Output(string output, string format, string result)
        {
            if (string.IsNullOrEmpty(output))
            {
                Console.Write(result);
                return;
            }

            string? outputPath = null;
            try
            {
                if (string.IsNullOrEmpty(Path.GetExtension(output)))
                {
                    // Use file extension if not specified but picked from format
                    string extension = format switch
                    {
                        "csv" => ".csv",
                        "json" => ".json",
                        "text" or "" => ".txt",
                        _ => throw new InvalidOperationException($"Invalid format specified: '{format}'")
                    };
                    output += extension;
                }
                outputPath = Path.GetFullPath(output);
                File.WriteAllText(outputPath, result);
                Console.WriteLine($"Output written to file: '{outputPath}'");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Could not write to file: '{OutputPath}'", outputPath ?? output);
                throw;
            }
        }

        /// <summary>
        /// Each row becomes one CSV record; CsvHelper handles quoting and escaping of the fields
        /// under the invariant culture.
        /// </summary>
        private string FormatAsCsv(IReadOnlyList<List<string>> rowsInput)
        {
            StringBuilder stringBuilder = new StringBuilder();
            using (StringWriter stringWriter = new StringWriter(stringBuilder))
            {
                using var csvwriter = new CsvWriter(stringWriter, CultureInfo.InvariantCulture, leaveOpen: false);
                foreach (var row in rowsInput)
                {
                    foreach (var item in row)
                    {
                        csvwriter.WriteField(item);
                    }
                    csvwriter.NextRecord();
                }
                // Flushing pushes buffered output into the StringBuilder before it is read.
                csvwriter.Flush();
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// The first row supplies the keys, and each later row becomes an object that maps header
        /// names to its values. For example, header [Sequence, Instance] and row [S1, default] give
        /// {"Sequence": "S1", "Instance": "default"}. The list must not be empty, and header names
        /// must be distinct for ToDictionary. Zip drops cells beyond the shorter of header and row.
        /// </summary>
        private string FormatAsJson(IReadOnlyList<List<string>> rowsInput)
        {
            var rowArray = rowsInput.ToArray();
            var header = rowArray[0];
            var output = rowArray.Skip(1).Select(row =>
                header.Zip(row, (key, value) => new { key, value })
                      .ToDictionary(a => a.key, a => a.value));

            return System.Text.Json.JsonSerializer.Serialize(output, new JsonSerializerOptions
            {
                WriteIndented = true
            });
        }

        /// <summary>
        /// Copies the name, instance and custom fields of each sequence into a SequenceLine. Each
        /// flag is set once any sequence has an active backfill or schedule; with no sequences,
        /// both flags stay false.
        /// </summary>
        private static (List<SequenceLine> SequenceLines, bool BackfillsPresent, bool ScheduledRunsPresent) ConvertToReportLines(Google.Protobuf.Collections.RepeatedField<SequenceRec> sequences)
        {
            var seqLines = new List<SequenceLine>();
            var backfillPresent = false;
            var scheduledRunsPresent = false;

            foreach (var seq in sequences)
            {
                var seqLine = new SequenceLine { SequenceName = seq.SequenceName, InstanceName = seq.InstanceName, CustomFields = seq.Customfields.ToArray() };

                // Currently a sequence may have zero or one active backfills
                foreach (var ab in seq.ActiveBackfills)
                {
                    seqLine.InstanceName = seq.InstanceName;
                    seqLine.ActiveBackfill = ab.Timestamp;
                    backfillPresent = true;
                }

                // A sequence may have zero or more active schedules
                foreach (var schedule in seq.ActiveSchedules)
                {
                    seqLine.InstanceName = seq.InstanceName;
                    // Each pass overwrites the previous one, so only the last active schedule is
                    // shown.
                    seqLine.ActiveSchedule = schedule;
                    scheduledRunsPresent = true;
                }

                seqLines.Add(seqLine);
            }

            return (seqLines, backfillPresent, scheduledRunsPresent);
        }

        /// <summary>
        /// Pads every cell to its column's widest value plus two, so columns line up with at least
        /// two spaces between them. Since the widths are column maxima, Truncate never shortens a
        /// cell here. For widths [8, 7], the row [Seq1, default] becomes "Seq1" padded to 10
        /// characters followed by "default" padded to 9.
        /// </summary>
        private static string FormatAsText(IReadOnlyList<List<string>> rows, int[] columnWidths)
        {
            var builder = new StringBuilder();

            foreach (var row in rows)
            {
                var rowOfValues = new List<(object Value, int colWidth)>();
                for (var iCol = 0; iCol < row.Count; iCol++)
                {
                    string field = row[iCol];
                    rowOfValues.Add((field, columnWidths[iCol] + 2));
                }

                builder.AppendLine(RowBuilder(rowOfValues));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Builds the header and one row per sequence, and tracks each column's widest value. With
        /// all, both field groups are forced on and every column is kept. Otherwise backfill and
        /// schedule columns appear only when the flags say such data exists, and the last-run
        /// columns are dropped.
        /// </summary>
        private (IReadOnlyList<List<string>> rows, int[] widths) GetRows(List<SequenceLine> seqLines, bool includeBackfillFields, bool includeScheduledRunFields, bool all)
        {
            if (all)
            {
                includeBackfillFields = true;
                includeScheduledRunFields = true;
            }

            var rows = new List<List<string>>();

            int[]? columnWidths = null;
            // The first row added fixes the column count, and a later row with more cells throws.
            // Every row widens the matching column widths to fit its cell lengths.
            void AddRow(List<string> row)
            {
                if (columnWidths == null)
                {
                    columnWidths = new int[row.Count];
                }

                if (columnWidths.Length < row.Count)
                {
                    throw new InvalidOperationException("Column count mismatch");
                }

                for (var i = 0; i < row.Count; i++)
                {
                    columnWidths[i] = Math.Max(columnWidths[i], row[i].Length);
                }

                rows.Add(row);
            }

            // Exactly eleven display names are required, one for each column index used below.
            if (Internal.list_header_display_names.Count != 11)
            {
                throw new InvalidOperationException($"Invalid number of columns in " + nameof(Internal.list_header_display_names));
            }

            // columns: 0-3
            var sequenceNameCol = Internal.list_header_display_names[0];
            var seqInstanceCol = Internal.list_header_display_names[1];
            var nameCol = Internal.list_header_display_names[2];
            var backfillTimestampCol = Internal.list_header_display_names[3];

            // Scheduled run columns: 4-10
            var scheduleNameCol = Internal.list_header_display_names[4];
            var scheduleStatusCol = Internal.list_header_display_names[5];
            var scheduleNextRunCol = Internal.list_header_display_names[6];
            var scheduleLastStatusCol = Internal.list_header_display_names[7];
            var scheduleLastStartedCol = Internal.list_header_display_names[8];
            var scheduleLastRunDurationCol = Internal.list_header_display_names[9];
            var scheduleLastRunTimestampCol = Internal.list_header_display_names[10];

            // Columns are later removed by value with List.Remove, which drops the first match, so
            // the display names must be distinct for the right column to go.
            var header = new List<string> { sequenceNameCol, seqInstanceCol, nameCol, backfillTimestampCol, scheduleNameCol, scheduleStatusCol, scheduleNextRunCol, scheduleLastStatusCol, scheduleLastStartedCol, scheduleLastRunDurationCol, scheduleLastRunTimestampCol };

            if (!includeBackfillFields)
            {
                header.Remove(backfillTimestampCol);
            }

            if (!includeScheduledRunFields)
            {
                header.Remove(scheduleNameCol);
                header.Remove(scheduleLastStatusCol);
                header.Remove(scheduleNextRunCol);
                header.Remove(scheduleLastStartedCol);
                header.Remove(scheduleLastRunDurationCol);
                header.Remove(scheduleLastRunTimestampCol);
            }
            else if (!all)
            {
                header.Remove(scheduleLastStatusCol);
                header.Remove(scheduleLastStartedCol);
                header.Remove(scheduleLastRunDurationCol);
                header.Remove(scheduleLastRunTimestampCol);
            }

            // With neither backfills nor schedules, the header ends up empty and is not added.
            // Each data row then holds just the sequence name and an empty status cell.
            bool skipped = !includeBackfillFields && !includeScheduledRunFields;
            if (skipped)
            {
                header.Remove(sequenceNameCol);
                header.Remove(seqInstanceCol);
                header.Remove(nameCol);
                header.Remove(scheduleStatusCol);
            }

            //Avoid adding all columns are skipped.
            if (header.Count > 0)
            {
                // Always add the header, regardless the include parameters.
                AddRow(header);
            }

            foreach (var seqLine in seqLines)
            {
                //Don't add any columns if there's no support backfill or scheduled run
                //If backfill running, show only running backfill
                //If schedulerun running, show only scheduled run info
                var simStatus = seqLine.CustomFields.SingleOrDefault(item => item.FieldName.Equals("SimStatus", StringComparison.OrdinalIgnoreCase))?.FieldValue ?? string.Empty;
                // The header variable is reused to build each data row, whose cells follow the
                // same order as the header.
                header = new List<string> { seqLine.SequenceName };

                // If no columns should be skipped, add the instance name or default, and the status
                if (!skipped)
                {
                    // A sequence without an instance name is shown as "default".
                    header.Add(seqLine.InstanceName ?? "default");
                    header.Add(simStatus);
                }

                if (includeBackfillFields)
                {
                    header.Add(seqLine.ActiveBackfill ?? string.Empty);
                }

                if (includeScheduledRunFields)
                {
                    header.Add(seqLine.ActiveSchedule == null ? string.Empty : seqLine.ActiveSchedule.ScheduleName);
                }

                // The status cell is always added. It shows "Running" when a backfill is shown and
                // active, otherwise the schedule's run status when schedules are shown, otherwise
                // nothing. A sequence with both shows "Running".
                header.Add(includeBackfillFields && seqLine.ActiveBackfill != null
                                ? "Running" : includeScheduledRunFields && (seqLine.ActiveSchedule != null)
                                ? seqLine.ActiveSchedule.RunStatus.ToString() : string.Empty);

                if (includeScheduledRunFields)
                {
                    var nextRun = string.Empty;
                    string lastRunStatus = string.Empty;
                    string lastActualStarttimeValue = string.Empty;
                    string lastRunDuration = string.Empty;
                    string lastRunTimestamp = string.Empty;

                    if (seqLine.ActiveSchedule != null)
                    {
                        // Protobuf timestamps are converted to local time and written as
                        // yyyy-MM-dd HH:mm in the current culture.
                        nextRun = seqLine.ActiveSchedule.NextRun.ToDateTimeOffset().ToLocalTime().ToString(DateTimeFmt_TextSortable, CultureInfo.CurrentCulture);
                        if (all)
                        {
                            // A last status of None is shown as an empty cell.
                            lastRunStatus = seqLine.ActiveSchedule.LastActualStatus == ScriptRunStatus.None ? string.Empty : seqLine.ActiveSchedule.LastActualStatus.ToString();
                            lastActualStarttimeValue = seqLine.ActiveSchedule.LastActualRunStarttime.ToDateTimeOffset().ToLocalTime().ToString(DateTimeFmt_TextSortable, CultureInfo.CurrentCulture);
                            // Duration is the end time minus the start time, formatted as
                            // hh:mm:ss.fff; for example, 90.5 seconds gives 00:01:30.500. The days
                            // component is not part of this format.
                            lastRunDuration = (seqLine.ActiveSchedule.LastActualRunEndtime.ToDateTime() - seqLine.ActiveSchedule.LastActualRunStarttime.ToDateTime()).ToString(TimespanFmt, CultureInfo.CurrentCulture);
                            lastRunTimestamp = seqLine.ActiveSchedule.LastActualTimestamp.ToDateTimeOffset().ToLocalTime().ToString(DateTimeFmt_TextSortable, CultureInfo.CurrentCulture);
                        }
                    }

                    //NextRun
                    header.Add(nextRun);

                    if (all)
                    {
                        header.Add(lastRunStatus);
                        header.Add(lastActualStarttimeValue);
                        header.Add(lastRunDuration);
                        header.Add(lastRunTimestamp);
                    }
                }

                AddRow(header);
            }

            // columnWidths stays null when no row was added, which FormatAsText tolerates because
            // it then has no rows to format.
            return (rows, columnWidths);
        }

        /// <summary>
        /// Appends each field truncated and then padded to its column width, so every cell takes
        /// exactly that many characters.
        /// </summary>
        public static string RowBuilder(IList<(object Field, int ColumnWidth)> fields) =>
            fields.Aggregate(new StringBuilder(), (sb, f) => sb.Append(f.Field.ToString()!.Truncate(f.ColumnWidth).PadRight(f.ColumnWidth))).ToString();
    }

    static class StringExtension
    {
        /// <summary>
        /// Values longer than maxChars keep their first maxChars - 1 characters plus an ellipsis,
        /// so the result is exactly maxChars long; for example, "Sequence" with 5 gives "Sequ…".
        /// For such values maxChars must be at least 1, because Substring throws on a negative
        /// length.
        /// </summary>
        public static string Truncate(this string value, int maxChars)
        {
            if (value.Length > maxChars)
            {
                const string Ellipsis = "…"; // Expects font that has '…' 
                return value.Substring(0, maxChars - 1) + Ellipsis;
            }
            else
            {
                return value;
            }
        }
    }
}
