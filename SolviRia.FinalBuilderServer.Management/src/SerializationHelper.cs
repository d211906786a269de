using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace SolviRia.FinalBuilderServer.Management
{
    /// <summary>
    /// Object serialization helper
    /// </summary>
    public static class SerializationHelper
    {
        /// <summary>
        /// This shared cache is not locked, so concurrent first use of one key can race.
        /// </summary>
        private static readonly Dictionary<string, XmlSerializer> _cache = new Dictionary<string, XmlSerializer>();

        /// <summary>
        /// Serialize an object as XML
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize</typeparam>
        /// <param name="path">Path to save the file on disk</param>
        /// <param name="obj">Object to serialize</param>
        /// <param name="backupExisting">Set to true to backup any existing file at the specified path</param>
        /// <param name="expectedTypes">Any expected types inside the serialized object where value is
        /// stored as type object</param>
        public static void SerializeAsXml<T>(string path, T obj, bool backupExisting, params Type[] expectedTypes)
        {
            SerializationHelper.SerializeAsXmlUsingCache<T>(path, obj, backupExisting, null, expectedTypes);
        }

        /// <summary>
        /// Serialize an object as XML
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize</typeparam>
        /// <param name="path">Path to save the file on disk</param>
        /// <param name="obj">Object to serialize</param>
        /// <param name="backupExisting">Set to true to backup any existing file at the specified path</param>
        /// <param name="cacheKey">The cache key under which the serializer is cached, or <see cref="string.Empty"/>
        /// if the serializer isnt't to be cached</param>
        /// <param name="expectedTypes">Any expected types inside the serialized object where value is
        /// stored as type object</param>
        public static void SerializeAsXmlUsingCache<T>(string path, T obj, bool backupExisting, string cacheKey, params Type[] expectedTypes)
        {
            // Creat the directory if it doesn't exist
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            XmlSerializer serializer = CreateSerializer(typeof(T), expectedTypes, cacheKey);

            string newPath = Path.ChangeExtension(path, ".new");

            // Write the stream out with the new extension
            using (FileStream file = new FileStream(newPath, FileMode.Create, FileAccess.ReadWrite))
            {
                serializer.Serialize(file, obj);
                file.Flush();
                // The file is rewound so the document load checks exactly the bytes just written.
                file.Seek(0, SeekOrigin.Begin);

                // Serialization will produce a stream of 0 bytes if there's nothing to serialize -
                // which would effectively delete the file we're supposed to be creating, throwing
                // an ApplicationException to indicate that there's a possible error in the objects being
                // serialized.
                //
                // If this happens a static XmlSerializerAssemblies*.dll will be created in the FinalBuilder
                // Application Data directory which can be removed.

                if (file.Length == 0)
                {
                    throw new ApplicationException("Failed to serialize object to stream: stream was empty.");
                }

                // To test the file out, open it into an XmlDocument
                XmlDocument document = new XmlDocument();
                try
                {
                    document.Load(file);
                }
                catch (XmlException e)
                {
                    throw new ApplicationException("Could not save the FinalBuilder Server configuration files to disk, error: " + e.Message, e);
                }

            }

            // Backup the existing file over the new one
            if (backupExisting)
            {
                if (File.Exists(path))
                {
                    bool backup = true;
                    using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        if (file.Length == 0)
                        {
                            backup = false;
                        }

                    }
                    if (backup)
                    {
                        File.Copy(path, Path.ChangeExtension(path, ".bak"), true);
                    }
                }
            }

            // Remove the existing file (if it exists) 
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            File.Move(newPath, path);
        }

        /// <summary>
        /// De-serialize an XML file using the XmlSerializer
        /// </summary>
        /// <typeparam name="T">Type of the object to read from disk</typeparam>
        /// <param name="path">Path of XML file</param>
        /// <param name="expectedTypes">Any expected types inside the serialized object where value is
        /// stored as type object (i.e. a <see cref="ProfileValue"/> instance holds objects in its 
        /// <see cref="ProfileValue.StoredValue"/> property so needs to know to expect these external
        /// type instances in its deserialized instance of this class)</param>
        /// <returns>The deserialized reconsitituted instance</returns>
        public static T DeserializeFromXml<T>(string path, params Type[] expectedTypes)
        {
            return SerializationHelper.DeserializeFromXmlUsingCache<T>(path, null, expectedTypes);
        }

        /// <summary>
        /// De-serialize an XML file using the XmlSerializer
        /// </summary>
        /// <typeparam name="T">Type of the object to read from disk</typeparam>
        /// <param name="path">Path of XML file</param>
        /// <param name="cacheKey">The cache key under which the serializer is cached, or <see cref="string.Empty"/>
        /// if the serializer isnt't to be cached</param>
        /// <param name="expectedTypes">Any expected types inside the serialized object where value is
        /// stored as type object (i.e. a <see cref="ProfileValue"/> instance holds objects in its 
        /// <see cref="ProfileValue.StoredValue"/> property so needs to know to expect these external
        /// type instances in its deserialized instance of this class)</param>
        /// <returns>The deserialized reconsitituted instance</returns>
        public static T DeserializeFromXmlUsingCache<T>(string path, string cacheKey, params Type[] expectedTypes)
        {
            T result = default(T);
            XmlSerializer serializer = CreateSerializer(typeof(T), expectedTypes, cacheKey);
            using (FileStream file = File.OpenRead(path))
            {
                try
                {
                    result = (T)serializer.Deserialize(file);
                }
                catch (InvalidOperationException ex)
                {
                    throw new ConfigurationReadExcepition(path, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Serialize an object as encrypted XML
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize</typeparam>
        /// <param name="path">Path to save the file on disk</param>
        /// <param name="obj">Object to serialize</param>
        /// <param name="backupExisting">Set to true to backup any existing file at the specified path</param>
        /// <param name="expectedTypes">Any expected types inside the serialized object where value is
        /// stored as type object</param>
        public static void SerializeAsEncryptedXml<T>(string path, T obj, bool backupExisting, params Type[] expectedTypes)
        {
            // Creat the directory if it doesn't exist
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            XmlSerializer serializer = CreateSerializer(typeof(T), expectedTypes, null);

            // Write out string XML so we can encrypt it
            string xml;
            using (MemoryStream memStream = new MemoryStream())
            {
                serializer.Serialize(memStream, obj);
                memStream.Seek(0, SeekOrigin.Begin);
                using (StreamReader reader = new StreamReader(memStream))
                {
                    xml = reader.ReadToEnd();
                }
            }

            // Encrypt it
            {
                string encryptedXml = EncryptionHelper.EncryptString(xml);

                // Backup any existing file over the new one
                if (backupExisting)
                {
                    if (File.Exists(path))
                    {
                        File.Copy(path, Path.ChangeExtension(path, ".bak"), true);
                    }
                }

                // Write out the encrypted string
                try
                {
                    using (FileStream file = new FileStream(path, FileMode.Create))
                    {
                        using (StreamWriter writer = new StreamWriter(file))
                        {
                            writer.Write(encryptedXml);
                            writer.Flush();
                            file.Flush();
                        }
                    }
                }
                catch
                {
                    // On a write failure the .bak is copied back when backups are on,
                    // and the error is passed on to the caller.
                    if (backupExisting)
                    {
                        if (File.Exists(Path.ChangeExtension(path, ".bak")))
                        {
                            File.Copy(Path.ChangeExtension(path, ".bak"), path, true);
                        }
                    }
                    throw;
                }
            }




        }

        /// <summary>
        /// De-serialize an encrypted XML file using the XmlSerializer
        /// </summary>
        /// <typeparam name="T">Type of the object to read from disk</typeparam>
        /// <param name="path">Path of XML file</param>
        /// <param name="expectedTypes">Any expected types inside the serialized object where value is
        /// stored as type object (i.e. a <see cref="ProfileValue"/> instance holds objects in its 
        /// <see cref="ProfileValue.StoredValue"/> property so needs to know to expect these external
        /// type instances in its deserialized instance of this class)</param>
        /// <returns>The deserialized reconsitituted instance</returns>
        public static T DeserializeFromEncryptedXml<T>(string path, params Type[] expectedTypes)
        {
            try
            {
                // Read the encrypted XML into memory
                string encryptedXml;
                using (FileStream file = new FileStream(path, FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(file))
                    {
                        encryptedXml = reader.ReadToEnd();
                    }
                }

                // Decrypt it
                {

                    string decryptedXml = EncryptionHelper.DecryptPlainString(encryptedXml);

                    // Now load the decrypted XML and deserialize the object
                    {
                        XmlSerializer serializer = CreateSerializer(typeof(T), expectedTypes, null);
                        using (StringReader reader = new StringReader(decryptedXml))
                        {
                            return (T)serializer.Deserialize(reader);
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new ConfigurationReadExcepition(path, ex);
            }
        }

        /// <summary>
        /// Without extra types a new serializer is built on every call. Only calls with extra types
        /// and a non-empty key reuse one.
        /// </summary>
        private static XmlSerializer CreateSerializer(Type type, Type[] additionalTypes, string cacheKey)
        {
            if (additionalTypes == null || additionalTypes.Length == 0)
            {
                return new XmlSerializer(type);
            }
            else
            {
                if (String.IsNullOrEmpty(cacheKey))
                {
                    return new XmlSerializer(type, additionalTypes);
                }
                else
                {
                    if (!_cache.ContainsKey(cacheKey))
                    {
                        _cache.Add(cacheKey, new XmlSerializer(type, additionalTypes));
                    }

                    return _cache[cacheKey];
                }
            }
        }
    }

    /// <summary>
    /// Exception that is thrown when there has been a problem deserialising
    /// configuration data.
    /// </summary>
    public class ConfigurationReadExcepition : Exception
    {
        public ConfigurationReadExcepition()
            : this(null)
        {
        }

        public ConfigurationReadExcepition(string path)
            : this(path, null)
        {
        }

        /// <summary>
        /// The message points the user to the .bak file that the serialize methods keep.
        /// </summary>
        public ConfigurationReadExcepition(string path, Exception inner)
            : base(String.Format("Could not read configuration file: {0}. Please try replacing it with its .bak equivalent", path), inner)
        {
        }
    }
}
