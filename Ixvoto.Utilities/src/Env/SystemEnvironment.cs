using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.Win32;
using NTFS = Ixvoto.Utilities.Security.FilePermission;
using LogUtilities = Ixvoto.Utilities.Logging.LogUtilities;
using GC = Ixvoto.Utilities.Special.GarbageCollectionSupport;

namespace Ixvoto.Utilities.Env
{
    /// <summary>
    /// Implements ISystemEnvironment interface wrapping all System.Environment and System.IO.File methods, primarily for mocking in unit tests.
    /// </summary>
    [Export(typeof(ISystemEnvironment))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SystemEnvironment : ISystemEnvironment
    {
        private readonly int processId;

        public SystemEnvironment()
        {
            // Read once, since the id cannot change for the life of the process and this instance
            // is shared.
            processId = Process.GetCurrentProcess().Id;
        }

        ///<inheritdoc cref="EnvVars.GetEnvironmentVariable(string, EnvironmentVariableTarget)"/>
        public string GetEnvironmentVariable(string variable, EnvironmentVariableTarget target)
        {
            return Environment.GetEnvironmentVariable(variable, target);
        }

        ///<inheritdoc cref="EnvVars.GetEnvironmentVariable(string)"/>
        public string GetEnvironmentVariable(string variable)
        {
            return Environment.GetEnvironmentVariable(variable);
        }

        ///<inheritdoc cref="EnvVars.ExpandEnvironmentVariables"/>
        public string ExpandEnvironmentVariables(string variable)
        {
            return Environment.ExpandEnvironmentVariables(variable);
        }

        ///<inheritdoc cref="EnvVars.SetEnvironmentVariable"/>
        public void SetEnvironmentVariable(string variable, string value, EnvironmentVariableTarget target)
        {
            Environment.SetEnvironmentVariable(variable, value, target);
        }

        /// <summary>
        /// File system provider, to support writing unit tests
        /// </summary>
        public bool FileExists(string filename)
        {
            return File.Exists(filename);
        }

        ///<inheritdoc cref="FileSystem.FileReplace"/>
        public virtual void FileReplace(string sourceFileName, string destinationFileName, string destinationBackupFileName, bool ignoreMetadataErrors)
        {
            File.Replace(sourceFileName, destinationFileName, destinationBackupFileName, ignoreMetadataErrors);
        }

        ///<inheritdoc cref="FileSystem.FileWriteAllText"/>
        public void FileWriteAllText(string filePath, string fileContent)
        {
            File.WriteAllText(filePath, fileContent);
        }

        /// <summary>
        /// Read all the bytes of the file.
        /// </summary>
        public byte[] FileReadAllBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Read all of the text contents of a file.
        /// </summary>
        public string FileReadAllText(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        /// <summary>
        /// Get a file length.
        /// </summary>
        public long GetFileInfoLength(string filePath)
        {
            return new FileInfo(filePath).Length;
        }

        /// <summary>
        /// Check if current user has permissions to write to directory.
        /// </summary>
        /// <param name="path"></param>Path to directory to check permission to write.</param>
        /// <returns>True if user has permissions to write to directory, otherwise false.</returns>
        public bool HasWritePermissionOnDirectory(string path)
        {
            // UNC paths and mapped network drives use the SID-based check, which filters by the
            // current user and their groups. Other paths use the local check.
            if (IsUncPath(path))
            {
                return HasWritePermissionOnDirectoryOnNetwork(path);
            }

            return IsLocallyMappedPath(path) ? HasWritePermissionOnDirectoryOnNetwork(path) : HasWritePermissionOnLocalDirectory(path);
        }

        /// <summary>
        /// Check if path is on a locally mapped drive.
        /// </summary>
        /// <param name="path"></param>Path to directory to check permission to write.</param>
        /// <returns>True for locally mapped drive, otherwise false.</returns>
        private static bool IsLocallyMappedPath(string path)
        {
            // Compares roots, e.g. "Z:\folder" gives root "Z:\", which matches a network drive
            // named "Z:\".
            var rootdrive = DriveInfo.GetDrives().FirstOrDefault(drive => drive.DriveType == DriveType.Network && Directory.GetDirectoryRoot(path).StartsWith(drive.Name, StringComparison.CurrentCultureIgnoreCase));

            return rootdrive != null;
        }

        /// <summary>
        /// Check if path is UNC path.
        /// </summary>
        /// <param name="path"></param>Path to directory to check permission to write.</param>
        /// <returns>True for UNC path on network drive, otherwise false.</returns>
        private static bool IsUncPath(string path)
        {
            // "\\server\share" is UNC. "C:\x" parses as a file URI that is not UNC, and a relative
            // path fails to parse, so both give false.
            return Uri.TryCreate(path, UriKind.Absolute, out Uri result) && result.IsUnc;
        }

        /// <summary>
        /// Check if current user has permissions to write to directory on network path.
        /// </summary>
        /// <param name="path"></param>Path to check permission to write.</param>
        /// <returns>True if user has permissions to write to directory, otherwise false.</returns>
        private static bool HasWritePermissionOnDirectoryOnNetwork(string path)
        {
            LogUtilities.LogDebug("HasWritePermissionOnDirectoryOnNetwork() :: Entered");
            bool allowWriteFolder = false;
            bool allowWriteFolderInherited = false;
            bool denyWriteFolderInherited = false;

            AuthorizationRuleCollection rules;
            WindowsIdentity currentUser;
            WindowsPrincipal principal;

            try
            {
                // Inherited rules are included so that folder permissions coming from parent
                // shares are counted.
                rules = new DirectoryInfo(path).GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
                currentUser = WindowsIdentity.GetCurrent();
                principal = new WindowsPrincipal(currentUser);
            }
            catch (UnauthorizedAccessException ex)
            {
                LogUtilities.LogError("HasWritePermissionOnDirectoryOnNetwork() :: Exited with :: " + ex);

                return false;
            }

            // If the current identity has no user SID, the loop is skipped and the result is
            // false.
            if (currentUser?.User != null)
            {
                LogUtilities.LogDebug("Total number of SecurityIdentifier access rules: " + rules.Count);
                foreach (FileSystemAccessRule rule in rules)
                {
                    LogUtilities.LogDebug(
                        "System access rule Identity Reference: " + rule.IdentityReference +
                        " ::: With attributes: " + "\"HasWriteFlag = " + rule.FileSystemRights.HasFlag(FileSystemRights.Write) + "\" " +
                        "\"HasWriteAttributesFlag = " + rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes) + "\" " +
                        "\"HasWriteDataFlag = " + rule.FileSystemRights.HasFlag(FileSystemRights.WriteData) + "\" " +
                        "\"HasCreateDirectoriesFlag = " + rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) + "\" " +
                        "\"HasCreateFilesFlag = " + rule.FileSystemRights.HasFlag(FileSystemRights.WriteData) + "\" " +
                        "\"AccessControlType = " + rule.AccessControlType);

                    // The cast is valid because the rules were requested as SecurityIdentifier. A
                    // rule counts if it names the user's own SID or a group the user belongs to.
                    if (!rule.IdentityReference.Equals(currentUser.User) && !principal.IsInRole((SecurityIdentifier)rule.IdentityReference))
                    {
                        continue;
                    }

                    if (rule.AccessControlType.Equals(AccessControlType.Deny))
                    {
                        // A deny rule counts if it carries any write-related bit.
                        if (!rule.FileSystemRights.HasFlag(FileSystemRights.Write) &&
                            !rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes) &&
                            !rule.FileSystemRights.HasFlag(FileSystemRights.WriteData) &&
                            !rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) &&
                            !rule.FileSystemRights.HasFlag(FileSystemRights.WriteData))
                        {
                            continue;
                        }

                        if (rule.IsInherited)
                        {
                            LogUtilities.LogDebug(rule.IdentityReference + " has inherited Write Deny.");
                            denyWriteFolderInherited = true;
                        }
                        else
                        {
                            LogUtilities.LogDebug(rule.IdentityReference + " has non inherited Write Deny.");

                            LogUtilities.LogDebug("HasWritePermissionOnDirectoryOnNetwork() :: Exited with : FALSE");
                            // An explicit deny for the user wins at once, whatever rules come
                            // before or after it.
                            return false;
                        }
                    }
                    else if (rule.AccessControlType.Equals(AccessControlType.Allow))
                    {
                        // An allow rule counts only if it carries all of the write-related bits.
                        if (rule.FileSystemRights.HasFlag(FileSystemRights.Write) &&
                            rule.FileSystemRights.HasFlag(FileSystemRights.WriteAttributes) &&
                            rule.FileSystemRights.HasFlag(FileSystemRights.WriteData) &&
                            rule.FileSystemRights.HasFlag(FileSystemRights.AppendData) &&
                            rule.FileSystemRights.HasFlag(FileSystemRights.WriteData))
                        {
                            if (rule.IsInherited)
                            {
                                LogUtilities.LogDebug(rule.IdentityReference + " has inherited Write Allow.");
                                allowWriteFolderInherited = true;
                            }
                            else
                            {
                                LogUtilities.LogDebug(rule.IdentityReference + " has non inherited Write Allow.");
                                allowWriteFolder = true;
                            }
                        }
                    }
                }

                // An explicit allow outweighs inherited denies. Inherited rules decide only when
                // no explicit allow was found.
                if (allowWriteFolder)
                {
                    LogUtilities.LogDebug("HasWritePermissionOnDirectoryOnNetwork() :: Exited with : TRUE");
                    return true;
                }
            }

