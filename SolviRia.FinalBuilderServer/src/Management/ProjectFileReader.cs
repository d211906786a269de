/*
 * Loads the whole project file into an XmlDocument once, in the constructor, so later XPath
 * queries read from memory.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using SolviRia.FinalBuilderServer.ServerAPI;

namespace SolviRia.FinalBuilderServer.Management
{
    /// <summary>
    /// Reads the build tool's XML project file. A file with the compressed extension is a zip
    /// archive whose first entry is the XML.
    /// </summary>
    internal class ProjectFileReader
    {
        private readonly XmlDocument _document = new XmlDocument();

        public ProjectFileReader(string path)
        {
            if (string.Equals(Path.GetExtension(path), ServerConstants.CompressedExtension, StringComparison.OrdinalIgnoreCase))
            {
                // Only the first archive entry is loaded; an archive with no entries throws here.
                using (ZipArchive archive = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
                using (Stream stream = archive.Entries[0].Open())
                {
                    _document.Load(stream);
                }
            }
            else
            {
                _document.Load(path);
            }
        }

        public XmlNodeList ReadNodes(string xpath)
        {
            // No matches give an empty list, not null.
            return _document.SelectNodes(xpath);
        }

        public bool TryGetNodeValue(string xpath, out string value)
        {
            XmlNode node = _document.SelectSingleNode(xpath);
            // Returns false with value null when nothing matches; otherwise value is the node's
            // text, including that of its descendants.
            value = node == null ? null : node.InnerText;
            return node != null;
        }
    }
}
