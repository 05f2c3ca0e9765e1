using System;
using System.Xml.Linq;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Text forms of an XDocument.
    /// </summary>
    public static class XDocumentExtensions
    {
        /// <summary>
        /// The whole document as text: its declaration (when it has one) on the first line, then the
        /// elements as the options format them.
        /// </summary>
        public static string ToXmlString(this XDocument document, SaveOptions options)
        {
            string body = document.ToString(options);
            return document.Declaration == null ? body : document.Declaration + Environment.NewLine + body;
        }
    }
}
