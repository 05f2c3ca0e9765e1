using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TDMRemBelbeno
{
    /// <summary>
    /// Contains the product names & their supported version numbers.
    /// </summary>
    [XmlRoot("ProdSupportInfo")]
    public class ProductSupportInfo
    {
        /// <summary>
        /// Deserialized from repeated Product elements directly under the root.
        /// </summary>
        private ProductInfo[] m_ProdList;

        [System.Xml.Serialization.XmlElementAttribute("Product",
            ElementName = "Product")]
        public ProductInfo[] ProdList
        {
            get
            {
                return this.m_ProdList;
            }
            set
            {
                this.m_ProdList = value;
            }
        }

        /// <summary>
        /// Deserializes the other product's supported version numbers from ProdSupportInfo.xml.
        /// </summary>
        /// <param name="prodSupportInfo">Other product's supported version info object(Output Argument).</param>
        public static void Deserialize(out ProductSupportInfo prodSupportInfo)
        {
            string path = "";
            bool folderFound = false;

            // get the TDM's bin directory and go to its parent directory
            string tdmLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;

            // The folder holding this assembly; the search below starts at its parent, so the
            // assembly folder itself is never checked.
            int index = tdmLocation.LastIndexOf("\\");
            string tdmLocationDir = tdmLocation;
            if (index > -1)
                tdmLocationDir = tdmLocation.Substring(0, index);

            // search only 4 levels deep
            for (int i = 0; i < 4; ++i)
            {
                // Walks up at most four parents; GetParent returns null at a drive root, and
                // the search stops there.
                DirectoryInfo parentDir = Directory.GetParent(tdmLocationDir);
                if (parentDir == null)
                {
                    break;
                }
                tdmLocationDir = parentDir.FullName;
                if (Directory.Exists(tdmLocationDir + @"\Help"))
                {
                    path = tdmLocationDir + @"\Help";
                    folderFound = true;
                }

                if (folderFound)
                {
                    break; 
                }
            }  
            
            prodSupportInfo = null;
            XmlSerializer reader = new XmlSerializer(typeof(ProductSupportInfo));

            // If no Help folder was found, path stays empty and the file is opened relative to the
            // current directory, throwing when it is absent.
            StreamReader file = File.OpenText(path + @"\ProdSupportInfo.xml");
            try
            {
                prodSupportInfo = (ProductSupportInfo)reader.Deserialize(file);
            }
            finally
            {
                // The reader is closed even if Deserialize throws.
                file.Close();
            }
        }
    }

    public class TDMInstallInfo
    {
        /// <summary>
        /// Registry subkey path, relative to a root hive chosen by the caller.
        /// </summary>
        public string tdmRegKeyRoot = @"Software\ZALDELIN\TDM";
    }
}
