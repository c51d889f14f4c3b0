using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ObdaRix.Helper
{
    /// <summary>
    /// XML serialization helpers for saving and loading data.
    /// </summary>
    public static class DataSerializer
    {
        /// <summary>
        /// Save data
        /// </summary>
        /// <param name="fileName">file name to save data. Saved in the sub-folder Data of the current folder</param>
        /// <param name="data">data to be serialized</param>
        public static void SaveData(string fileName, object data)
        {
            const string subFolder = "Data";
            // The path is relative to the current working directory, and the Data folder is
            // created when missing. A failure reaches the caller.
            string path = Path.Combine(subFolder, fileName);
            Directory.CreateDirectory(subFolder);
            using (Stream writer = File.Create(path))
            {
                XmlSerializer serializer = new XmlSerializer(data.GetType());
                serializer.Serialize(writer, data);
            }
        }
        /// <summary>
        /// Load data
        /// </summary>
        /// <param name="fileName">file name to load data. Content Folder will be searched</param>
        /// <param name="type">Data Type to deserialize to</param>
        /// <returns>Deserialized object. <value>null</value> if no file</returns>
        public static object LoadData(string fileName, Type type)
        {
            object data = null;
            // Loading reads from Content while SaveData writes to Data, so a saved file is not
            // found by LoadData.
            string path = Path.Combine("Content", fileName);

            if (File.Exists(path))
            {
                try
                {
                    object result;
                    using (Stream stream = File.OpenRead(path))
                    {
                        // With a null resolver, external entities and DTDs referenced by the file
                        // are not fetched.
                        XmlReaderSettings readerSettings = new XmlReaderSettings { XmlResolver = null };
                        using (XmlReader reader = XmlReader.Create(stream, readerSettings))
                        {
                            XmlSerializer serializer = new XmlSerializer(type);
                            result = serializer.Deserialize(reader);
                        }
                    }

                    // The data is assigned only after deserialization finishes, so any failure
                    // returns null, just as a missing file does.
                    data = result;
                }
                catch
                {
                    // Do nothing, the file could not be read.
                }
            }
            return data;
        }
    }
}
