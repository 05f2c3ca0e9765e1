/*
 * Redirects the global logger to a string writer and checks the prefixes the log utilities write.
 * It also checks that the solver diagnostic category writes lines and timed blocks only while its
 * flag is on. The logger and the flag are shared static state, which is why test parallelization
 * is disabled for the assembly.
 */
using System;
using System.IO;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixvoto.Utilities.Tests
{
    public class LoggingTests
    {
        private static StringWriter LogToString()
        {
            var writer = new StringWriter();
            // Replacing the shared logger means each test reads only what was logged after this
            // call.
            LogUtilities.ResetLogger(new TextWriterLogger(writer));
            return writer;
        }

        [Fact]
        public void LogUtilitiesWritesMessagesWarningsAndErrorsToTheLog()
        {
            var log = LogToString();

            LogUtilities.LogInfo("Loading {0}", "Core");
            LogUtilities.LogWarning("low memory");
            LogUtilities.LogError(new InvalidOperationException("broken"));
            LogUtilities.WriteLine("plain line");

            var text = log.ToString();
            Assert.Contains("Info: Loading Core", text);
            Assert.Contains("Warning: low memory", text);
            // An exception is logged with its full type name before its message.
            Assert.Contains("Error: System.InvalidOperationException: broken", text);
            Assert.Contains("plain line", text);
        }

        [Fact]
        public void DiagCategoryWritesOnlyWhileItsFlagIsOn()
        {
            var log = LogToString();

            LogUtilities.DiagSolver.IsDiagnosticFlagsOn = false;
            LogUtilities.DiagSolver.WriteLine("hidden line");
            // A block opened while the flag is off writes neither a start line nor an end line.
            using (LogUtilities.DiagSolver.Measure.Block("hidden block"))
            {
            }

            LogUtilities.DiagSolver.IsDiagnosticFlagsOn = true;
            LogUtilities.DiagSolver.WriteLine("shown line");
            // The name parts are joined with a dot. The start and end lines carry the category
            // name, and the end line adds the elapsed time.
            using (LogUtilities.DiagSolver.Measure.Block("Analyze", "Run"))
            {
            }

            // The flag is switched off again so the shared setting does not stay on after the
            // test.
            LogUtilities.DiagSolver.IsDiagnosticFlagsOn = false;

            var text = log.ToString();
            Assert.DoesNotContain("hidden", text);
            Assert.Contains("shown line", text);
            Assert.Contains("[Start]DiagSolver: Analyze.Run", text);
            Assert.Contains("[End]DiagSolver: Analyze.Run took", text);
        }
    }
}
