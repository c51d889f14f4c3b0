// Stand-in for the XNA Framework 3.1 (the game's host): a title's storage container, a folder on disk.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// Files are written straight into the folder, so Dispose has nothing more to commit.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The container's folder.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
