/*
 * Command-line entry point that requires exactly two arguments, switches the thread to en-US
 * culture, and passes the input file, library path and an auto-flushing standard output writer to
 * PPDXImport.ImportPPDXFile.Import.
 */
using System;
using System.IO;
using System.Threading;
using System.Globalization;

namespace PPDXImportMain
{
    class PPDXImportMain
    {
        static void Main(string[] args)
        {
            if(args.Length!=2)
            {
                Console.WriteLine("Two arguments required - input file name, and library path.");
                return;
            }

            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            // Culture-sensitive parsing and formatting during the import use en-US conventions,
            // whatever the machine's locale.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            try
            {
                var stdout = new StreamWriter(Console.OpenStandardOutput());
                // The writer is never flushed or disposed here, so auto-flush makes each write
                // reach standard output immediately.
                stdout.AutoFlush = true;
                PPDXImport.ImportPPDXFile.Import(args[0],args[1],stdout);
            }
            finally
            {
                // Runs even if Import throws, so the caller's culture is always restored.
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }
    }
}
