/*
 * Runs an executable without a window and collects its standard output, line by line, into one
 * string after it exits.
 */
using System.Diagnostics;
using System.Text;

namespace Ixvoto.Utilities
{
    public static class ProcessSupport
    {
        public static string RunProcessReturnStdOut(string fileName, string arguments = "")
        {
            var outputBuilder = new StringBuilder();

            var startInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    UseShellExecute = false,
                    Arguments = arguments,
                    FileName = fileName
                };
            var process = new Process
                {
                    StartInfo = startInfo,
                    EnableRaisingEvents = true
                };

            process.OutputDataReceived += (_, e) => outputBuilder.AppendLine(e.Data);

            process.Start();

            // Asynchronous reading can only begin after Start; each received line is appended with
            // a newline, and the null Data raised at end of stream adds one empty line.
            process.BeginOutputReadLine();

            // WaitForExit without a timeout blocks until the process ends and, with output
            // redirected, until the asynchronous output has been delivered.
            process.WaitForExit();

            process.CancelOutputRead();

            process.Dispose();

            return outputBuilder.ToString();
        }
    }
}
