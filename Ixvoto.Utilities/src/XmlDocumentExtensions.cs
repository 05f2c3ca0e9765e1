/*
 * Loads XML into an XmlDocument from a string or a file path through an XmlReader. The reader's
 * XmlResolver is null, so external resources such as referenced DTDs or entities are not fetched.
 */
using System.IO;
using System.Xml;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// These extensions will create secure versions of the inherited XmlDocument.Load<> methods.
    /// </summary>
    public static class XmlDocumentExtensions
    {
        public static void LoadXmlSecure(this XmlDocument document, string xml)
        {
            // The StringReader is not disposed on its own, but the XmlReader created from it is
            // disposed after loading.
            var sReader = new StringReader(xml);
            var settings = new XmlReaderSettings() {XmlResolver = null};

            using (var reader = XmlReader.Create(sReader, settings))
            {
                document.Load(reader);
            }
        }

        public static void LoadSecure(this XmlDocument document, string filePath)
        {
            var settings = new XmlReaderSettings() { XmlResolver = null };

            // The settings keep their default DTD handling, so input that contains a DTD makes the
            // reader throw rather than process it.
            using (var reader = XmlReader.Create(filePath, settings))
            {
                document.Load(reader);
            }
        }
    }
}
