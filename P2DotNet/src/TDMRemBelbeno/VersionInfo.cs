/*
 * Holds a product's primary and secondary version strings, which XmlSerializer fills from the
 * SupportedVersion element of a ProductInfo.
 */
using System.Xml.Serialization;

namespace TDMRemBelbeno
{
    //__________________________________________________________________________
    /// <summary>
    /// Class :	VersionInfo
    /// <para></para>
    /// Summary:	Contains the primary & secondary version number of a product.
    /// <para></para>
    /// Remarks : Primary,Secondary.
    /// </summary>
    public class VersionInfo
    {
        #region Private Data Member
        private string m_Primary;
        private string m_Secondary;
        #endregion

        #region Public Interfaces
        /// <summary>
        /// Both properties are strings, so values such as 10 or 2.1 arrive as text and are not
        /// parsed or compared here; an absent element leaves null.
        /// </summary>
        public string Primary
        {
            set
            {
                this.m_Primary = value;
            }
            get
            {
                return this.m_Primary;
            }
        }

        public string Secondary
        {
            set
            {
                this.m_Secondary = value;
            }
            get
            {
                return this.m_Secondary;
            }
        }
        #endregion
    }
}
