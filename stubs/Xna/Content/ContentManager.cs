// Stand-in for the XNA Framework 3.1 (the game's host): loads assets: blank placeholders for art, XML files for data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Loads each asset once and keeps it by name, ignoring upper and lower case. Art (textures,
    /// fonts, models, effects) is a blank placeholder named after the asset; any other type is
    /// read with XmlSerializer from RootDirectory/name.xml next to the program.
    /// </summary>
    public class ContentManager
    {
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public ContentManager(IServiceProvider serviceProvider)
        {
            RootDirectory = string.Empty;
        }

        /// <summary>
        /// The folder of the assets, relative to the program's folder.
        /// </summary>
        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            object asset;
            if (!loadedAssets.TryGetValue(assetName, out asset))
            {
                asset = ReadAsset<T>(assetName);
                loadedAssets.Add(assetName, asset);
            }
            return (T)asset;
        }

        private object ReadAsset<T>(string assetName)
        {
            Type type = typeof(T);
            if (type == typeof(Texture2D))
                return new Texture2D(64, 64, assetName);
            if (type == typeof(TextureCube))
                return new TextureCube(assetName);
            if (type == typeof(SpriteFont))
                return new SpriteFont();
            if (type == typeof(Model))
                return new Model();
            if (type == typeof(Effect))
                return new Effect();

            string path = FindFile(Path.Combine(AppContext.BaseDirectory, RootDirectory), assetName + ".xml");
            if (path == null)
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            using (FileStream stream = File.OpenRead(path))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }

        /// <summary>
        /// Finds relativePath under folder, matching each part of it ignoring case; null if there is no such file.
        /// </summary>
        private static string FindFile(string folder, string relativePath)
        {
            string path = folder;
            foreach (string part in relativePath.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(path))
                    return null;
                path = Directory.EnumerateFileSystemEntries(path)
                    .FirstOrDefault(entry => string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase));
                if (path == null)
                    return null;
            }
            return File.Exists(path) ? path : null;
        }
    }
}
