/*
 * Reads CryptographicConfiguration entries from one file in the same format the connection store
 * uses: Base64 text of DPAPI current-user protected, UTF-8 encoded XML. The file is reloaded and
 * decrypted on every access to All.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class XmlFileCryptographicConfigurationRepository : IRepository<CryptographicConfiguration, string>
    {
        #region [ Data Members ]
        FileInfo cacheInfoField;
        #endregion

        #region [ Constructors/Destructors ]

        private XmlFileCryptographicConfigurationRepository()
        {
        }

        public XmlFileCryptographicConfigurationRepository(string fileName)
        {
            string defaultFilename = fileName;
            // A null or empty name falls back to crypto.dat, relative to the current working
            // directory.
            if(string.IsNullOrEmpty(defaultFilename))
            {
                defaultFilename = "crypto.dat";
            }

            cacheInfoField = new FileInfo(defaultFilename);
            // Unlike the connection store, a missing directory is not replaced by a default, and
            // construction fails with ArgumentOutOfRangeException. Invalid path characters let
            // FileInfo's own exception escape.
            if(!cacheInfoField.Directory.Exists)
            {
                throw new ArgumentOutOfRangeException("fileName");
            }
        }

        #endregion

        #region [ Helper Functions ]

        private static IQueryable<CryptographicConfiguration> LoadCache(FileInfo file)
        {
            List<CryptographicConfiguration> cache = new List<CryptographicConfiguration>();
            if (file == null)
            {
                throw new ArgumentNullException("file");
            }
            // The directory is checked again at load time, so removing it later makes every read
            // of All throw.
            if (!file.Directory.Exists)
            {
                throw new ArgumentOutOfRangeException("file", "The directory specified does not exist.");
            }

            // Any read, decode, unprotect or XML failure, including a file that does not exist
            // yet, returns an empty set rather than throwing.
            try
            {
                string data = File.ReadAllText(file.FullName);
                if (!string.IsNullOrEmpty(data))
                {
                    var encrypted = data.FromBase64ToByteArray();
                    var decrypted = ProtectedData.Unprotect(encrypted, null, DataProtectionScope.CurrentUser);
                    var decoded = System.Text.Encoding.UTF8.GetString(decrypted);
                    cache = decoded.FromXml<List<CryptographicConfiguration>>();
                }
            }
            catch { }

            return cache.AsQueryable();
        }

        #endregion

        #region [ IRepository<CryptographicConfiguration> members ]

        public IQueryable<CryptographicConfiguration> All
        {
            get
            {
                return LoadCache(this.cacheInfoField);
            }
        }
        #endregion
    }
}
