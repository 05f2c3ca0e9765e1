using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace SimCentral.Scripting.Shared
{
    /// <summary>
    /// Finds the assemblies a script references and gathers the namespaces it imports: the
    /// caller's own first, then the common ones given at construction.
    /// </summary>
    public class Resolver
    {
        private readonly IList<string> commonReferences;
        private readonly IList<string> commonImports;

        public Resolver(IList<string> commonReferences, IList<string> commonImports)
        {
            this.commonReferences = commonReferences;
            this.commonImports = commonImports;
        }

        /// <summary>
        /// A reference is a path, or a file name looked up in each directory and then in the
        /// runtime's own folder (the framework assemblies); it resolves to its full path.
        /// </summary>
        public (IList<string> resolved, IList<string> unresolved) ResolveReferences(IEnumerable<string> references, IList<string> refDirs)
        {
            var resolved = new List<string>();
            var unresolved = new List<string>();
            foreach (string reference in references)
            {
                string path = refDirs.Append(RuntimeEnvironment.GetRuntimeDirectory())
                    .Select(dir => Path.GetFullPath(Path.Combine(dir, reference)))
                    .FirstOrDefault(File.Exists);
                if (path == null)
                {
                    unresolved.Add(reference);
                }
                else if (!resolved.Contains(path))
                {
                    resolved.Add(path);
                }
            }
            return (resolved, unresolved);
        }

        /// <summary>
        /// Takes the semicolon-delimited lists of the command line. References are looked up in
        /// the libs directories, then the base directory, the program's folder and the current
        /// directory; each one not found is reported and makes isError true.
        /// </summary>
        public (IList<string> references, IList<string> imports, List<string> refDirs, bool isError)
            ResolveRefsAndImports(string references, string imports, string libs, string baseDirectory)
        {
            var refDirs = Split(libs)
                .Concat(new[] { baseDirectory, AppDomain.CurrentDomain.BaseDirectory, Directory.GetCurrentDirectory() })
                .Where(dir => !string.IsNullOrEmpty(dir))
                .Distinct()
                .ToList();

            var (resolved, unresolved) = ResolveReferences(Split(references).Concat(commonReferences), refDirs);
            foreach (string reference in unresolved)
            {
                Console.Error.WriteLine("Assembly not found: {0}", reference);
            }

            return (resolved, Split(imports).Concat(commonImports).Distinct().ToList(), refDirs, unresolved.Count > 0);
        }

        private static IEnumerable<string> Split(string list)
        {
            return (list ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
        }
    }
}
