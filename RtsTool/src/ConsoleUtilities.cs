/*
 * Runs a command delegate under one error policy, prints its message in a color matching its
 * status, and sets a failing process exit code on errors. As a shared MEF part it imports
 * CommonContext, for the initialization check, and LoggerUtilities, for logging. ReportTextResult
 * separately maps a server text reply onto a log level.
 */
using System;
using System.Composition;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using RtsTaskCommon;
using Serilog;
using Simcentralrts;
using SimCentral.Rts.Shared.Logging;

namespace RtsTool {
    [Export]
    [Shared]
    internal class ConsoleUtilities {
        private readonly CommonContext ctx;
        private readonly LoggerUtilities loggerUtilities;

        /// <summary>
        /// The getter reads LoggerSession on every access, so it always logs through whichever
        /// session is current at the time of the call.
        /// </summary>
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public ConsoleUtilities(CommonContext ctx, LoggerUtilities loggerUtilities) {
            this.ctx = ctx;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// Never throws for command failures; every path ends in a printed message and an Error
        /// status, or the command's own result.
        /// </summary>
        public async Task<(string message, ServerRunStatus status)> WriteCommandResponse(Func<Task<(string message, ServerRunStatus status)>> command) {
            (string message, ServerRunStatus status) result;
            try {
                // When context initialization failed, the command is never invoked, and the stored
                // initialization error becomes the printed Error result.
                if (!ctx.InitializedOk) {
                    result.message = ctx.InitErrorMsg;
                    result.status = ServerRunStatus.Error;
                }
                else {
                    result = await command().ConfigureAwait(false);
                }
            }
            catch(Grpc.Core.RpcException e) {
                // RPC failures get a fixed console message, and the exception detail goes only to
                // the log.
                result = ("Failed to send command to server", ServerRunStatus.Error);
                loggerUtilities.LogException(e, result.message);
            }
            catch(AggregateException ae) {
                // Rethrowing the inner exception through ExceptionDispatchInfo keeps its stack
                // trace and lets the nested catches sort it like a direct throw. For example, an
                // AggregateException wrapping an RpcException yields "Failed to send command to
                // server". Throw() always throws, so the following throw statements are never
                // reached.
                try {
                    if(ae.InnerException != null) {
                        ExceptionDispatchInfo.Capture(ae.InnerException).Throw();
                        throw;
                    }
                    else {
                        // With no inner exception, the aggregate itself is rethrown and lands in
                        // the generic catch below.
                        ExceptionDispatchInfo.Capture(ae).Throw();
                        throw;
                    }
                }
                catch(Grpc.Core.RpcException e) {
                    result = ("Failed to send command to server", ServerRunStatus.Error);
                    loggerUtilities.LogException(e, result.message);
                }
                catch(Exception e) {
                    // The message names only the exception type, for example "Unknown failure
                    // 'IOException'. See logs.". Logging is skipped when the context has no
                    // logger.
                    result = ($"Unknown failure '{e.GetType().Name}'. See logs.", ServerRunStatus.Error);
                    if(ctx?.Log != null)
                        loggerUtilities.LogException(e, result.message);
                }
            } 
            catch (Exception e) {
                result = ($"Unknown failure '{e.GetType().Name}'. See logs.", ServerRunStatus.Error);
                if (ctx?.Log != null)
                    loggerUtilities.LogException(e, result.message);
            }

            // Every outcome is printed here, although ColorWriteLine skips null or empty messages.
            ColorWriteLine(result.message, result.status);
            // The program's exit code tells a caller that the command failed (see Program.MainEntry).
            if (result.status == ServerRunStatus.Error) {
                Environment.ExitCode = 1;
            }

            return result;
        }

        /// <summary>
        /// Statuses other than Error, Warn and Success keep the current console color. The color is
        /// reset after each line so that later output is not tinted.
        /// </summary>
        public void ColorWriteLine(string msg, ServerRunStatus status) {
            if(string.IsNullOrEmpty(msg))
                return;
            switch(status) {
                case ServerRunStatus.Error:
                    Console.ForegroundColor = ConsoleColor.Red;
                    break;
                case ServerRunStatus.Warn:
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    break;
                case ServerRunStatus.Success:
                    Console.ForegroundColor = ConsoleColor.Green;
                    break;
                default:
                    break;
            }
            Console.WriteLine(msg);
            Console.ResetColor();
        }

        /// <summary>
        /// A ResultCompleted reply gets a "Completed: " prefix, and any other unlisted status
        /// throws ArgumentOutOfRangeException naming that status.
        /// </summary>
        internal void ReportTextResult(TextResult textResult) {
            switch (textResult.ReplyStatus) {
                case ResultType.ResultError:
                    // The server text is passed as an argument to a "{0}" template rather than
                    // used as the template, so braces in it are not parsed as Serilog
                    // placeholders.
                    Log.Error("{0}", textResult.ReplyMessage);
                    break;

                case ResultType.ResultWarning:
                    Log.Warning("{0}", textResult.ReplyMessage);
                    break;

                case ResultType.ResultInfo:
                    Log.Information("{0}", textResult.ReplyMessage);
                    break;

                case ResultType.ResultCompleted:
                    Log.Information("Completed: {0}", textResult.ReplyMessage);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(textResult.ReplyStatus.ToString());
            }
        }
    }

}
