/*
 * Reads and writes objects as XML files through XmlSerializer, building a new serializer for type
 * T on each call.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace CariVu.Extensions
{
    public static class ObjectToXmlExtensions
    {
        /// <summary>
        /// Converts xml data stored in file into an object.
        /// </summary>
        public static T DeserializeFromFile<T>(string filename, XmlReaderSettings settings = null)
            where T : class
        {
            // A null or empty name fails before any file access; the exception message is just the
            // literal parameter name.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException("filename");
            }

            // With no settings supplied, XmlReader's default settings apply.
            if (settings == null)
            {
                settings = new XmlReaderSettings();
            }

            if (File.Exists(filename) == false)
            {
                throw new FileNotFoundException("Cannot find XML file to deserialize", filename);
            }

            // The reader is disposed even if deserialization throws; a document whose root element
            // does not match T makes Deserialize throw InvalidOperationException.
            using (var reader = XmlReader.Create(filename, settings))
            {
                var serializer = new XmlSerializer(typeof(T));              
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Converts an object into xml data to be stored into a file.
        /// </summary>
        public static void SerializeToFile<T>(this T source, string filename, XmlSerializerNamespaces namespaces = null)
            where T : class
        {
            // The file name is not checked here. XmlWriter.Create creates the file or overwrites
            // an existing one, and a null namespaces argument lets the serializer write its
            // default namespace declarations.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            
            // Output is indented two spaces per nesting level.
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
            };

            using (var writer = XmlWriter.Create(filename, settings))
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, source, namespaces);
            }
        }
    }
}
