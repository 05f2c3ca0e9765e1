/*
 * Runs one event of a sequence script for the script host service. RunSequenceDirectly combines
 * imports and references from settings with the defaults, then asks the service for an OuterState,
 * supplying MakeScript (which runs the script file through ScriptRunner with a Global object) to
 * build it. InvokeEvent then calls the event on that state. Both steps raise the service's
 * ScriptCallNesting and move the process current directory to the sequence folder, restoring both
 * afterwards. Cancellation yields a null result, timeouts are counted across runs against a
 * restart limit, and other exceptions left in the state are logged by HandleErrors.
 */
using Microsoft.CodeAnalysis.Scripting;
using RtsTaskCommon;
using RtsTaskSupport;
using Serilog;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Shared;
using System;
using System.Collections.Generic;
using System.Composition;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace ScriptHost
{
    [Export, Shared]
    public class SequenceRunner
    {
        /// <summary>
        /// Read through LoggerSession on every access, so it follows whatever session
        /// loggerUtilities currently holds.
        /// </summary>
        private ILogger Log { get => loggerUtilities.LoggerSession.Log; }
        public CommonContext ctx;
        private readonly InternalSettingsService internalSettingsService;
        private readonly RtsSettingsService rtsSettingsService;
        private InternalSettings Internal { get => internalSettingsService.InternalSettings; }
        public IExternalDependencies ex;
        private readonly LoggerUtilities loggerUtilities;
        private readonly DiagnosticsState diagnosticsState;
        private readonly Resolver resolver;
        /// <summary>
        /// Created on first use with the apiOptions current at that moment and kept afterwards, so
        /// Initiliaze must run before the first script is built.
        /// </summary>
        private ScriptRunner ScriptRunner { get => scriptRunner ??= new ScriptRunner(resolver, new Host().SetApiOptions(apiOptions)); }
        private IDictionary<string, string> apiOptions;
        private ScriptRunner scriptRunner;
        /// <summary>
        /// Static, so the count is shared by all SequenceRunner instances; it is reset by any run
        /// that does not end in a TimeoutException.
        /// </summary>
        private static int consecutiveTimeoutExceptions = 0;
        private string seqRunInfoFormatted = string.Empty;
        /// <summary>
        /// These three folder paths are read from settings on the first MakeScript call and reused
        /// after that.
        /// </summary>
        private string sequencesFullPathCache;
        private string sequencesLibFullPathCache;
        private string logsFolderCache;

        [ImportingConstructor]
        public SequenceRunner(CommonContext ctx,
            InternalSettingsService internalSettingsService, RtsSettingsService rtsSettingsService,
            IExternalDependencies ex, LoggerUtilities logUtil, DiagnosticsState diagnosticsState)
        {
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.rtsSettingsService = rtsSettingsService;
            this.ex = ex;
            loggerUtilities = logUtil;
            this.diagnosticsState = diagnosticsState;
            // Empty lists here, because the defaults are added in BuildResolvedReferenceList
            // rather than by the resolver.
            resolver = new Resolver(Array.Empty<string>(), Array.Empty<string>());
        }

        internal void Initiliaze(IDictionary<string, string> apiOptions)
        {
            this.apiOptions = apiOptions;
        }

        /// <summary>
        /// Returns (null, null) when the service gives no outer state, when the event was canceled,
        /// or when the consecutive timeout limit is reached. Otherwise it returns the state after
        /// the event together with its OuterState.
        /// </summary>
        internal (ScriptState<object> scriptState, OuterState outerState) 
            RunSequenceDirectly(RtsScriptHostSvcImpl svc, string sequence_name, string histTimestamp, Simcentralrts.ScriptEvent scriptEvent, RtsTaskSupport.ClientUpdater clientUpdater)
        {
            // Kept in a field so logging in the other methods, including HandleErrors, can name
            // the sequence, timestamp and event of the current run.
            seqRunInfoFormatted = $"sequence: {sequence_name}, histTimestamp: '{histTimestamp}', eventName: {scriptEvent}";

            diagnosticsState.Set(nameof(RunSequenceDirectly), "Enter: {0}", seqRunInfoFormatted);
            var references = rtsSettingsService.RtsSettings.csx_autoreferences;
            var imports = rtsSettingsService.RtsSettings.csx_autoimports;
            var sequenceslib_folderpath = rtsSettingsService.GetSequencesLibFullPath();
            var sequenceDirPath = rtsSettingsService.GetSequenceFullDirPath(sequence_name);
            // Every sequence uses the same script file name, taken from internal settings and
            // joined to the sequence folder.
            string scriptPath = Path.Combine(sequenceDirPath, Internal.cycle_script_name);

            var paths = BuildResolvedReferenceList(ctx, references, imports, sequenceDirPath);
            var resolvedReferences = paths.resolvedReferences;
            var combinedImports = paths.imports; 
            var refDirs = paths.refDirs;

            // MakeScript is supplied as a factory; when the service calls it, it builds the script
            // and records the Exit diagnostic itself.
            var outerState = svc.GetOrMakeOuterScriptState(svc, scriptPath, histTimestamp, clientUpdater, scriptEvent,
                () => {
                    var result = MakeScript(ctx, sequenceDirPath, scriptPath, svc, sequence_name,
                        resolvedReferences, combinedImports, refDirs, new List<string> { sequenceslib_folderpath });
                    diagnosticsState.Set(nameof(RunSequenceDirectly), "Exit: {0}", seqRunInfoFormatted);
                    return result;
                });

            if (outerState == null)
            {
                diagnosticsState.Set(nameof(RunSequenceDirectly), "Exit: {0}", seqRunInfoFormatted);
                return (null, null);
            }
            ScriptState<object> scriptState = InvokeEvent(ctx, svc, outerState, sequenceDirPath, scriptPath, scriptEvent);

            if (scriptState == null)
            {
                diagnosticsState.Set(nameof(RunSequenceDirectly), "Exit: {0}", seqRunInfoFormatted);
                return (null, null);
            }

            if (scriptState.Exception is TimeoutException e)
            {
                Log.Information("RunSequenceDirectly - Timeout: Current consecutiveTimeoutExceptions: {0}", consecutiveTimeoutExceptions);
                // The post-increment compares the old count. With a limit of 3, the first three
                // consecutive timeouts pass (0, 1, 2), and the fourth returns (null, null),
                // skipping HandleErrors.
                if (consecutiveTimeoutExceptions++ >= Internal.restart_after_consecutive_timeouts)
                {
                    Log.Warning("RunSequenceDirectly - reached restart_after_consecutive_timeouts: {0}", consecutiveTimeoutExceptions);
                    return (null, null);
                }
            }
            else
            {
                consecutiveTimeoutExceptions = 0;
            }

            // Errors other than the limit case are logged, but the state is still returned to the
            // caller.
            HandleErrors(ctx, svc, scriptState.Exception);

            diagnosticsState.Set(nameof(RunSequenceDirectly), "Exit: {0}", seqRunInfoFormatted);
            return (scriptState, outerState);
        }

        /// <summary>
        /// Settings imports come first, and Distinct drops any duplicates with the defaults. The
        /// search folders are the sequence folder, the folder from Common.GetBinDirectory and the
        /// current directory; the HashSet removes repeats when two of them coincide. References
        /// that cannot be found are written to standard error and left out rather than failing the
        /// run.
        /// </summary>
        private (IList<string> resolvedReferences, IList<string> imports, IList<string> refDirs)
            BuildResolvedReferenceList(CommonContext ctx, IList<string> references, IList<string> imports, string sequenceDirPath)
        {
            var combinedImports = imports
                .Concat(ScriptRunnerDefaults.GetCommonImports())
                .Distinct()
                .ToList();

            var refDirs = (new HashSet<string>
            {
                sequenceDirPath,
                Common.GetBinDirectory(),
                Directory.GetCurrentDirectory()
            })
            .ToList();

            var referencesArg = references
                .Concat(ScriptRunnerDefaults.GetCommonReferences());

            var (resolvedReferences, unResolvedReferences) = resolver.ResolveReferences(referencesArg, refDirs);
            foreach (var reference in unResolvedReferences)
            {
                Console.Error.WriteLine("Assembly not found: {0}", reference);
            }

            return (resolvedReferences, combinedImports, refDirs);
        }

        private OuterState MakeScript(CommonContext ctx, string sequenceDirPath,
            string scriptPath, RtsScriptHostSvcImpl svc,
            string sequence_name, IList<string> resolvedReferences,
            IList<string> imports,
            IList<string> refDirs, IList<string> scriptLoadDirs)
        {
            // Saved so the finally block can undo the directory switch that lets the script use
            // paths relative to its sequence folder.
            string origCurDir = Directory.GetCurrentDirectory();
            try
            {
                sequencesFullPathCache ??= rtsSettingsService.GetSequencesFullPath();
                sequencesLibFullPathCache ??= rtsSettingsService.GetSequencesLibFullPath();
                logsFolderCache ??= rtsSettingsService.GetLogsFolder();
                svc.ScriptCallNesting++;
                Directory.SetCurrentDirectory(sequenceDirPath);
                var global = new Global(svc, sequence_name,
                    sequenceDirPath, sequencesFullPathCache, sequencesLibFullPathCache, logsFolderCache, apiOptions);

                diagnosticsState.Set("Script Global context", "Enter.  sequenceName {0}", sequence_name);
                // The e => true handler keeps runtime exceptions inside the returned state instead
                // of throwing them.
                ScriptState<object> scriptState = ScriptRunner.RunScript(
                    scriptPath, globalsType: typeof(Global), globals: global,
                    errorHandler: e => true,
                    resolvedReferences, imports, refDirs, scriptLoadDirs,
                    svc.ScriptCancellationTokenSource.Token).ScriptState;

                return new OuterState
                {
                    ScriptState = scriptState,
                    Global = global,
                    LastWriteTime = File.GetLastWriteTime(scriptPath)
                };
            }
            catch (OperationCanceledException oce)
            {
                Log.Debug("MakeScript - Operation canceled normally: {0}", seqRunInfoFormatted);
                return null;
            }
            catch (AggregateException e)
            {
                try
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                catch (OperationCanceledException oce)
                {
                    Log.Debug("MakeScript - Operation canceled normally: {0}", seqRunInfoFormatted);
                }
                return null;
            }
            catch (Exception e)
            {
                loggerUtilities.LogException(e, $"Exception creating script '{scriptPath}', {seqRunInfoFormatted}");
                throw;
            }
            finally
            {
                diagnosticsState.Set("Script Global context", "Exit.  sequenceName {0}", sequence_name);
                // Nesting and directory are restored even on failure, so a later call starts from
                // the previous values.
                svc.ScriptCallNesting--;
                Directory.SetCurrentDirectory(origCurDir);
            }
        }

        private ScriptState<object> InvokeEvent(CommonContext ctx,
            RtsScriptHostSvcImpl svc, OuterState outerState, string sequenceDirPath,
            string scriptPath, Simcentralrts.ScriptEvent scriptEvent)
        {
            ScriptState<object> scriptState = outerState.ScriptState;

            string origCurDir = Directory.GetCurrentDirectory();
            try
            {
                svc.ScriptCallNesting++;
                Directory.SetCurrentDirectory(sequenceDirPath);

                diagnosticsState.Set("InvokeEvent.ContinueWithAsync", "Enter.  sequenceName {0}, event {1}, timeStamp: {2}",
                    outerState.Global.SequenceName, scriptEvent, outerState.Global.HistTimestamp);
                // The event's string form followed by () is compiled as a new submission on the
                // existing state, so it calls a method of that name defined by the script. The
                // service's cancellation token can stop it.
                var r = scriptState.ContinueWithAsync(scriptEvent + "()", null, e => true, svc.ScriptCancellationTokenSource.Token).Result;
                return r;
            }
            catch (OperationCanceledException oce)
            {
                Log.Debug("InvokeEvent - Operation canceled normally: {0}", seqRunInfoFormatted);
                return null;
            }
            catch (AggregateException e)
            {
                try
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                catch (OperationCanceledException oce)
                {
                    Log.Debug("InvokeEvent - Operation canceled normally: {0}", seqRunInfoFormatted);
                }
                return null;
            }
            catch (Exception e)
            {
                loggerUtilities.LogException(e, $"Exception running script '{scriptPath}', {seqRunInfoFormatted}");
                throw;
            }
            finally
            {
                diagnosticsState.Set("InvokeEvent.ContinueWithAsync", "Exit.  sequenceName {0}, event {1}, timeStamp: {2}",
                    outerState.Global.SequenceName, scriptEvent, outerState.Global.HistTimestamp);
                svc.ScriptCallNesting--;
                Directory.SetCurrentDirectory(origCurDir);
            }
        }

        /// <summary>
        /// Does nothing for null. An AggregateException is flattened so nested ones are logged leaf
        /// by leaf, and Handle returns true for each, so none is rethrown. Any other exception is
        /// logged once.
        /// </summary>
        internal void HandleErrors(CommonContext ctx, RtsScriptHostSvcImpl svc, Exception exception)
        {
            if (exception == null)
                return;

            Log.Error(exception, "SequenceRunner.HandleErrors, {0}", seqRunInfoFormatted);

            // The APS exit check only adds a log line; handling continues the same way.
            if (svc.HasApsExited())
            {
                Log.Error("APS Status: SequenceRunner.HandleErrors - APS has exited, {0}", seqRunInfoFormatted);
            }

            diagnosticsState.Set(nameof(HandleErrors), "Exception: {0}", exception.Message);
            if (exception is AggregateException aggregateException)
            {
                diagnosticsState.Set(nameof(HandleErrors), "Exception: {0}", aggregateException.Message);
                aggregateException.Flatten().Handle(e =>
                {
                    diagnosticsState.Set(nameof(HandleErrors), "Exception: {0}", e.Message);
                    ProcessException(e);
                    return true; // We've handled these exceptions by logging them.
                });
            }
            else
            {
                diagnosticsState.Set(nameof(HandleErrors), "Exception: {0}", exception);
                ProcessException(exception);
            }
            diagnosticsState.Set(nameof(HandleErrors), "Exception: {0}", exception);
        }

        /// <summary>
        /// Each processed exception is logged with the current run's sequence, timestamp and event
        /// text.
        /// </summary>
        private void ProcessException(Exception e)
        {
            loggerUtilities.LogException(e, seqRunInfoFormatted);
        }
    }
}
