namespace SimCentral.Server.Migration.ModuleServices
{
   using System;
   using System.ComponentModel.Composition;
   using System.Globalization;
   using System.IO;
   using System.Threading;
   using Ixvoto.Utilities.Logging;
   using PPDXImport;
   using SimCentral.Server.Migration.Interfaces;
   using SimCentral.Server.Migration.Parser;
   using SimCentral.Server.Repository.Interfaces;

   /// <summary>
   /// Reads PPDX keyword files with the PPDX import (026): its scanner for the document, its whole
   /// import for the thermo user library, which goes to the repository's thermo user folder. The
   /// import reads files, so the text is written to a folder of its own first.
   /// </summary>
   [Export(typeof(IParserIkc))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class ParserIkc : IParserIkc
   {
      private readonly IRepositoryEnvironment repositoryEnvironment;

      [ImportingConstructor]
      public ParserIkc(IRepositoryEnvironment repositoryEnvironment)
      {
         this.repositoryEnvironment = repositoryEnvironment;
      }

      public IIkcDocument ParseIkcFile(string ikcText)
      {
         IIkcDocument document = null;
         RunOnFile("document.ikc", ikcText, (inputFile, console) =>
         {
            Globals.console = console;
            // The import's own steps up to its scans; the library is not written here.
            if (Setup.Initialize(inputFile, Path.GetDirectoryName(inputFile)) && InputFile.ParseInputFile() && InputFile.CheckNesting() && ScanComponents.Scan())
            {
               ScanBinaryParameters.Scan();
               document = new IkcDocument(Globals.componentList, Globals.binaryDataSetList, Globals.componentNamesAdded);
            }

            Globals.input?.Dispose();
            Globals.report?.Dispose();
            return document != null;
         });
         return document;
      }

      public void TriggerPPDXImport(string ikcFileName, string ikcText)
      {
         string libraryFolder = this.repositoryEnvironment.ThermoUserLibsDirectory;
         RunOnFile(Path.GetFileName(ikcFileName), ikcText, (inputFile, console) => ImportPPDXFile.Import(inputFile, libraryFolder, console));
      }

      /// <summary>
      /// Runs the import on the text saved as fileName, in US English as its program does, and logs
      /// what it printed.
      /// </summary>
      private static void RunOnFile(string fileName, string ikcText, Func<string, TextWriter, bool> import)
      {
         string folder = Path.Combine(Path.GetTempPath(), "SimCentral.Migration-" + Guid.NewGuid().ToString("N"));
         string inputFile = Path.Combine(folder, fileName);
         CultureInfo culture = Thread.CurrentThread.CurrentCulture;
         var console = new StringWriter();
         try
         {
            Directory.CreateDirectory(folder);
            File.WriteAllText(inputFile, ikcText);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            if (import(inputFile, console))
            {
               LogUtilities.LogInfo(console.ToString());
            }
            else
            {
               LogUtilities.LogError("PPDX import of {0} failed:{1}{2}", fileName, Environment.NewLine, console);
            }
         }
         finally
         {
            Thread.CurrentThread.CurrentCulture = culture;
            Directory.Delete(folder, true);
         }
      }
   }
}
