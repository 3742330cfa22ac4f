/*
 * Writes captured passages, grouped by colour, to an indented XML file. Data and SourcePath only
 * store their arguments in static fields, and WriteToPath reads them. Both must be called first,
 * and every caller shares the one stored set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace Talsatec.BookReader
{
    static class XMLWriter
    {
        private static Dictionary<string, List<string>> _data;
        private static string _sourcePath;
        public static void Data(Dictionary<string, List<string>> data)
        {
            _data = data;
        }

        public static void SourcePath(string sourcePath)
        {
            _sourcePath = sourcePath;
        }
        /// <summary>
        /// Produces a Captured root with a source attribute, one Section per dictionary key with a
        /// colour attribute, and one trimmed p element per passage; for example, {"red": [" a "]}
        /// yields a red Section holding p "a". Any exception, such as a null _data or an unwritable
        /// path, is caught and dropped, so the call always returns normally.
        /// </summary>
        public static void WriteToPath(string path)
        {
            try
            {
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "\t",
                    NewLineOnAttributes = false
                };
                using (var xmlwriter = XmlWriter.Create(path, xmlWriterSettings))
                {
                    xmlwriter.WriteStartDocument();

                    xmlwriter.WriteStartElement("Captured");
                    xmlwriter.WriteStartAttribute("source");
                        xmlwriter.WriteString(_sourcePath);
                    xmlwriter.WriteEndAttribute();

                    foreach (var kvp in _data)
                    {
                        xmlwriter.WriteStartElement("Section");
                        xmlwriter.WriteStartAttribute("colour");
                        xmlwriter.WriteString(kvp.Key);
                        xmlwriter.WriteEndAttribute();

                        foreach (string text in kvp.Value)
                        {
                            xmlwriter.WriteElementString("p", text.Trim());
                        }
                        xmlwriter.WriteEndElement();
                    }
                    xmlwriter.WriteEndElement();

                    xmlwriter.WriteEndDocument();
                }
            }
            catch (Exception) { }
        }
    }
}
