// Stand-in for the RTS web UI's log database (see Program.cs): one CSV file of log records
// (Timestamp, Level, Source, Message), kept in time order. Import adds the records of a CSV file,
// or of every *.csv file of a folder; export writes the records of a time range to a CSV file, and
// purge does the same and then removes them from the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using Simcentralrts;

namespace RtsWebUI
{
    internal sealed class LogStore
    {
        public class LogRecord
        {
            public DateTimeOffset Timestamp { get; set; }

            public string Level { get; set; }

            public string Source { get; set; }

            public string Message { get; set; }
        }

        private readonly string path;
        private readonly object sync = new object();

        public LogStore(string path)
        {
            this.path = path;
        }

        public IEnumerable<TextResult> Import(string filepath)
        {
            string[] files = Directory.Exists(filepath) ? Directory.GetFiles(filepath, "*.csv")
                : File.Exists(filepath) ? new[] { filepath }
                : throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "No file or folder '{0}'", filepath));
            var results = new List<TextResult>();
            lock (sync)
            {
                List<LogRecord> records = Read(path);
                int before = records.Count;
                foreach (string file in files)
                {
                    List<LogRecord> imported = Read(file);
                    records.AddRange(imported);
                    results.Add(Result(ResultType.ResultInfo, "{0} records read from '{1}'", imported.Count, file));
                }
                Write(path, records.OrderBy(r => r.Timestamp));
                results.Add(Result(ResultType.ResultCompleted, "{0} records imported", records.Count - before));
            }
            return results;
        }

        /// <summary>
        /// Writes the records from..to (both included) to filepath; with remove they leave the store.
        /// </summary>
        public IEnumerable<TextResult> Export(string filepath, DateTimeOffset from, DateTimeOffset to, bool remove)
        {
            lock (sync)
            {
                List<LogRecord> records = Read(path);
                List<LogRecord> selected = records.Where(r => r.Timestamp >= from && r.Timestamp <= to).ToList();
                Write(filepath, selected);
                if (remove)
                {
                    Write(path, records.Except(selected));
                }
                return new[] { Result(ResultType.ResultCompleted, "{0} records {1} '{2}'", selected.Count, remove ? "purged, saved to" : "exported to", filepath) };
            }
        }

        private static List<LogRecord> Read(string file)
        {
            if (!File.Exists(file))
            {
                return new List<LogRecord>();
            }
            using var reader = new StreamReader(file);
            using var csv = new CsvReader(reader, CultureInfo.InvariantCulture);
            return csv.GetRecords<LogRecord>().ToList();
        }

        private static void Write(string file, IEnumerable<LogRecord> records)
        {
            using var writer = new StreamWriter(file);
            using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
            csv.WriteRecords(records);
        }

        private static TextResult Result(ResultType type, string format, params object[] args)
            => new TextResult { ReplyMessage = string.Format(CultureInfo.InvariantCulture, format, args), ReplyStatus = type };
    }
}
