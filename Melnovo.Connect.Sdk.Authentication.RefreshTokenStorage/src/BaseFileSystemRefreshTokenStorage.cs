/*
 * Keeps one encrypted refresh-token value per application id, as a file in a ".melnovo" directory
 * under a chosen special folder. Each value is serialized to JSON, encoded as UTF-16 bytes,
 * protected with ProtectedData (DPAPI) using the scope and entropy fixed at construction, and
 * stored as Base64 text. The public load, save and delete calls all act on the id given to the
 * constructor. GetAllRefreshTokens instead scans the directory and loads every id it can derive
 * from the file names. Subclasses only choose the folder and the protection scope.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Core;

namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage
{
    [ExcludeFromCodeCoverage]
    public abstract class BaseFileSystemRefreshTokenStorage : IBaseFileSystemRefreshTokenStorage, IRefreshTokenStorage, IBatchRefreshTokenStorage
    {
        /// <summary>
        /// Appended to the application id to form the file name, so id "app1" gives
        /// "app1_credentials"; GetApplicationIdFromFilePath strips it off again.
        /// </summary>
        const string _credentials_file_suffix = "_credentials";
        private readonly DataProtectionScope _dataProtectionScope;
        private readonly byte[] _entropy;
        private readonly string _applicationId;
        private readonly Environment.SpecialFolder _folder;

        protected BaseFileSystemRefreshTokenStorage(string applicationId, DataProtectionScope dataProtectionScope,
            Environment.SpecialFolder folder)
        {
            _applicationId = applicationId;
            _folder = folder;
            _dataProtectionScope = dataProtectionScope;
            // Entropy is computed once here, so construction throws when no network interface is
            // listed. Saved values only decrypt while the same first interface address, processor
            // count byte and concrete type name are seen.
            _entropy = GetEntropy();
        }

        /// <summary>
        /// Instances built with the parameterless subclass constructors pass a null id and fail
        /// this check. A missing, blank or unreadable file gives null rather than an exception.
        /// </summary>
        public virtual async Task<RefreshTokenStorageValue> LoadAsync()
        {
            if (string.IsNullOrWhiteSpace(_applicationId))
            {
                throw new InvalidOperationException("application id must be set in ctor");
            }

            return await LoadAsync(_applicationId);
        }

        public async Task SaveAsync(RefreshTokenStorageValue value)
        {
            if (string.IsNullOrWhiteSpace(_applicationId))
            {
                throw new InvalidOperationException("application id must be set in ctor");
            }

            var credentialsDirectoryPath = GetCredentialsDirectoryPath();
            if (!Directory.Exists(credentialsDirectoryPath))
            {
                Directory.CreateDirectory(credentialsDirectoryPath);
            }

            var credentialsFile = GetCredentialsFilePath(_applicationId);
            // FileMode.Create overwrites any earlier file for this id, so each save replaces the
            // whole stored value.
            using (var fileStream = File.Open(credentialsFile, FileMode.Create, FileAccess.ReadWrite))
            {
                using (var writer = new StreamWriter(fileStream))
                {
                    writer.AutoFlush = true;
                    await writer.WriteAsync(Encrypt(value));
                }
            }
        }

        public Task DeleteAsync()
        {
            if (string.IsNullOrWhiteSpace(_applicationId))
            {
                throw new InvalidOperationException("application id must be set in ctor");
            }

            var credentialsFile = GetCredentialsFilePath(_applicationId);

            if (!File.Exists(credentialsFile))
            {
                return Task.CompletedTask;
            }

            // Delete failures are reported through the returned task.
            try
            {
                File.Delete(credentialsFile);
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }

            return Task.CompletedTask;
        }

        public async Task<IEnumerable<ApplicationRefreshToken>> GetAllRefreshTokens()
        {
            var tokenData = new List<ApplicationRefreshToken>();
            var credentialsDirectoryPath = GetCredentialsDirectoryPath();

            if (!Directory.Exists(credentialsDirectoryPath))
                return new List<ApplicationRefreshToken>();

            var files = Directory.GetFiles(credentialsDirectoryPath);
            foreach (var filePath in files)
            {
                var applicationId = GetApplicationIdFromFilePath(filePath);
                // Several files can map to one id, for example "abc_credentials" and "abc_old",
                // and each id is loaded only once.
                if (tokenData.Any(t => t.ApplicationId == applicationId))
                    continue;
                // This loads from the id plus the suffix, not from filePath itself. A file like
                // "abc_old" therefore only contributes if "abc_credentials" exists and decrypts;
                // null results are skipped.
                var refreshTokenData = await LoadAsync(applicationId).ConfigureAwait(false);
                if (refreshTokenData != null)
                {
                    tokenData.Add(new ApplicationRefreshToken
                    {
                        ApplicationId = applicationId,
                        RefreshToken = refreshTokenData.RefreshToken,
                        AccessToken = refreshTokenData.AccessToken
                    });
                }
            }

            return tokenData;
        }

        public string GetCredentialsFilePath(string applicationId)
        {
            return Path.Combine(GetCredentialsDirectoryPath(), applicationId + _credentials_file_suffix);
        }

        /// <summary>
        /// Any failure gives null: a missing or blank file, a value that fails to unprotect (that
        /// file is deleted), and, through the outer empty catch, any other read, decode or delete
        /// exception.
        /// </summary>
        private async Task<RefreshTokenStorageValue> LoadAsync(string applicationId)
        {
            var credentialsFile = GetCredentialsFilePath(applicationId);
            if (!File.Exists(credentialsFile))
            {
                return null;
            }

            try
            {
                using (var fileStream = File.OpenRead(credentialsFile))
                {
                    using (var reader = new StreamReader(fileStream))
                    {
                        var text = await reader.ReadToEndAsync();

                        if (string.IsNullOrWhiteSpace(text))
                        {
                            return null;
                        }
                        try
                        {
                            return Decrypt(text);
                        }
                        catch (CryptographicException)
                        {
                            // cannot be decrypted by this user, delete
                            fileStream.Dispose();
                            // The stream was disposed just before this, so the file is no longer
                            // held open by this reader when it is deleted.
                            File.Delete(credentialsFile);
                            return null;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        private string GetCredentialsDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(_folder), ".melnovo");
        }

        private static string GetApplicationIdFromFilePath(string filePath)
        {
            string fileName = Path.GetFileName(filePath);

            // The match ignores case: "app1_credentials" gives "app1", and "APP1_CREDENTIALS"
            // gives "APP1".
            if (fileName.EndsWith(_credentials_file_suffix, StringComparison.CurrentCultureIgnoreCase))
            {
                return fileName.Substring(0, fileName.Length - _credentials_file_suffix.Length);
            }

            // Fallback for other names: "abc_old" gives "abc", and "plain" stays "plain".
            return fileName.Contains("_") ? fileName.Split('_').First() : fileName;
        }

        private RefreshTokenStorageValue Decrypt(string text)
        {
            var result = ProtectedData.Unprotect(Convert.FromBase64String(text), _entropy, _dataProtectionScope);
            return ConnectJsonConvert.DeserializeObject<RefreshTokenStorageValue>(Encoding.Unicode.GetString(result));
        }

        private string Encrypt(RefreshTokenStorageValue text)
        {
            // The inverse of Decrypt: object to JSON, JSON to UTF-16 bytes, bytes protected with
            // this instance's entropy and scope, then Base64.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(ConnectJsonConvert.SerializeObject(text)), _entropy, _dataProtectionScope));
        }

        private byte[] GetEntropy()
        {
            // The type name is that of the runtime subclass. Two subclasses on the same machine
            // therefore use different entropy, and neither can unprotect the other's files.
            return GetMacAddress().Concat(GetProcessorCount()).Concat(GetClassName()).ToArray();
        }

        private static byte[] GetMacAddress()
        {
            // Takes whichever interface is listed first, so a change in that order changes the
            // entropy.
            return NetworkInterface.GetAllNetworkInterfaces().First().GetPhysicalAddress().GetAddressBytes();
        }

        private static IEnumerable<byte> GetProcessorCount()
        {
            // Only the low byte is kept: 8 processors give 8, and 260 give 4.
            yield return (byte)Environment.ProcessorCount;
        }

        private byte[] GetClassName()
        {
            return Encoding.Unicode.GetBytes(GetType().Name);
        }
    }
}
