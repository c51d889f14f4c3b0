// Stand-in for the XNA Framework 3.1 (the game's host): the one storage device, a folder on disk.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// Always connected. Its containers are folders under XNA_STORAGE_ROOT when that environment
    /// variable is set, else under SavedGames in the current directory.
    /// </summary>
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Creates the title's folder if it is not there yet.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Directory.GetCurrentDirectory(), "SavedGames");

            string path = Path.Combine(root, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }
}
