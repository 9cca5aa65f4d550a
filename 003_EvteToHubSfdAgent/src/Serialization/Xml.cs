/*
 * Converts objects to and from XML strings with either XmlSerializer or DataContractSerializer,
 * always over in-memory string readers and writers. The overloads funnel into one Type-based
 * method per direction and serializer. Serialization uses UTF-16 (Encoding.Unicode) when no
 * encoding is given. The generic Deserialize forms return default when the serializer yields null.
 * All errors propagate to the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace EvteTo.Hub.SfdAgent.Serialization
{
    public static class Xml
    {
        /// <summary>
        /// An XmlWriter over a TextWriter names the writer's Encoding in the XML declaration, and a
        /// plain StringWriter always reports UTF-16, so this subclass is what lets the declaration
        /// name the requested encoding.
        /// </summary>
        private class XmlStringWriter : StringWriter
        {
            private readonly System.Text.Encoding encoding;

            public XmlStringWriter(System.Text.Encoding encoding)
                : base(new System.Text.StringBuilder())
            {
                this.encoding = encoding;
            }

            public override System.Text.Encoding Encoding => encoding;
        }

        public static string Serialize<T>(T obj)
        {
            return Serialize(typeof(T), obj);
        }

        public static string Serialize(Type type, object obj)
        {
            // Encoding.Unicode is UTF-16 little-endian, so the declaration reads utf-16 unless a
            // caller passes another encoding.
            return Serialize(type, obj, System.Text.Encoding.Unicode);
        }

        public static string Serialize<T>(T obj, System.Text.Encoding encoding)
        {
            return Serialize(typeof(T), obj, encoding);
        }

        public static string Serialize(Type type, object obj, System.Text.Encoding encoding)
        {
            try
            {
                // The result is a .NET string either way; the encoding changes only the name
                // written in the XML declaration, not how the characters are stored.
                var writer = new XmlStringWriter(encoding);
                var serializer = new XmlSerializer(type);
                var settings = new XmlWriterSettings
                {
                    Encoding = encoding,
                };
                var xmlWriter = XmlWriter.Create(writer, settings);
                serializer.Serialize(xmlWriter, obj);
                return writer.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static T Deserialize<T>(string xml)
        {
            var instance = Deserialize(typeof(T), xml);
            if (instance != null)
            {
                return (T) instance;
            }

            return default;
        }

        public static object Deserialize(Type type, string xml)
        {
            try
            {
                var serializer = new XmlSerializer(type);
                // An XmlReader over a StringReader reads text that is already decoded, so any
                // encoding named in the document's declaration has no effect.
                var reader = XmlReader.Create(new StringReader(xml));
                return serializer.Deserialize(reader);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static string SerializeContract<T>(T obj)
        {
            return SerializeContract(obj, System.Text.Encoding.Unicode);
        }

        public static string SerializeContract<T>(T obj, System.Text.Encoding encoding)
        {
            return SerializeContract(typeof(T), obj, encoding);
        }

        public static string SerializeContract(Type type, object obj)
        {
            return SerializeContract(type, obj, System.Text.Encoding.Unicode);
        }

        public static string SerializeContract(Type type, object obj, System.Text.Encoding encoding)
        {
            try
            {
                var writer = new XmlStringWriter(encoding);
                var settings = new XmlWriterSettings
                {
                    Encoding = encoding,
                };
                using (var xmlWriter = XmlWriter.Create(writer, settings))
                {
                    var serializer = new DataContractSerializer(type);
                    serializer.WriteObject(xmlWriter, obj);
                    // Flush pushes any buffered output into the StringWriter before ToString reads
                    // it; without it the returned text could be cut short.
                    xmlWriter.Flush();
                    return writer.ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static T DeserializeContract<T>(string xml)
        {
            var instance = DeserializeContract(typeof(T), xml);
            if (instance != null)
            {
                return (T) instance;
            }

            return default;
        }

        public static object DeserializeContract(Type type, string xml)
        {
            try
            {
                using (var reader = XmlReader.Create(new StringReader(xml)))
                {
                    var serializer = new DataContractSerializer(type);
                    // ReadObject expects the root element's name and namespace to match the data
                    // contract of the given type, and throws when they differ.
                    return serializer.ReadObject(reader);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
