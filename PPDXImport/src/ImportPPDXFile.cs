/*
 * Runs a full import: set up the files, tokenize the input and check block nesting, extract
 * version, ambient temperature, components, component data, correlations and binary parameters,
 * then create the library and export into it. Import wraps this sequence so the summary of error
 * and warning counts is printed when a report exists, and the input, report and library are
 * released even when a step fails or throws. Each step reads and fills shared state in Globals, so
 * the steps must run in the order DoImport calls them.
 */
using System;
using System.IO;
using System.Text;

namespace PPDXImport
{
    public class ImportPPDXFile
    {
      public const string NativeProductName = "MELNOVO Process Simulation";

    // Execute the import of PPDX data into a user library
        public static bool Import(string userInputFile, string userOutputFolder, TextWriter userConsoleStream)
        { 
            bool retVal;
            // Returns DoImport's result. An exception thrown by DoImport reaches the caller only
            // after the finally block has released the resources.
            try
            {
                retVal = DoImport(userInputFile, userOutputFolder, userConsoleStream);

                // The summary needs the report writer, so it is skipped when Globals.report is
                // null.
                if (Globals.report != null)
                {
                    Utilities.PrintLine("");
                    Utilities.PrintLine("*** End PPDX Import");
                    Utilities.PrintLine("      {0} {1}", Globals.nError, Globals.nError == 1 ? "error" : "errors");
                    Utilities.PrintLine("      {0} {1}", Globals.nWarn, Globals.nWarn == 1 ? "warning" : "warnings");
                    Utilities.PrintLine("");
                }
            }
            finally
            {
                // Input, report and library are released here whether the import succeeded or not.
                if (Globals.input != null)
                    Globals.input.Dispose();

                if (Globals.report != null)
                    Globals.report.Dispose();

                if (Globals.library != null)
                    Globals.library.releaseLib();
            }

            return retVal;
        }

        /// <summary>
        /// Any false return stops the import at that step, so CreateLibraryFile is reached only
        /// after parsing, nesting and the component scan have all succeeded.
        /// </summary>
        private static bool DoImport(string userInputFile, string userOutputFolder, TextWriter userConsoleStream)
        {
            // Open and validate input and output files. Clear global variables to prepare for import
            Globals.console = userConsoleStream;
            if (!Setup.Initialize(userInputFile, userOutputFolder))
                return false;

            // Begin scanning
            Utilities.PrintLine("");
            Utilities.PrintLine("*** Reading file");
            if (!InputFile.ParseInputFile())
                return false;
            // CheckNesting also stores each opening statement's matching END index, so it runs
            // before any data is extracted.
            if (!InputFile.CheckNesting())
                return false;

            // Extract required data
            Utilities.PrintLine("");
            Utilities.PrintLine("*** Extracting data");
            ScanVersion();
            ScanAmbientTemperature();
            // Only the component scan can stop the import here; the later scans return nothing to
            // check.
            if (!ScanComponents.Scan())
                return false;
            ScanComponentData.Scan();
            ScanCorrelations.Scan();
            ScanBinaryParameters.Scan();

            // Fill in the SimCentral library file with the extracted data
            Utilities.PrintLine("");
            Utilities.PrintLine("*** Creating user library '{0}'", Globals.rootName);
            if (!Setup.CreateLibraryFile(userOutputFolder))
                return false;

            // Components are exported before binary parameters, and the library is closed only
            // after both exports.
            ExportComponents.Export();
            ExportBinaryParameters.Export();

            Setup.CloseLibraryFile();

            return true;
        }

        /// <summary>
        /// Sets the version flag only when token 2 of the VERSION statement is exactly the string
        /// 1.6. Any other value, or a missing VERSION statement, leaves the flag unchanged.
        /// </summary>
        internal static void ScanVersion()
        {
            Statement statement = InputFile.FindStatement("VERSION");
            if (statement != null)
            {
                if (statement.GetTokenValue(2, "") == "1.6")
                {
                    Globals.AspenVersion = true;
                }
            }
        }

        /// <summary>
        /// Reads the TEMPERATURE value and unit from the AMBIENT section; for example, TEMPERATURE
        /// 25 C gives value 25 and unit C, and K is used when no unit is given. With no AMBIENT
        /// section or no TEMPERATURE statement nothing is printed. A missing value or a failed
        /// conversion prints that the temperature was not set.
        /// </summary>
        internal static void ScanAmbientTemperature()
        {
            Section ambientSection = InputFile.FindSection("AMBIENT");
            if (ambientSection != null)
            {
                Statement statement = ambientSection.FindStatement("TEMPERATURE");
                if (statement != null)
                {
                    // A TEMPERATURE statement with only a keyword yields no value here.
                    double? value = statement.GetTokenValue(1);
                    string uomUnit = statement.GetTokenValue(2, "K");
                    if (value != null)
                    {
                        double? tempKelvins;
                        // Tokens[1] exists here because a value was read from token 1.
                        if (Uom.Convert(value, out tempKelvins, "Temperature", uomUnit, statement.Tokens[1].Line))
                        {
                            Globals.ambientTemp = (double)tempKelvins;
                            Globals.ambientText = string.Format("{0} {1}",value,uomUnit);
                            Utilities.PrintLine("\t  Ambient temperature set to {0}", Globals.ambientText);
                            return;
                        }
                    }

                    Utilities.PrintLine("*** Ambient temperature not set");
                    return;
                }
            }
        }
    }
}
