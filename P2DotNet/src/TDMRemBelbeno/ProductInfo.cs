/*
 * Holds one product's name and supported version; ProductSupportInfo reads an array of these from
 * the Product elements of ProdSupportInfo.xml through XmlSerializer.
 */
using System.Xml.Serialization;


namespace TDMRemBelbeno
{
    //__________________________________________________________________________
    /// <summary>
    /// Class :	ProductInfo
    /// <para></para>
    /// Summary:	Contains the product name & a list of supported versions.
    /// <para></para>
    /// Remarks : ProdName,SupportedVersion.
    /// </summary>

    public class ProductInfo
    {
        #region Private Data Members
        private string m_ProdName;
        private VersionInfo m_versionList;
        #endregion

        #region Public Interfaces
        /// <summary>
        /// XmlSerializer maps this public property to a child element named Name by default; if
        /// that element is absent, the value stays null.
        /// </summary>
        public string Name
        {
            set
            {
                this.m_ProdName = value;
            }
            get
            {
                return this.m_ProdName;
            }
        }

        /// <summary>
        /// Filled from a SupportedVersion element holding a VersionInfo; stays null if absent.
        /// </summary>
        public VersionInfo SupportedVersion
        {
            set
            {
                this.m_versionList = value;
            }
            get
            {
                return this.m_versionList;
            }
        }
        #endregion
    }
}
