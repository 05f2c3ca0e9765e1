// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll), namespace OSIsoft.AF.PI: PI Data Archive
// servers and their points, whose recorded values are the store's PI/<server>/<point>.csv files
// (see AFStore), and the errors the PI servers report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.PI
{
    public class PIServer
    {
        internal PIServer(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>A point of a PI Data Archive server, holding recorded values.</summary>
    public class PIPoint
    {
        private readonly string file;

        private PIPoint(PIServer server, string file)
        {
            Server = server;
            this.file = file;
            Name = Path.GetFileNameWithoutExtension(file);
        }

        public string Name { get; }

        public PIServer Server { get; }

        /// <summary>The point at "server\point"; throws a <see cref="PIException"/> when there is none.</summary>
        internal static PIPoint FindPIPoint(string path)
        {
            string[] parts = path.TrimStart('\\').Split(new[] { '\\' }, 2);
            string serverFolder = AFStore.Find(AFStore.Folders("PI"), parts[0]);
            if (serverFolder == null)
            {
                throw new PIException("PI server '" + parts[0] + "' not found.");
            }

            string pointFile = parts.Length == 2 ? AFStore.Find(Directory.GetFiles(serverFolder, "*.csv"), parts[1], true) : null;
            if (pointFile == null)
            {
                throw new PIException("PI point '" + path + "' not found.");
            }

            return new PIPoint(new PIServer(Path.GetFileName(serverFolder)), pointFile);
        }

        /// <summary>The recorded values in time order, as values of <paramref name="attribute"/>.</summary>
        internal List<AFValue> RecordedValues(AFAttribute attribute)
        {
            var values = new List<AFValue>();
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
            {
                string[] fields = line.Split(',').Select(f => f.Trim()).ToArray();
                string status = fields.Length > 2 ? fields[2] : "Good";
                values.Add(new AFValue
                {
                    Attribute = attribute,
                    PIPoint = this,
                    UOM = attribute?.SourceUOM,
                    Timestamp = AFStore.ParseTime(fields[0]),
                    Value = double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : fields[1],
                    IsGood = !status.Equals("Bad", StringComparison.OrdinalIgnoreCase),
                    Questionable = status.Equals("Questionable", StringComparison.OrdinalIgnoreCase)
                });
            }

            return values.OrderBy(v => v.Timestamp.UtcTime).ToList();
        }

        /// <summary>Records the value, in place of one recorded at the same time.</summary>
        internal void ReplaceValue(AFValue value)
        {
            List<AFValue> values = RecordedValues(null);
            values.RemoveAll(v => v.Timestamp.UtcTime == value.Timestamp.UtcTime);
            values.Add(value);
            Write(values);
        }

        /// <summary>
        /// Deletes the values recorded in the time range (both ends included) and records the
        /// values given in their place; null, as no value fails.
        /// </summary>
        public AFErrors<AFValue> ReplaceValues(AFTimeRange timeRange, IList<AFValue> values)
        {
            Write(RecordedValues(null).Where(v => v.Timestamp.UtcTime < timeRange.StartTime.UtcTime || v.Timestamp.UtcTime > timeRange.EndTime.UtcTime).Concat(values));
            return null;
        }

        private void Write(IEnumerable<AFValue> values)
        {
            File.WriteAllLines(file, values.OrderBy(v => v.Timestamp.UtcTime).Select(v => string.Join(",",
                AFStore.FormatTime(v.Timestamp.UtcTime),
                v.Value is double number ? number.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v.Value, CultureInfo.InvariantCulture),
                v.Status.ToString())));
        }
    }

    public enum PIPageType
    {
        TagCount
    }

    /// <summary>
    /// How many points a batch call sends to a PI server at a time. The store is read at once,
    /// so here it changes nothing.
    /// </summary>
    public class PIPagingConfiguration
    {
        public PIPagingConfiguration(PIPageType pageType, int pageSize)
        {
        }
    }

    /// <summary>An error that a PI server reports.</summary>
    public class PIException : Exception
    {
        public PIException(string message)
            : base(message)
        {
        }
    }
}