            LogUtilities.LogDebug("HasWritePermissionOnDirectoryOnNetwork() ::" + "Exited with: " + (allowWriteFolderInherited && !denyWriteFolderInherited));
            return allowWriteFolderInherited && !denyWriteFolderInherited;
        }

        /// <summary>
        /// Check if current user has permissions to write to directory on local machine.
        /// </summary>
        /// <param name="path"></param>Path to check permission to write.</param>
        /// <returns>True if user has permissions to write to directory on local machine, otherwise false.</returns>
        private static bool HasWritePermissionOnLocalDirectory(string path)
        {
            bool allowWriteFolder = false;
            bool denyWriteFolder = false;

            AuthorizationRuleCollection rules;
            try
            {
                // A null rule set or an access error both yield false rather than an exception.
                rules = new DirectoryInfo(path).GetAccessControl()?.GetAccessRules(true, true, typeof(NTAccount));
                if (rules == null)
                {
                    return false;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            foreach (FileSystemAccessRule rule in rules)
            {
                // Requires every bit of Write. This check looks at rules for all accounts, and any
                // matching deny makes the result false.
                if ((rule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                    {
                        allowWriteFolder = true;
                    }
                    else if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        denyWriteFolder = true;
                    }
                }
            }

            return allowWriteFolder && !denyWriteFolder;
        }

        /// <summary>
        /// Check if a directory exists.
        /// </summary>
        /// <param name="directory">Path to directory to check.</param>
        /// <returns>True if directory exists, otherwise false.</returns>
        public bool DirectoryExists(string directory)
        {
            return Directory.Exists(directory);
        }

        ///<inheritdoc cref="FileSystem.GetTempFileName"/>
        public string GetTempFileName()
        {
            return Path.GetTempFileName();
        }

        ///<inheritdoc cref="FileSystem.GetTempPath"/>
        public string GetTempPath()
        {
            return Path.GetTempPath();
        }

        ///<inheritdoc cref="FileSystem.GetRandomFileName"/>
        public string GetRandomFileName()
        {
            return Path.GetRandomFileName();
        }

        ///<inheritdoc cref="FileSystem.ReadRegistryValue"/>
        public string ReadRegistryValue(RegistryHive hive, string subKeyPath, string valueName)
        {
            // Always reads the 32-bit registry view. Returns null when the key or the value is
            // missing.
            using (var localKey = RegistryKey.OpenBaseKey(
                hive,
                RegistryView.Registry32))
            {
                using (var key = localKey.OpenSubKey(subKeyPath))
                {
                    return key?.GetValue(valueName)?.ToString();
                }
            }
        }

        ///<inheritdoc cref="FileSystem.RunProcessAsync"/>
        public async Task<int> RunProcessAsync(Process process)
        {
            // The caller owns the process and must configure it first. WaitForExit blocks a pool
            // thread, and ExitCode is read only after the process has exited.
            process.Start();
            await Task.Run(process.WaitForExit).ConfigureAwait(false);
            return process.ExitCode;
        }

        ///<inheritdoc cref="FileSystem.CreateDirectory(string)"/>
        public DirectoryInfo CreateDirectory(string directory)
        {
            return Directory.CreateDirectory(directory);
        }

        ///<inheritdoc cref="FileSystem.GetFiles"/>
        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetFiles(path, searchPattern, searchOption);
        }

        ///<inheritdoc cref="FileSystem.FileSetWriteAccess"/>
        public void FileSetWriteAccess(string filename)
        {
            NTFS.SetWriteAccess(filename);
        }

        ///<inheritdoc cref="FileSystem.GetCurrentDirectory"/>
        public string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }

        ///<inheritdoc cref="FileSystem.GetSpecialFolderPath"/>
        public string GetSpecialFolderPath(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder);
        }

        ///<inheritdoc cref="FileSystem.NextRandomInteger"/>
        public int NextRandomInteger()
        {
            // Each call seeds a new Random from the clock, so calls made close together can return
            // the same number.
            return new Random().Next();
        }

        ///<inheritdoc cref="FileSystem.GetCurrentProcessId"/>
        public int GetCurrentProcessId()
        {
            return processId;
        }

        ///<inheritdoc cref="FileSystem.GetCurrentManagedThreadId"/>
        public int GetCurrentManagedThreadId()
        {
            return Environment.CurrentManagedThreadId;
        }

        ///<inheritdoc cref="FileSystem.OpenRead"/>
        public FileStream OpenRead(string path)
        {
            return File.OpenRead(path);
        }

        /// <summary>
        /// Opens a file using the default programme registed on the machine
        /// If no programme is defined then win32 explorer is launched with the file selected
        /// </summary>
        /// <param name="path"></param>File path to open</param>
        public void OpenFile(string path)
        {
            // Note: An error will throw if no default program is setup.
            try
            {
                // Opens the file with its associated program. Win32Exception means there is no
                // association, and Explorer is started with the file selected instead.
                Process.Start(path);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                Process.Start(
                    Path.Combine(Environment.GetEnvironmentVariable("SYSTEMROOT"), "explorer.exe"),
                    $"/select,\"{path}\"");
            }
        }

        /// <summary>
        /// To replace the file in backup. Firstly it will copy to the destination, clear the attributes in both source and dest file and place the permissions using inherited security.
        /// </summary>
        ///
        /// <returns></returns>
        public int FileMove(string sourceFileName, string destFileName)
        {
            int retryCount = SafeFileMove(sourceFileName, destFileName);

            // Runs only after the move succeeded; if the move throws, the destination's security
            // is left untouched.
            InheritSecurityPermissions(destFileName);

            return retryCount;
        }

        /// <summary>
        /// Moves a file from source to destination, overwriting if it already exists.
        /// If they are both on the same volume, then an atomic File.Replace() is attempted.
        /// </summary>
        /// <returns>Number of times retry was needed (0 is success on first try).</returns>
        private int SafeFileMove(string sourceFileName, string destFileName)
        {
            // Stays true unless File.Replace reports it could not remove or move the files; then
            // the finally block leaves the backup file in place instead of deleting it.
            bool isRetry = true;     // we are expecting to loop, and a flat overall 30s delay will not work
            string destinationBackupFileName = null;

            int tryCount;
            // Up to 10 tries. Only "in use" errors wait 500 ms and try again, so waiting tops out
            // at 10 * 500 ms = 5 s. The loop never runs out without either breaking or throwing,
            // so the returned count is 0 to 9.
            for (tryCount = 0; tryCount < 10; ++tryCount)   // 10 tries * 500ms = 5s max delay
            {
                try
                {
                    if (FileExists(destFileName))
                    {
                        // Set only when the destination already exists, e.g. "data.xml" gives
                        // "data.xml_backup$". It keeps its value on later tries, so cleanup still
                        // targets it.
                        destinationBackupFileName = destFileName + "_backup$";

                        if (SameFixedNtfsDrive(new DriveInfo(sourceFileName), new DriveInfo(destFileName)))
                        {
                            FileReplace(sourceFileName, destFileName, destinationBackupFileName);
                        }
                        else
                        {
                            // Across volumes the move is a copy followed by a delete, so it is not
                            // atomic. If the delete fails with "in use", the next try finds the
                            // destination present and copies again with overwrite.
                            FileCopy(sourceFileName, destFileName, isOverwrite: true);
                            File.Delete(sourceFileName);
                        }
                    }
                    else
                    {
                        // Reached only when the destination was absent at the check. File.Move
                        // throws if a file appears there in the meantime, and that IOException is
                        // rethrown unless it is an "in use" error.
                        File.Move(sourceFileName, destFileName);
                    }

                    // break out of loop
                    break;
                }
                catch (FileReplaceUnableOnSameVolumeException)
                {
                    isRetry = false;
                    throw;
                }
                catch (IOException exception)
                {
                    LogUtilities.LogWarning("SafeFileMove: source: '{0}', '{1}'", sourceFileName, destFileName);
                    LogUtilities.LogWarning(exception);

                    // check if the exception is because the destination (or backup file) is still in use by another process
                    // this is a fairly common error and does not appear to be recoverable by garbage collection alone
                    if (StringUtilities.Contains(exception.Message, "it is being used by another process", StringComparison.OrdinalIgnoreCase))
                    {
                        LogUtilities.LogWarning("SafeFileMove: {0} of {1}", tryCount + 1, 10);
                        Task.Delay(500).Wait();     // suggest a short delay to allow for the file to unlock
                        GC.Collect();

                        // continue to loop
                        if (tryCount + 1 < 10)
                        {
                            continue;
                        }
                    }

                    throw;
                }
                finally
                {
                    // Repeats won't need to happen again...
                    if (isRetry)
                    {
                        // The finally block also runs on break and continue. The backup is
                        // therefore removed after a success and before each retry, and a failed
                        // delete is ignored.
                        try
                        {
                            if (!string.IsNullOrEmpty(destinationBackupFileName) && FileExists(destinationBackupFileName))
                            {
                                File.Delete(destinationBackupFileName);
                            }
                        }
                        catch
                        {
                            // Yep - File.Delete() might rethrow
                        }
                    }
                }
            }       // for (tryCount = 0; ...

            if (tryCount > 0)
            {
                LogUtilities.LogWarning("SafeFileMove - recovered after retries ({0})", tryCount);
            }

            return tryCount;
        }

        /// <summary>
        /// Turns the two File.Replace messages that mean the files could not be removed or moved
        /// into FileReplaceUnableOnSameVolumeException. SafeFileMove rethrows that exception
        /// without retrying and keeps the backup. Every other exception is logged and rethrown
        /// unchanged.
        /// </summary>
        private void FileReplace(string sourceFileName, string destFileName, string destinationBackupFileName)
        {
            try
            {
                // With ignoreMetadataErrors true, the replace still goes ahead when attributes or
                // ACLs cannot be merged. FileMove then rewrites the file's security afterwards.
                FileReplace(sourceFileName, destFileName, destinationBackupFileName, ignoreMetadataErrors: true);
            }
            catch (IOException exception) when (StringUtilities.Contains(exception.Message, "Unable to remove the file to be replaced", StringComparison.OrdinalIgnoreCase))
            {
                throw new FileReplaceUnableOnSameVolumeException();
            }
            catch (IOException exception) when (StringUtilities.Contains(exception.Message, "Unable to move the replacement file to the file to be replaced", StringComparison.OrdinalIgnoreCase))
            {
                throw new FileReplaceUnableOnSameVolumeException();
            }
            catch (Exception e)
            {
                LogUtilities.LogError("File.Replace: source: '{0}', '{1}'", sourceFileName, destFileName);
                LogUtilities.LogError("File.Replace isn't able to make an atomic replace.  The paths may be on different volumes.  Consider setting environment variable SC_SKIP_SIMREPOSITORY_TEMPFILE to 1.");
                LogUtilities.LogError(e);
                throw;
            }
        }

        ///<inheritdoc cref="FileSystem.SameFixedNtfsDrive"/>
        public virtual bool SameFixedNtfsDrive(DriveInfo d1, DriveInfo d2)
        {
            // short-circuit if no flexibility is provided
            if (d1.DriveType != DriveType.Fixed ||
                d2.DriveType != DriveType.Fixed ||
                !string.Equals(d1.DriveFormat, "NTFS", StringComparison.OrdinalIgnoreCase) ||
                !string.Equals(d2.DriveFormat, "NTFS", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // identify drives such as D:\, E:\, etc
            return string.Equals(d1.Name, d2.Name, StringComparison.OrdinalIgnoreCase);
        }

        private static void InheritSecurityPermissions(string destFileName)
        {
            FileSecurity dirInfo;
            try
            {
                dirInfo = File.GetAccessControl(Path.GetDirectoryName(destFileName));
            }
            catch (PlatformNotSupportedException)
            {
                // No Windows access rules here (Mono on Linux): the file keeps the permissions it
                // was given by the move.
                return;
            }

            // Clears the protection flag so the file takes the inheritable rules of its folder.
            // The descriptor read from the folder is then written onto the file.
            dirInfo.SetAccessRuleProtection(false, false);
            File.SetAccessControl(destFileName, dirInfo);
        }

        public static void HandleTempOverride()
        {
            try
            {
                // A missing or empty setting leaves TEMP and TMP untouched.
                string tempFolderPath = ConfigurationManager.AppSettings["TempFolderPath"];
                if (string.IsNullOrEmpty(tempFolderPath))
                {
                    return;
                }

                // The path must contain the instance placeholder, so each instance gets its own
                // folder; everything in that folder is deleted below.
                if (!StringUtilities.Contains(tempFolderPath, "%SIMCENTRAL_INSTANCE%", StringComparison.InvariantCultureIgnoreCase))
                {
                    // This is likely a misconfiguration
                    LogUtilities.LogInfo("Environment %SIMCENTRAL_INSTANCE% missing from TempFolderPath setting: '{0}'", tempFolderPath);
                    return;
                }

                // E.g. "%SIMCENTRAL_INSTANCE%\TEMP\" expands, becomes absolute and loses its
                // trailing separator, giving a path such as "D:\inst\TEMP".
                tempFolderPath = Path.GetFullPath(Environment.ExpandEnvironmentVariables(tempFolderPath));
                tempFolderPath = tempFolderPath.TrimEnd(Path.DirectorySeparatorChar);

                LogUtilities.LogInfo("TempFolderPath override: '{0}'", tempFolderPath);

                // CreateDirectory does not throw if the folder exists; the Exists check catches a
                // folder that still could not be made.
                Directory.CreateDirectory(tempFolderPath);
                if (!Directory.Exists(tempFolderPath))
                {
                    LogUtilities.LogInfo("Directory unavailable: '{0}'", tempFolderPath);
                    return;
                }

                string primaryTemp = Environment.GetEnvironmentVariable("TEMP");
                string secondaryTemp = Environment.GetEnvironmentVariable("TMP");
                // Without a target these change only this process's variables. Path.GetTempPath
                // reads them, so later temp files go to the new folder.
                Environment.SetEnvironmentVariable("TEMP", tempFolderPath);
                Environment.SetEnvironmentVariable("TMP", tempFolderPath);

                LogUtilities.LogInfo("Previous TEMP folder: {0}", primaryTemp);
                if (primaryTemp != secondaryTemp)
                {
                    LogUtilities.LogInfo("Previous TMP folder: {0}", secondaryTemp);
                }

                // Wipe the contents in %SIMCENTRAL_INSTANCE%\TEMP\
                ClearFolder(tempFolderPath);
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the caller carries on with whatever TEMP
                // and TMP were set at that point.
                LogUtilities.LogError(ex);
            }
        }

        /// <summary>
        /// Deletes the contents but not the folder itself. Files go first, then each subfolder is
        /// emptied before its non-recursive Delete. A locked file makes its delete fail silently
        /// and keeps its parent folders too.
        /// </summary>
        public static void ClearFolder(string tempFolderPath)
        {
            var tempFolder = new DirectoryInfo(tempFolderPath);
            foreach (var file in tempFolder.GetFiles())
            {
                try
                {
                    LogUtilities.LogInfo("...Deleting temp file: {0}", file.FullName);
                    file.Delete();
                }
                catch (Exception)
                {
                    /* Not the highest priority to log this: let main application issue anomalies */
                }
            }

            foreach (var folder in tempFolder.GetDirectories())
            {
                ClearFolder(folder.FullName);
                try
                {
                    LogUtilities.LogInfo("...Deleting temp folder: {0}", folder.FullName);
                    folder.Delete();
                }
                catch (Exception)
                {
                    /* Not the highest priority to log this: let main application issue anomalies */
                }
            }
        }

        ///<inheritdoc cref="FileSystem.FileDelete"/>
        public void FileDelete(string path)
        {
            File.Delete(path);
        }

        ///<inheritdoc cref="FileSystem.FileCreate(string, int)"/>
        public FileStream FileCreate(string path, int bufferSize)
        {
            return File.Create(path, bufferSize);
        }

        ///<inheritdoc cref="FileSystem.FileCreate(string)"/>
        public FileStream FileCreate(string path)
        {
            return File.Create(path);
        }

        /// <summary>
        /// Creates a file and returns it as a stream.
        /// </summary>
        public Stream FileCreateAsStream(string path)
        {
            return File.Create(path);
        }

        ///<inheritdoc cref="FileSystem.FileCopy(string, string)"/>
        public void FileCopy(string sourceFileName, string destFileName)
        {
            File.Copy(sourceFileName, destFileName);
        }

        ///<inheritdoc cref="FileSystem.FileCopy(string, string, bool)"/>
        public void FileCopy(string sourceFileName, string destFileName, bool isOverwrite)
        {
            File.Copy(sourceFileName, destFileName, isOverwrite);
        }

        /// <inheritdoc cref="FileSystem.DateTimeNow"/>
        public DateTime DateTimeNow()
        {
            return DateTime.Now;
        }

        /// <inheritdoc cref="FileSystem.DateTimeUtcNow"/>
        public DateTimeOffset DateTimeUtcNow()
        {
            return DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Provides the location of the currently executing assembly
        /// </summary>
        /// <returns>Current assembly path</returns>
        public string GetEntryAssembly()
        {
            // Returns the location of the assembly that holds this class, not the process entry
            // assembly.
            return Assembly.GetExecutingAssembly().Location;
        }

        ///<inheritdoc cref="FileSystem.TickCount"/>
        public int TickCount => Environment.TickCount;

        ///<inheritdoc cref="FileSystem.DirectoryCopy"/>
        public void DirectoryCopy(string sourceDir, string destinationDir, bool recursive)
        {
            // Get the subdirectories for the specified directory.
            var dir = new DirectoryInfo(sourceDir);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory not found: " + dir.FullName);
            }

            // Subfolders are listed before the destination is created, so a destination inside the
            // source is not copied into itself.
            var dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            Directory.CreateDirectory(destinationDir);

            // Get the files in the directory and copy them to the new location.
            foreach (var file in dir.GetFiles())
            {
                string temppath = Path.Combine(destinationDir, file.Name);
                // Throws if the file already exists at the destination, since CopyTo does not
                // overwrite.
                file.CopyTo(temppath);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (recursive)
            {
                foreach (var subdir in dirs)
                {
                    string temppath = Path.Combine(destinationDir, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, true);
                }
            }
        }

        ///<inheritdoc cref="FileSystem.DeleteDirectory"/>
        public void DeleteDirectory(string path, bool recursive)
        {
            // With recursive false this throws if the folder is not empty.
            Directory.Delete(path, recursive);
        }

        ///<inheritdoc cref="FileSystem.EnumerateDirectories"/>
        public IEnumerable<string> EnumerateDirectories(string path)
        {
            return Directory.EnumerateDirectories(path);
        }
    }
}
