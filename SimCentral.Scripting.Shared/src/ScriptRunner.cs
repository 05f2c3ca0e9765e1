using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace SimCentral.Scripting.Shared
{
    /// <summary>
    /// What a script run gave: its state, which later code can continue from.
    /// </summary>
    public class ScriptRunResult
    {
        public ScriptRunResult(ScriptState<object> scriptState)
        {
            ScriptState = scriptState;
        }

        public ScriptState<object> ScriptState { get; }
    }

    /// <summary>
    /// Compiles and runs C# scripts (.csx) with Roslyn scripting; #r and #load work as in csi.
    /// </summary>
    public class ScriptRunner
    {
        /// <summary>
        /// Framework assemblies every script references, so the common imports resolve.
        /// </summary>
        private static readonly string[] FrameworkReferences =
            { "System", "System.Core", "System.Data", "System.Drawing", "System.Xml", "System.Xml.Linq", "Microsoft.CSharp" };

        private readonly Resolver resolver;
        private readonly Host host;

        public ScriptRunner(Resolver resolver, Host host)
        {
            this.resolver = resolver;
            this.host = host;
        }

        /// <summary>
        /// #r looks in refDirs and then the runtime's folder, as the Resolver does, and #load in
        /// loadDirs; both also take paths relative to filePath's folder (the current directory when
        /// filePath is null).
        /// </summary>
        public ScriptOptions GetBaseOptions(IList<string> references, IList<string> imports, IList<string> refDirs, IList<string> loadDirs, string filePath)
        {
            return ScriptOptions.Default
                .WithFilePath(filePath)
                .WithReferences(FrameworkReferences.Concat(references))
                .WithImports(imports)
                .WithMetadataResolver(ScriptMetadataResolver.Default.WithSearchPaths(refDirs.Append(RuntimeEnvironment.GetRuntimeDirectory())).WithBaseDirectory(Directory.GetCurrentDirectory()))
                .WithSourceResolver(new SourceFileResolver(loadDirs, Directory.GetCurrentDirectory()));
        }

        /// <summary>
        /// Runs the script file to its end. A compilation error throws CompilationErrorException;
        /// an exception in the script that errorHandler accepts is kept in the state instead.
        /// </summary>
        public ScriptRunResult RunScript(string scriptPath, Type globalsType, object globals, Func<Exception, bool> errorHandler,
            IList<string> references, IList<string> imports, IList<string> refDirs, IList<string> loadDirs, CancellationToken cancellationToken)
        {
            return new ScriptRunResult(Start(scriptPath, globalsType, globals, errorHandler, references, imports, refDirs, loadDirs, cancellationToken).Result);
        }

        /// <summary>
        /// Runs a script file given on the command line, with the host as its globals: scripts[0]
        /// is the file, the rest are its arguments (Host.GetArguments). Compilation errors are
        /// written to the error output; they, or a value the script sets with SetHostReturnValue,
        /// end the process with a non-zero exit code.
        /// </summary>
        public async Task ExplicitRun(bool printReturnValue, bool catchExceptions, string references, string imports, string libs, string[] scripts)
        {
            string scriptPath = Path.GetFullPath(scripts[0]);
            host.SetScript(scriptPath, scripts.Skip(1).ToList());
            var (resolvedReferences, resolvedImports, refDirs, _) = resolver.ResolveRefsAndImports(references, imports, libs, Path.GetDirectoryName(scriptPath));

            try
            {
                ScriptState<object> state = await Start(scriptPath, typeof(Host), host, catchExceptions ? ReportException : null,
                    resolvedReferences, resolvedImports, refDirs, refDirs, CancellationToken.None).ConfigureAwait(false);
                if (printReturnValue && state.ReturnValue != null)
                {
                    Console.WriteLine(state.ReturnValue);
                }
            }
            catch (CompilationErrorException e)
            {
                foreach (Diagnostic diagnostic in e.Diagnostics)
                {
                    Console.Error.WriteLine(diagnostic);
                }
                host.SetHostReturnValue(1);
            }

            if (host.ReturnValue != 0)
            {
                Environment.Exit(host.ReturnValue);
            }
        }

        private Task<ScriptState<object>> Start(string scriptPath, Type globalsType, object globals, Func<Exception, bool> errorHandler,
            IList<string> references, IList<string> imports, IList<string> refDirs, IList<string> loadDirs, CancellationToken cancellationToken)
        {
            host.SetScript(scriptPath, null);
            ScriptOptions options = GetBaseOptions(references, imports, refDirs, loadDirs, scriptPath);
            return CSharpScript.Create(File.ReadAllText(scriptPath), options, globalsType)
                .RunAsync(globals, errorHandler, cancellationToken);
        }

        private static bool ReportException(Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return true;
        }
    }
}
