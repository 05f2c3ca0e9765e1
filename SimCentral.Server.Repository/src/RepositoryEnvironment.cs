/*
 * Works out the folder paths the server repository uses, such as those for libraries, simulations,
 * model types, thermo libraries, custom types and simulation templates. The constructor first
 * gives every path a default, then lets application settings override each one. For each path, a
 * setting under that path's own key wins. If there is none, the optional RepositoryPath root plus
 * a fixed subfolder is used. If neither exists, the default stays. The thermo user folder is the
 * only folder this code creates on disk.
 */
namespace SimCentral.Server.Repository
{
   using System;
   using System.ComponentModel.Composition;
   using System.IO;

   using SimCentral.Server.Repository.Interfaces;
   using Ixvoto.Utilities;
   using Ixvoto.Utilities.Logging;

   using Path = System.IO.Path;
   using System.Configuration;

   /// <summary>
   /// Shared creation policy means the container hands every importer the same instance, so all
   /// consumers see one set of resolved paths.
   /// </summary>
   [Export(typeof (IRepositoryEnvironment))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class RepositoryEnvironment : IRepositoryEnvironment
   {
      [ImportingConstructor]
      public RepositoryEnvironment()
      {
         // Defaults must come first: the setup methods only assign a property when a setting or
         // root is found, so without this step unresolved properties would stay null.
         InitializeProductionEnvironment();

         SetupRepositoryEnvironment();
      }

      public string LibraryDirectory { get; set; }

      public string LibsBackupParentPath { get; set; }

      public string XmlLibraryDirectory { get; set; }

      public string SimDirectory { get; set; }

      public string ModelTypesDirectory { get; set; }

      public string ThermoSystemLibsDirectory { get; set; }

      public string ThermoUserLibsDirectory { get; set; }

      public string CustomTypeDirectory { get; set; }

      public string SimulationTemplateDirectory { get; set; }

      private void InitializeProductionEnvironment()
      {
         // Paths are built by string concatenation with backslashes, not Path.Combine, so they are
         // Windows-style; for example, with common application data at C:\ProgramData this ends in
         // C:\ProgramData\...\Libs.
         this.LibraryDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\Libs";
         // This is the only default placed under the common documents folder rather than common
         // application data.
         this.LibsBackupParentPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\My Libraries";
         this.XmlLibraryDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\Library";
         this.SimDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\Sims";
         this.ModelTypesDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\ModelTypes";
         // With no override the system thermo libraries sit directly in the Thermo folder, but
         // when a RepositoryPath root is used they go to root\Thermo\System instead.
         this.ThermoSystemLibsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\Thermo";
         this.ThermoUserLibsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\Thermo\User";
         this.CustomTypeDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\Custom";
         this.SimulationTemplateDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SimSci\SimulationTemplates";
      }

      /// <summary>
      /// Reports only the simulation and library directories, one per line; the other paths are not
      /// included.
      /// </summary>
      public string AsString()
      {
         return StringUtilities.FormatWith(
            "Sim dir {0}\nLibrary dir {1}",
            this.SimDirectory,
            this.LibraryDirectory);
      }

      private void SetupRepositoryEnvironment()
      {
         // The root setting is optional; a missing key gives null, which TryGetRepositoryDirectory
         // treats as "no root".
         string repositoryRoot = ConfigurationManager.AppSettings["RepositoryPath"];
         if (!CollectionUtilities.IsNullOrEmpty(repositoryRoot))
         {
			 // Expansion replaces %NAME% tokens with environment values, so a root of
			 // %ProgramData%\Repo becomes an absolute path before subfolders are appended.
			 repositoryRoot = Environment.ExpandEnvironmentVariables(repositoryRoot);
         }

         // Each setup call is independent and writes its own properties, so their order does not
         // affect the result.
         this.SetupRepositorySimPath(repositoryRoot);
         this.SetupRepositoryLibPath(repositoryRoot);
         this.SetupMyLibrariesPath(repositoryRoot);
         this.SetupRepositoryXmlLibPath(repositoryRoot);
         this.SetupRepositoryModelTypePath(repositoryRoot);
         this.SetupRepositoryThermoLibsPath(repositoryRoot);
         this.SetupRepositoryCustomPath(repositoryRoot);
         this.SetupRepositorySimTemplate(repositoryRoot);
      }

      private void SetupRepositoryThermoLibsPath(string repositoryRoot)
      {
         string repositoryPath;

         if (TryGetRepositoryDirectory(repositoryRoot, "ThermoSystemLibsPath", @"Thermo\System", out repositoryPath))
         {
            this.ThermoSystemLibsDirectory = repositoryPath;
         }

         if (TryGetRepositoryDirectory(repositoryRoot, "ThermoUserLibsPath", @"Thermo\User", out repositoryPath))
         {
            this.ThermoUserLibsDirectory = repositoryPath;
            // Creation is attempted only when an override or root applies; the default user thermo
            // path is not created here.
            EnsureValidDirectoryExists(this.ThermoUserLibsDirectory);
         }
      }

      /// <summary>
      /// Directory.CreateDirectory creates any missing parent folders and does nothing when the
      /// folder already exists; any failure is logged and swallowed, so construction still
      /// completes with the path set even if the folder could not be made.
      /// </summary>
      private static void EnsureValidDirectoryExists(string directory)
      {
         try
         {
            Directory.CreateDirectory(directory);
         }
         catch (Exception except)
         {
            LogUtilities.LogError(except, "Could not create folder");
         }
      }

      private void SetupRepositoryCustomPath(string repositoryRoot)
      {
         string repositoryPath;
         if (TryGetRepositoryDirectory(repositoryRoot, "RepositoryCustomPath", "Custom", out repositoryPath))
         {
            this.CustomTypeDirectory = repositoryPath;
         }
      }

      private void SetupRepositoryModelTypePath(string repositoryRoot)
      {
         string repositoryPath;
         if (TryGetRepositoryDirectory(repositoryRoot, "RepositoryModelTypePath", "ModelTypes", out repositoryPath))
         {
            this.ModelTypesDirectory = repositoryPath;
         }
      }

      private void SetupRepositoryXmlLibPath(string repositoryRoot)
      {
         string repositoryPath;
         if (TryGetRepositoryDirectory(repositoryRoot, "RepositoryXmlLibPath", "Library", out repositoryPath))
         {
            this.XmlLibraryDirectory = repositoryPath;
         }
      }

      private void SetupRepositoryLibPath(string repositoryRoot)
      {
         string repositoryPath;
         if (TryGetRepositoryDirectory(repositoryRoot, "RepositoryLibPath", "Libs", out repositoryPath))
         {
            this.LibraryDirectory = repositoryPath;
         }
      }

      private void SetupMyLibrariesPath(string repositoryRoot)
      {
         string repositoryPath;
         // This key matches the property name, unlike the other keys, which begin with Repository
         // or Thermo.
         if (TryGetRepositoryDirectory(repositoryRoot, "LibsBackupParentPath", "My Libraries", out repositoryPath))
         {
            this.LibsBackupParentPath = repositoryPath;
         }
      }

      private void SetupRepositorySimPath(string repositoryRoot)
      {
         string repositoryPath;
         if (TryGetRepositoryDirectory(repositoryRoot, "RepositorySimPath", "Sims", out repositoryPath))
         {
            this.SimDirectory = repositoryPath;
         }
      }

	  /// <summary>
	  /// Set up the folder to hold the XML Simulation Templates
	  /// </summary>
	  private void SetupRepositorySimTemplate(string repositoryRoot)
	  {
		  string repositoryPath;
		  if (TryGetRepositoryDirectory(repositoryRoot, "RepositorySimTemplate", "SimulationTemplates", out repositoryPath))
		  {
			  this.SimulationTemplateDirectory = repositoryPath;
		  }
	  }

      /// <summary>
      /// Resolves one path by precedence: the setting named by appDataKey, then repositoryRoot
      /// combined with subFolder, else false so the caller keeps its default. Whether the key is
      /// present, not what it contains, decides the first branch.
      /// </summary>
      private static bool TryGetRepositoryDirectory(string repositoryRoot, string appDataKey, string subFolder, out string repositoryPath)
      {
         repositoryPath = ConfigurationManager.AppSettings[appDataKey];

         // if repository path exists and is valid - then exit
         if (repositoryPath != null)
         {
           // An explicit setting is used as written after expansion; it is neither combined with
           // the root nor made absolute.
           repositoryPath = Environment.ExpandEnvironmentVariables(repositoryPath);
            return true;
         }

         // if the repository path is not specified by the key path then try default repository + sub folder
         if (!string.IsNullOrEmpty(repositoryRoot))
         {
            // A rooted root such as D:\Repo with subfolder Sims gives D:\Repo\Sims; a relative
            // root such as Data is resolved against the process's current directory, so from
            // C:\Svc it gives C:\Svc\Data\Sims.
            repositoryPath = Path.IsPathRooted(repositoryRoot)
                               ? Path.Combine(repositoryRoot, subFolder)
                               : Path.GetFullPath(Path.Combine(repositoryRoot, subFolder));
            return true;
         }

         // Returning false leaves the property at the value set in
         // InitializeProductionEnvironment.
         repositoryPath = null;
         return false;
      }
   }
}
