using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixvoto.Utilities.ChromePlatform
{
    /// <summary>Joins the trace files of a folder (client and server) into one trace.</summary>
    public static class ChromeCombiner
    {
        /// <summary>The events of every trace file in the folder (<see cref="ChromeTracer.FilePattern"/>), in time order.</summary>
        public static Task<ChromeTrace> CombineFiles(string folder)
        {
            return Task.Run(() =>
            {
                var events = Directory.GetFiles(folder, ChromeTracer.FilePattern)
                    .SelectMany(file => Read(file))
                    .OrderBy(e => (long?)e["ts"] ?? 0);
                return new ChromeTrace(new JArray(events));
            });
        }

        private static JArray Read(string file)
        {
            // A trace that is still being written has no closing bracket.
            string text;
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                text = reader.ReadToEnd().Trim();
            }

            if (text.Length == 0)
            {
                return new JArray();
            }

            return JArray.Parse(text.EndsWith("]") ? text : text.TrimEnd(',') + "]");
        }
    }

    /// <summary>A trace's events.</summary>
    public sealed class ChromeTrace
    {
        public ChromeTrace(JArray events)
        {
            Events = events;
        }

        public JArray Events { get; }

        public void WriteTrace(string fileName) => File.WriteAllText(fileName, Events.ToString());
    }
}
