/*
 * Turns an in-memory library into a new XML element tree by running the XML-assembling visitor
 * over it.
 */
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using System.Xml.Linq;
using SimCentral.Server.Shared;
using System;
using SimCentral.Server.LibraryManagement.Engineering;

namespace SimCentral.Server.LibraryManagement.Repository
{
    #region Public Static Methods

    /// <summary>
    /// The class for the extension methods.
    /// </summary>
    public static class LibraryRepositoryUtility
    {

        public static XElement GetXElementClone(this Library library)
        {
            // This is the same schema namespace that LibraryFile.ExportToXml uses, so the element
            // names here match an export.
            var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            // The empty array adds no extra elements to the result.
            return AssembleXmlMsgVisitor.AssembleXmlMsg(library, ns, Array.Empty<XElement>());
        }

        #endregion Public Static Methods
    }
}
