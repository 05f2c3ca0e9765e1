using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Ixvoto.Utilities.Env
{
	// Note: When this interface is modified, the derived class MockSystemEnvironment should also be checked for changes if appropriate.
	// Modifying this interface is only necessary when we need to add/change the functionality of the System.Type or System.Environment class

	public interface ISystemEnvironment
	{
		/// <summary>
		/// Wraps Environment and file-system calls behind an interface so they can be replaced, for
		/// example by a mock in tests.
		/// </summary>
		string GetEnvironmentVariable(string variable, EnvironmentVariableTarget target);
		string GetEnvironmentVariable(string variable);
		string ExpandEnvironmentVariables(string variable);
		void SetEnvironmentVariable(string variable, string value, EnvironmentVariableTarget target);

		bool FileExists(string filename);
		void FileReplace(string sourceFileName, string destinationFileName, string destinationBackupFileName, bool ignoreMetadataErrors);
		void FileWriteAllText(string filePath, string fileContent);
		byte[] FileReadAllBytes(string filePath);
		string FileReadAllText(string filePath);
		long GetFileInfoLength(string filePath);
		bool HasWritePermissionOnDirectory(string directoryPath);
		bool DirectoryExists(string directory);
		string GetTempFileName();
		DirectoryInfo CreateDirectory(string directory);
		void DirectoryCopy(string sourceDir, string destinationDir, bool recursive);
		void DeleteDirectory(string path, bool recursive);
		IEnumerable<string> EnumerateDirectories(string path);
		void FileSetWriteAccess(string filename);

		string GetCurrentDirectory();
		string GetSpecialFolderPath(Environment.SpecialFolder folder);
		/// <summary>
		/// Returns a random integer; how it is produced is decided by the implementation.
		/// </summary>
		int NextRandomInteger();
		int GetCurrentProcessId();
		DateTime DateTimeNow();
		DateTimeOffset DateTimeUtcNow();
		/// <summary>
		/// TickCount is an Int32 of milliseconds and wraps around after about 24.9 days, so compare
		/// differences rather than absolute values.
		/// </summary>
		int TickCount { get; }
		int GetCurrentManagedThreadId();
		FileStream OpenRead(string path);

		/// <summary>
		/// Calls the native "open file" operation on a local file
		/// This must be a local file or else the function will throw an exception.
		/// Using this method is very useful as it is able to work with a shared file, whereas .NET works exclusively.
		/// </summary>
		/// <param name="path">Fully-qualified path to the file. By the time it gets to Windows, a path with /, /.., .\, or .. in it will error.
		/// If path starts with \\, a ? or a drive letter (i.e. c:), assumes it is already fully-qualified and does
		/// no prepending operations. Otherwise prepends a path to make it fully-qualified using static cWorkingDirectory
		/// found using GetCurrentDirectory. Once it gets to Windows it will use these rules to prepend: If it starts with \\?\, don't prepend and tell Windows that. If it starts with \, prepend the drive letter we're running on.
		/// Otherwise, prepend the \\?\ and we're running on unless our cWorkingDirectory violates the rules above about /,..,..\,etc.
		/// </param>
		void OpenFile(string path);

		/// <summary>
		/// Returns an int status rather than throwing; what the values mean is decided by the
		/// implementation.
		/// </summary>
		int FileMove(string sourceFileName, string destFileName);

		bool SameFixedNtfsDrive(DriveInfo d1, DriveInfo d2);

		string GetEntryAssembly();

		void FileDelete(string path);

		void FileCopy(string sourceFileName, string destFileName);
		void FileCopy(string sourceFileName, string destFileName, bool isOverwrite);
	    FileStream FileCreate(string path, int bufferSize);

	    /// <summary>
		/// Creates or overwrites a file in the specified path.
		/// </summary>
		/// <param name="path">The path and name of the file to create.</param>
		/// <returns></returns>
		FileStream FileCreate(string path);

		/// <summary>
		/// Creates or overwrites the specified file.
		/// </summary>
		/// <param name="path"> Full path to the file to create
		/// Valid path values and their results: 	"" throws exception, path = cCurrentWorkingDirectory
		///											"           foo.bar" will create file 'foo.bar' at location 'cCurrentWorkingDirectory\foo.bar'
		///											"           .\bar.foo" will create filename at 'cCurrentWorkingDirectory\bar.foo'
		///											"..\..\..\bizz.buzz" will go up 3 levels as "cCurrentWorkingDirectory" is on the second level and create 'bizz.buzz' there.
		///											"c:\this\file\path" will create 'path' at 'c:\this\file'
		///											"\this\path" will create file at '\this\path' on the current drive if the drive exists on PC. If not, throws exception.
		/// 										"\\machine\this\path" will create path at the UNC path. If machine doesn't exist on network, exception is thrown
		/// 										"\\?\c:\this\path" - just lops off the \\?\ prefix and goes great.
		/// Invalid path values and their results: ".." will be the case that if the number of ".." is the same depth or deeper. 
		///											".\" throws exception
		///
		///</param>
		Stream FileCreateAsStream(string path);

		/// <returns>
		/// The random file name.
		/// </returns>
		/// <remarks>
		/// GetTempFileName creates a temporary file. This does not generate random file names
		/// </remarks>
		string GetRandomFileName();

		/// <summary>
		/// GetTempPath only returns a folder; GetTempFileName creates a file.
		/// </summary>
		string GetTempPath();

		string[] GetFiles(string scriptsFolderPath, string fileNamePattern, SearchOption allDirectories);
		string ReadRegistryValue(RegistryHive hive, string subKeyPath, string valueName);
		Task<int> RunProcessAsync(Process process);
	}
}
