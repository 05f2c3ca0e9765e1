/*
 * Stores simulation XML documents as ".simx" files in one directory and is exported through MEF as
 * a single shared part. Every public operation runs under one static lock, so callers are
 * serialized across all instances. Save writes the document to a temp file and then moves it onto
 * the target path. If a same-volume replace fails, the class switches to a move-aside/restore
 * sequence and keeps using it for the rest of the instance's life. Each name becomes a path
 * through ConstructFilePath, which rejects any path that resolves outside the simulation
 * directory. Copy, Rename and Import rewrite metadata elements before saving, and failures in
 * Save, Rename and Copy ask the application to disconnect before rethrowing.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Utilities.Repository;

namespace SimCentral.Server.Repository
{
    /// <summary>
    /// root folder of simulation (".simx") files
    /// </summary>
    [Export(typeof(ISimulationRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationRepository : ISimulationFileRepository, ISimulationRepository
    {
        /// <summary>
        /// Static, so one lock covers every instance. C# locks are reentrant, which lets Rename,
        /// Copy, Import and Export call Load, Save or Exist while already holding it.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private readonly IRepositoryEnvironment environment;
        private readonly ISimulationNameGenerator nameGenerator;
        private readonly IApplicationState applicationState;
        private readonly ISystemEnvironment systemEnvironment;
        /// <summary>
        /// Null means the environment variable has not been read yet; after the first read the
        /// cached value is used for the rest of this instance's life.
        /// </summary>
        private bool? scSkipSimRepositoryTempfileCache; 
        /// <summary>
        /// Set once by CrossVolumeAtomicFileMove and never cleared, so after the first cross-volume
        /// save every later MoveFile skips the plain move.
        /// </summary>
        private bool useCrossVolumeAtomicFileMove;

        [ImportingConstructor]
        public SimulationRepository(IRepositoryEnvironment environment,
                                    ISimulationPropertiesRepository simulationPropertiesRepository,
                                    ISimulationNameGenerator nameGenerator,
                                    IApplicationState applicationState,
                                    ISystemEnvironment systemEnvironment)
        {
            environment.ThrowIfNullArgument("environment");
            simulationPropertiesRepository.ThrowIfNullArgument("simulationPropertiesRepository");
            nameGenerator.ThrowIfNullArgument("nameGenerator");
            applicationState.ThrowIfNullArgument("applicationState");
            systemEnvironment.ThrowIfNullArgument("systemEnvironment");
            
            this.environment = environment;
            SimulationPropertiesRepository = simulationPropertiesRepository;
            this.nameGenerator = nameGenerator;
            this.applicationState = applicationState;
            this.systemEnvironment = systemEnvironment;

            // Creating the directory here means later path checks and file operations can assume
            // it exists.
            EnsureSimulationFolderExists();
        }

        private bool SkipSimRepositoryTempfile
        {
            get
            {
                // The flag is true only when the variable is exactly "1". Unset or any other value
                // gives false, and later changes to the variable are ignored.
                if (!scSkipSimRepositoryTempfileCache.HasValue)
                {
                    // Cache frequently used value (created from environment variable).
                    scSkipSimRepositoryTempfileCache = systemEnvironment.GetEnvironmentVariable("SC_SKIP_SIMREPOSITORY_TEMPFILE") == "1";

                    // When SC_SKIP_SIMREPOSITORY_TEMPFILE=1 then output is written to log stating that the option was selected. 
                    if (scSkipSimRepositoryTempfileCache.Value)
                        LogUtilities.LogInfo("SC_SKIP_SIMREPOSITORY_TEMPFILE is set to 1.  Will skip the sim repository temp file creation during save.");
                }

                return scSkipSimRepositoryTempfileCache.Value;
            }
        }


        /// <summary>
        /// Logs the exception and asks for a disconnection with a message naming the simulation,
        /// the operation and the exception text. It does not throw, so callers rethrow themselves.
        /// </summary>
        private void RequestShutdown(Exception exception, string simulationName, string operation)
        {
            LogUtilities.LogInfo("requesting shutdown during '{0}' due to {1}", operation, exception);
            this.applicationState.RequestDisconnection(string.Format(CultureInfo.CurrentCulture, "The simulation '{0}' cannot be accessed during {1} due to error with the hard drive.  See server log.  {2}", simulationName, operation, exception.Message));
        }

        private void EnsureSimulationFolderExists()
        {
            if (!this.systemEnvironment.DirectoryExists(this.environment.SimDirectory))
            {
                this.systemEnvironment.CreateDirectory(this.environment.SimDirectory);
            }
        }

        private void MoveFile(string sourceFileName, string destinationFileName, string simFilename)
        {
            // Either the sticky cross-volume flag or the environment switch sends the move
            // straight to the move-aside/restore path.
            if (useCrossVolumeAtomicFileMove || SkipSimRepositoryTempfile)
            {
                CrossVolumeAtomicFileMove(sourceFileName, destinationFileName, simFilename);
                return;
            }


            try
            {
                // Only FileReplaceUnableOnSameVolumeException triggers the fallback. Any other
                // exception reaches the catch in Save, which requests shutdown.
                systemEnvironment.FileMove(sourceFileName, destinationFileName);
            }
            catch (FileReplaceUnableOnSameVolumeException)
            {
                CrossVolumeAtomicFileMove(sourceFileName, destinationFileName, simFilename);
            }
        }

        /// <summary>
        /// To use .NET4.7.2 System.IO.File.Replace to save the file, it needs to be on the same volume. 
        /// So when it is not, to do the save in an atomic manner
        /// 1. Move the existing file to a temp file location in the same directory
        /// 2. Replace temporary file with the latest version of the file
        /// 3. If problems with the Replace, try to restore the previous version of the file
        /// </summary>
        private void CrossVolumeAtomicFileMove(string sourceFileName, string destinationFileName, string simFilename)
        {
            // Flips the flag on first use so the switch is logged only once per instance.
            if (!useCrossVolumeAtomicFileMove)
            {
                useCrossVolumeAtomicFileMove = true;
                LogUtilities.LogInfo("Using CrossVolumeAtomicFileMove for simulation repository saves.");
            }
                
            // An empty string tells FileMove that there is no previous version to restore.
            string previousFile = string.Empty;

            bool oldFileExists = systemEnvironment.FileExists(destinationFileName);

            if (oldFileExists)
            {
                // ConstructFilePath puts the aside copy in the simulation directory, on the same
                // volume as the destination. The random prefix keeps it from colliding with the
                // real file name.
                string tempFileRoot = systemEnvironment.GetRandomFileName() + "_temporary$" + simFilename;
                previousFile = ConstructFilePath(tempFileRoot);

                // move the file to a temp location before the save occurs
                systemEnvironment.FileMove(destinationFileName, previousFile);
            }

            // FileMove returns false only after it has restored the previous version. Every other
            // failure rethrows from inside it.
            bool saveSucceeded = FileMove(sourceFileName, destinationFileName, previousFile);

            if (!saveSucceeded)
            {
                // Reports the failure after the old file is back in place. Save's catch then
                // requests shutdown and rethrows this exception.
                throw new IOException(string.Format(CultureInfo.CurrentCulture, "Failed to save '{0}'; the previous version was restored.", destinationFileName));
            }

            if (oldFileExists)
            {
                // The aside copy is deleted only after the new file is in place. If this delete
                // throws, the new file remains but Save still treats the call as failed.
                systemEnvironment.FileDelete(previousFile);
            }
        }

        /// <summary>
        /// On failure, logs the error. If a previous version was moved aside, moves it back onto
        /// the destination and returns false; otherwise rethrows the original exception. An
        /// exception from the restore move itself propagates instead.
        /// </summary>
        private bool FileMove(string sourceFile, string destinationFile, string previousFile)
        {
            try
            {
                this.systemEnvironment.FileMove(sourceFile, destinationFile);
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                LogUtilities.LogError("Failed - SimulationRepository.FileMove('{0}','{1}')", sourceFile, destinationFile);

                // move file back to original name when there has been an exception
                if (!string.IsNullOrEmpty(previousFile))
                {
                    systemEnvironment.FileMove(previousFile, destinationFile);
                    return false;
                }
                throw;
            }
            return true;
        }


        public ISimulationPropertiesRepository SimulationPropertiesRepository { get; private set; }

        /// <summary>
        /// A null document, or one without a root, writes nothing and returns quietly.
        /// ConstructFilePath runs before the try, so an invalid-name ArgumentException escapes
        /// without a shutdown request.
        /// </summary>
        public void Save(XDocument doc, string name)
        {
            lock (SyncRoot)
            {
                string filePath = ConstructFilePath(name);
                try
                {
                    if ((doc != null) && (doc.Root != null))
                    {
                        // The temp file comes from the system temp location, which can sit on a
                        // different volume than the simulation directory. That is what makes the
                        // cross-volume path necessary.
                        string tempFilename = systemEnvironment.GetTempFileName();
                        doc.Save(tempFilename);
                        MoveFile(tempFilename, filePath, name);
                    }
                }
                catch (Exception ex)
                {
                    RequestShutdown(ex, name, "Save");
                    throw;
                }
            }
        }
        
        /// <summary>
        /// No exception handling here: a missing or malformed file throws straight from
        /// XDocument.Load to the caller.
        /// </summary>
        public XDocument Load(string name)
        {
            lock (SyncRoot)
            {
                return XDocument.Load(ConstructFilePath(name));
                
            }
        }

        /// <summary>
        /// A missing file is a no-op. Name numbering is reset only when a file was actually
        /// deleted.
        /// </summary>
        public void Delete(string name)
        {
            lock (SyncRoot)
            {
                var path = ConstructFilePath(name);
                if (Exist(name))
                {
                    systemEnvironment.FileDelete(path);
                    nameGenerator.ResetNumbering();
                }
            }
        }

        public bool Exist(string name)
        {
            lock (SyncRoot)
            {
                return systemEnvironment.FileExists(ConstructFilePath(name));
            }
        }

        /// <summary>
        /// Moves the file first, then reloads it under the new name to set Name (asserted present)
        /// and Modified (if present), and saves. A failure inside Save requests shutdown there, and
        /// this catch requests it again under the old name.
        /// </summary>
        public void Rename(string oldName, string newName)
        {
            lock (SyncRoot)
            {
                string oldPath = ConstructFilePath(oldName);
                string newPath = ConstructFilePath(newName);
                try
                {
                    systemEnvironment.FileMove(oldPath, newPath);

                    var doc = Load(newName);
                    if ((doc != null) && (doc.Root != null))
                    {
                        var nameEl = doc.Root.Element(RepositoryConstants.XmlNameSpace + "Name");
                        AssertUtilities.IsNotNull(nameEl);
                        nameEl.Value = newName;
                        var modifiedEl = doc.Root.Element(RepositoryConstants.XmlNameSpace + "Modified");
                        if (modifiedEl != null)
                        {
                            modifiedEl.SetValue(DateTime.UtcNow);
                        }
                        Save(doc, newName);
                    }
                }
                catch (Exception ex)
                {
                    RequestShutdown(ex, oldName, "Rename");
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies the file, then gives the copy the new name and fresh Modified and Created times,
        /// saves it, and builds its properties. The Creator is kept from the source. Returns null
        /// when the loaded copy has no root.
        /// </summary>
        public ISimulationProperties Copy(string oldName, string newName)
        {
            lock (SyncRoot)
            {
                string oldPath = ConstructFilePath(oldName);
                string newPath = ConstructFilePath(newName);
                try
                {
                    systemEnvironment.FileCopy(oldPath, newPath);
                    var doc = Load(newName);

                    SimulationProperties newSimProperties = null;
                    if ((doc != null) && (doc.Root != null))
                    {
                        SetName(newName, doc);
                        DateTime modifiedTimeUtc = SetModifiedTimeUtc(doc);
                        DateTime createdDateTime = SetCreatedDateTime(doc);
                        Save(doc, newName);

                        string creator = GetCreator(doc);
                        newSimProperties = GetSimulationProperties(newName, creator, createdDateTime, modifiedTimeUtc, doc);
                    }

                    return newSimProperties;
                }
                catch (Exception ex)
                {
                    RequestShutdown(ex, oldName, "Copy");
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds properties from values the caller has already written into the document;
        /// Description is taken only when that element exists.
        /// </summary>
        private static SimulationProperties GetSimulationProperties(string newName, string creator, DateTime createdDateTime, DateTime modifiedTimeUtc, XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            SimulationProperties simProperties = new SimulationProperties(newName, creator, createdDateTime);
            simProperties.Modified = modifiedTimeUtc;
            XElement descElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Description");
            if (descElement != null)
            {
                simProperties.Description = descElement.Value;
            }
            return simProperties;
        }

        /// <summary>
        /// A copy counts as newly created: Created is overwritten with now. The returned time is
        /// used for the properties even when the document has no Created element.
        /// </summary>
        private static DateTime SetCreatedDateTime(XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            var createdElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Created");
            DateTime createdDateTime = DateTime.UtcNow;
            if (createdElement != null)
            {
                createdElement.SetValue(createdDateTime);
            }
            return createdDateTime;
        }

        /// <summary>
        /// Returns an empty string when the document has no Creator element.
        /// </summary>
        private static string GetCreator(XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            string creator = string.Empty;
            var creatorElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Creator");
            if (creatorElement != null)
            {
                creator = creatorElement.Value;
            }
            return creator;
        }

        /// <summary>
        /// The element gets its own DateTime.UtcNow call, so the stored value and the returned
        /// value can differ slightly.
        /// </summary>
        private static DateTime SetModifiedTimeUtc(XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            var modifiedElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Modified");
            DateTime modified = DateTime.UtcNow;
            if (modifiedElement != null)
            {
                modifiedElement.SetValue(DateTime.UtcNow);
            }
            return modified;
        }

        /// <summary>
        /// A missing Name element is skipped here, unlike Rename, which asserts that it exists.
        /// </summary>
        private static void SetName(string newName, XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            var nameElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Name");
            if (nameElement != null)
            {
                nameElement.Value = newName;
            }
        }

        /// <summary>
        /// Throws FileNotFoundException when the file is missing. Returns false without writing
        /// anything when the file is larger than maxSize; otherwise copies the whole file and
        /// returns true. Example: a 2048-byte file with maxSize 1024 gives false.
        /// </summary>
        public bool Export(string simName, string exportFormat, int maxSize, Stream outStream)
        {
            lock (SyncRoot)
            {
                var fullPath = this.ConstructFilePath(simName);

                if (!Exist(simName))
                {
                    throw new FileNotFoundException("File not found-{0}".FormatWith(fullPath));
                }

                if (this.systemEnvironment.GetFileInfoLength(fullPath) > maxSize)
                {
                    return false;
                }

                using (var file = this.systemEnvironment.OpenRead(fullPath))
                {
                    file.CopyTo(outStream);
                }
            }
            return true;
        }

        /// <summary>
        /// Rewinds the stream first, so the stream must support seeking. The metadata is rewritten
        /// and the file saved before the properties are added to the repository, so a failed save
        /// adds no properties.
        /// </summary>
        public XDocument Import(string simName, string creator, Stream inStream)
        {
            lock (SyncRoot)
            {
                inStream.Seek(0, SeekOrigin.Begin);

                var doc = XDocument.Load(inStream);

                // One timestamp serves as both Created and Modified, so an imported simulation
                // starts with equal values.
                var createTime = DateTime.UtcNow;
                var simProperties = new SimulationProperties(simName, creator, createTime);
                simProperties.Modified = createTime; // simProperties already sets it.  for readability

                // Description is read from the incoming document before SetSimPropertiesInXmlDoc
                // overwrites the other metadata; Description itself is not rewritten.
                SetDescription(doc, simProperties);
                SetSimPropertiesInXmlDoc(simProperties, doc);
                SetVersion(doc);

                Save(doc, simName);
                this.SimulationPropertiesRepository.Add(simProperties);

                return doc;
            }
        }

        /// <summary>
        /// Overwrites an existing Version element, or inserts one right after Name. When the
        /// document has neither element, no version is written.
        /// </summary>
        private static void SetVersion(XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            string version = VersionUtilities.ProductVersion; 
            var versionElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Version");
            if (versionElement != null)
            {
                versionElement.Value = version;
            }
            else
            {
                // It will be newer simulations where the version element has been added to the xml i.e. need to add it.
                XElement nameElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Name");
                if (nameElement != null)
                {
                    nameElement.AddAfterSelf(new XElement(RepositoryConstants.XmlNameSpace + "Version",version));
                }
            }
        }

        private static void SetDescription(XDocument simDoc, SimulationProperties simProperties)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            XElement descElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Description");
            if (descElement != null)
            {
                simProperties.Description = descElement.Value;
            }
        }

        /// <summary>
        /// Taking the lock serializes concurrent requests for the next generated name.
        /// </summary>
        public string GetNextSimName()
        {
            lock (SyncRoot)
            {
                return nameGenerator.GetNextSimName();
            }
        }

        /// <summary>
        /// Copies Name, Creator, Created and Modified into matching elements; any element that is
        /// missing is skipped, not added.
        /// </summary>
        private static void SetSimPropertiesInXmlDoc(SimulationProperties simProperties, XDocument simDoc)
        {
            AssertUtilities.IsNotNull(simDoc.Root);
            XElement nameElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Name");
            if (nameElement != null)
            {
                nameElement.Value = simProperties.Name;
            }
            XElement createdElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Creator");
            if (createdElement != null)
            {
                createdElement.Value = simProperties.Creator;
            }
            XElement dateElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Created");
            if (dateElement != null)
            {
                dateElement.SetValue(simProperties.Created);
            }
            XElement modElement = simDoc.Root.Element(RepositoryConstants.XmlNameSpace + "Modified");
            if (modElement != null)
            {
                modElement.SetValue(simProperties.Modified);
            }
        }

        /// <summary>
        /// construct the file path with file
        /// </summary>
        public string ConstructFilePath(string name)
        {
            string path;
            // Contains checks the whole string, not just the end. "Sim1" becomes "Sim1.simx",
            // while "Sim1.simx" and "a.simx.bak" are used unchanged. A null name throws here.
            if (!name.Contains(".simx"))
            {
                path = Path.Combine(this.environment.SimDirectory, name + ".simx");
            }
            else
            {
                path = Path.Combine(this.environment.SimDirectory, name);
            }
            // Every path built from a name is checked, including the aside file paths made during
            // saves.
            EnsureInsideSimDirectory(path, name);
            return path;
        }

        /// <summary>
        /// Throws ArgumentException when the resolved path falls outside the simulation directory.
        /// For example, "..\x" or an absolute name (which Path.Combine returns as is) is rejected.
        /// </summary>
        private void EnsureInsideSimDirectory(string path, string name)
        {
            string simDirectory = this.environment.SimDirectory;
            // An empty directory setting means the current directory. The base is normalized to
            // end in exactly one separator, so a sibling such as "sims2" does not pass a prefix
            // check for "sims".
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(simDirectory) ? "." : simDirectory)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // The comparison ignores case, matching case-insensitive Windows paths.
            if (!fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid simulation name '{0}'.", name), "name");
            }
        }

        public void SetupRepository(string userContainerName)
        {
        }
    }
}
