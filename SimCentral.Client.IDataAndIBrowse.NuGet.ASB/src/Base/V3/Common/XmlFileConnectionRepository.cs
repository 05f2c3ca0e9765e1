/*
 * Keeps Connection entries in one file as a Base64 string of DPAPI-protected, UTF-8 encoded XML,
 * which only the same Windows user can decrypt. Every read of All loads and decrypts the whole
 * file, and Add and Remove rewrite it completely. No in-memory copy is shared between calls or
 * instances.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class XmlFileConnectionRepository : IRepository<Connection, Guid>
    {
        #region [ Data Members ]
        FileInfo cacheFile;
        #endregion

        #region [ Constructors/Destructors ]

        private XmlFileConnectionRepository()
        {
        }

        public XmlFileConnectionRepository(string configuration)
        {
            try
            {
                // An unusable path makes FileInfo throw (null, empty or invalid characters); that
                // case and a missing directory both fall back to connections.xml, resolved against
                // the current working directory.
                cacheFile = new FileInfo(configuration);
                if (!cacheFile.Directory.Exists)
                {
                    cacheFile = new FileInfo("connections.xml");
                }
            }
            catch
            {
                cacheFile = new FileInfo("connections.xml");
            }
        }

        #endregion

        #region [ Helper Functions ]

        private static IQueryable<Connection> LoadCache(FileInfo file)
        {
            List<Connection> cache = new List<Connection>();
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            // Directory checks run on every load, so deleting the folder after construction makes
            // reads throw instead of returning empty.
            if (!file.Directory.Exists)
            {
                throw new ArgumentOutOfRangeException("file", "The directory specified does not exist.");
            }

            // A missing file, corrupt Base64, data protected by another user or malformed XML all
            // end in the catch and yield an empty set, which looks the same as a store with no
            // entries.
            try
            {
                string data = File.ReadAllText(file.FullName);
                if (!string.IsNullOrEmpty(data))
                {
                    var encrypted = data.FromBase64ToByteArray();
                    var decrypted = ProtectedData.Unprotect(encrypted, null, DataProtectionScope.CurrentUser);
                    var decoded = System.Text.Encoding.UTF8.GetString(decrypted);
                    cache = decoded.FromXml<List<Connection>>();
                }
            }
            catch { }

            return cache.AsQueryable();
        }

        private static bool SaveCache(FileInfo file, IQueryable<Connection> cache)
        {
            bool result = false;
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            if (!file.Directory.Exists)
            {
                throw new ArgumentOutOfRangeException("file", "The directory specified does not exist.");
            }
            if (cache == null)
            {
                throw new ArgumentNullException("cache");
            }
            try
            {
                // Distinct drops only entries that Connection's own equality treats as equal; Add
                // handles replacement of an entry with the same Id separately.
                string serializedString = cache.Distinct().ToXml(true);
                byte[] encodedData = System.Text.Encoding.UTF8.GetBytes(serializedString);
                byte[] encryptedData = ProtectedData.Protect(encodedData, null, DataProtectionScope.CurrentUser);
                string transmitData = encryptedData.FromByteArrayToBase64();
                File.WriteAllText(file.FullName, transmitData);
                result = true;
            }
            catch { }

            // True only when the whole encode, protect and write sequence finished; any failure
            // there is swallowed and reported as false.
            return result;
        }

        #endregion

        #region [ IRepository<Connection, Guid> ]

        public IQueryable<Connection> All
        {
            get
            {
                return LoadCache(this.cacheFile);
            }
        }

        public Connection GetSpecific(Guid key)
        {
            // Loads the full file on each call and returns null when no entry has the key.
            return (from c in this.All where c.Id == key select c).FirstOrDefault();
        }

        public ArchestrAResult Add(Connection element)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            if (element != null)
            {
                try
                {
                    // Replacement example: the file holds A (Id 1) and B (Id 2); adding A2 with Id
                    // 1 first writes [B], then reloads and writes [B, A2]. A replaced entry
                    // therefore moves to the end, and the file is written twice.
                    var existing = (from c in this.All where c.Id == element.Id select c).FirstOrDefault();
                    if (existing != null)
                    {
                        this.Remove(existing.Id);
                    }
                    List<Connection> cache = new List<Connection>(this.All);
                    cache.Add(element);
                    // A failed write is reported as failure.
                    if (!SaveCache(this.cacheFile, cache.AsQueryable()))
                    {
                        result.Success = false;
                    }
                }
                catch (Exception ex)
                {
                    result.AddException(ex);
                }
            }
            else
            {
                // A null element is not stored and is reported only by clearing Success.
                result.Success = false;
            }
            return result;
        }

        public ArchestrAResult Remove(Guid key)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            try
            {
                List<Connection> cache = new List<Connection>(this.All);
                List<Connection> newCache = new List<Connection>();
                // An unknown key still rewrites the file with the same entries and reports success
                // if the write works.
                foreach(var c in cache)
                {
                    if (c.Id != key)
                    {
                        newCache.Add(c);
                    }
                }
                if (!SaveCache(this.cacheFile, newCache.AsQueryable()))
                {
                    result.Success = false;
                }
            }
            catch (Exception ex)
            {
                result.AddException(ex);
            }

            return result;
        }
        #endregion
    }
}
