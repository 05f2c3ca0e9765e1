/*
 * Prepares and finishes an import run. Initialize clears global state, then in a fixed order opens
 * the input, checks the output folder, loads the unit and component data files from the
 * executable's folder, opens the report and builds the property tables. The first failing step
 * prints an error and makes it return false, skipping the rest. The report path comes from
 * Globals.inputPath, so OpenInputFile must succeed first. The data files are read at most once per
 * process through the Uom.uomRead and SystemCmp.cmpRead flags, which only a successful read sets.
 * CreateLibraryFile and CloseLibraryFile open and finish the output library.
 */
using System;
using System.IO;
using System.Reflection;
using TDMAccess;

namespace PPDXImport
{
    internal class Setup
    {
        internal static bool Initialize(string userInputFile, string userOutputFolder) 
        {
            Globals.Clear();
            string exeFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (!OpenInputFile(userInputFile)) { return false; };
            if (!ValidateOutputPath(userOutputFolder)) { return false; };
            if (!ReadUomDataFile(exeFolder)) { return false; };
            if (!ReadCmpDataFile(exeFolder)) { return false; };
            if (!CreateReportFile()) { return false; };
            // The info tables are built only after every file step has succeeded.
            FixedPropertyInfo.Init();
            CorrelationInfo.Init();
            BinaryParameterInfo.Init();
            return true;
        }

        private static bool OpenInputFile(string userInputFile)
        {
            Globals.inputPath = null;
            // An existing path is used as given. Otherwise, only a name without an extension is
            // retried with .ikc, so data/feed becomes data/feed.ikc, while a missing data/feed.txt
            // is not retried.
            if (File.Exists(userInputFile))  //complete and correct filename was provided
            {
                Globals.inputPath = userInputFile;
            }
            else if (string.IsNullOrEmpty(Path.GetExtension(userInputFile)))  //No extension - try adding .ikc
            {
                string testFile = Path.Combine(Path.GetDirectoryName(userInputFile), Path.GetFileNameWithoutExtension(userInputFile) + ".ikc");
                if (File.Exists(testFile))
                {
                    Globals.inputPath = testFile;
                }
            }

            if (string.IsNullOrEmpty(Globals.inputPath))
            {
                Utilities.PrintLine("*** Error - input file '{0}' not found", userInputFile);
                return false;
            }

            //Sets stream to input file for processing
            try
            {
                // The reader stays open in Globals.input, and rootName later names the library
                // file.
                Globals.input = new StreamReader(Globals.inputPath);
                Globals.rootName = Path.GetFileNameWithoutExtension(Globals.inputPath);
                return true;
            }
            catch (Exception)
            {
                Utilities.PrintLine("*** Error - unable to open input file '{0}'", userInputFile);
                return false;
            }
        }

        private static bool ValidateOutputPath(string userOutputFolder)
        {
            if (!Directory.Exists(userOutputFolder))
            {
                Utilities.PrintLine("*** Error - folder '{0}' not found", userOutputFolder);
                return false;
            }

            Globals.outputPath = userOutputFolder;
            return true;
        }

        private static bool ReadUomDataFile(string exeFolder)
        {
            // uomRead is set only from ReadUomFile's result, so a failed read is attempted again
            // on the next Initialize.
            if (Uom.uomRead) { return true; }  //already read once - don't re-read

            string uomPath = Path.Combine(exeFolder, "PPDXImport.uom");
            if (!File.Exists(uomPath))
            {
                Utilities.PrintLine("*** Error - uom data file 'PPDXImport.uom' not found");
                return false;
            }

            StreamReader uomFile;
            try
            {
                uomFile = new StreamReader(uomPath);
            }
            catch (Exception)
            {
                Utilities.PrintLine("*** Error - unable to open uom data file 'PPDXImport.uom'");
                return false;
            }

            Uom.uomRead = Uom.ReadUomFile(uomFile);
            uomFile.Dispose();
            if (Uom.uomRead)
            {
                // Prop codes are set up only after a successful read.
                Uom.InitializePropCodes();
            }
            return Uom.uomRead;
        }

        private static bool ReadCmpDataFile(string exeFolder)
        {
            if(SystemCmp.cmpRead) { return true; }  //already read once - don't re-read

            string cmpPath = Path.Combine(exeFolder, "PPDXImport.cmp");
            if(!File.Exists(cmpPath))
            {
                Utilities.PrintLine("*** Error - component data file 'PPDXImport.cmp' not found");
                return false;
            }

            StreamReader cmpFile;
            try
            {
                cmpFile = new StreamReader(cmpPath);
            }
            catch (Exception)
            {
                Utilities.PrintLine("*** Error - unable to open component data file 'PPDXImport.cmp'");
                return false;
            }

            SystemCmp.cmpRead = SystemCmp.ReadCmpFile(cmpFile);
            cmpFile.Dispose();
            return SystemCmp.cmpRead;
        }

        private static bool CreateReportFile()
        {
            // The report goes beside the input file, not into the output folder, so data/feed.ikc
            // gives data/feed.rpt. StreamWriter replaces any existing file of that name.
            string reportFile = Path.GetFileNameWithoutExtension(Globals.inputPath) + ".rpt";
            Globals.reportPath = Path.Combine(Path.GetDirectoryName(Globals.inputPath), reportFile);

            try
            {
                Globals.report = new StreamWriter(Globals.reportPath);
            }
            catch (Exception)
            {
                Utilities.PrintLine("*** Error - unable to open report file '{0}'", reportFile);
                return false;
            }

            Utilities.PrintLine("");
            Utilities.PrintLine("*** Begin PPDX file import");
            Utilities.PrintLine("      File: {0}", Path.GetFileName(Globals.inputPath));
            // The d and t formats are the current culture's short date and short time.
            Utilities.PrintLine("      Date: {0}", DateTime.Now.ToString("d"));
            Utilities.PrintLine("      Time: {0}", DateTime.Now.ToString("t"));
            return true;
        }

        /// <summary>
        /// The library is named from rootName, so feed.lb1 is created in the output folder. Any
        /// nonzero status from createNewLib is reported, and Globals.library is then not assigned.
        /// </summary>
        internal static bool CreateLibraryFile(string userOutputFolder)
        {
            //Creates library and library source files

            Globals.libraryPath = Path.Combine(userOutputFolder, Globals.rootName + ".lb1");
            int status = LMDataAccess.createNewLib(Globals.libraryPath);
            if (status != 0)
            {
                Utilities.PrintLine("*** Error - unable to create library '" + Globals.rootName + ".lb1' - error code " + status);
                return false;
            }

            Globals.library = LMDataAccess.instance(Globals.libraryPath, 1);
            return true;
        }

        internal static void CloseLibraryFile()
        {
            //Don't close if file has not been created
            if (Globals.library != null)  
            { 
                // Support files are created before the library is released.
                Globals.library.CreateSupportFiles();
                Globals.library.releaseLib();
            }
        }
    }
}
