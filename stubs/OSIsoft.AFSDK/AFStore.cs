// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll): where the AF servers and PI Data Archive
// servers it talks to keep their data here. The folder named by the environment variable
// OSISOFT_AF_STORE holds
//   AF/<AF server>/<database>.xml   an AF database: nested <Element Name=".."> elements, each with
//                                   <Attribute Name=".." Type="Double" UOM=".." DisplayUOM=".."
//                                   PIPoint="<PI server>\<point>"> attributes (Type is a System
//                                   type name, Double when left out; attributes may nest)
//   PI/<PI server>/<point>.csv      a PI point's recorded values, one "time,value[,status]" a line
//                                   (ISO 8601 time, UTC when it has no zone; invariant number;
//                                   status Good, Bad or Questionable, Good when left out); an
//                                   empty file is a point without values
// Every call reads the files anew, and writes go to them at once. Names are matched ignoring case.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OSIsoft.AF
{
    internal static class AFStore
    {
        public const string RootVariable = "OSISOFT_AF_STORE";

        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(RootVariable);
                if (string.IsNullOrEmpty(root))
                {
                    throw new InvalidOperationException(RootVariable + " does not name the folder of the AF store.");
                }

                if (!Directory.Exists(root))
                {
                    throw new DirectoryNotFoundException("The AF store folder " + root + " does not exist.");
                }

                return root;
            }
        }

        public static IEnumerable<string> Folders(params string[] path)
        {
            string folder = Path.Combine(new[] { Root }.Concat(path).ToArray());
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase) : Enumerable.Empty<string>();
        }

        /// <summary>The entry of <paramref name="entries"/> whose file name (less extension) is <paramref name="name"/>, or null.</summary>
        public static string Find(IEnumerable<string> entries, string name, bool withoutExtension = false)
        {
            return entries.FirstOrDefault(e => string.Equals(withoutExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase));
        }

        public static DateTime ParseTime(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        public static string FormatTime(DateTime utc)
        {
            return utc.ToString("yyyy-MM-ddTHH:mm:ss.FFFFFFFZ", CultureInfo.InvariantCulture);
        }
    }
}
