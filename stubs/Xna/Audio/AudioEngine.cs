// Stand-in for the XNA Framework 3.1 (the game's host): the XACT audio engine, without sound.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Takes the path of the XACT settings file without reading it, and keeps the volume of each
    /// category asked for.
    /// </summary>
    public class AudioEngine
    {
        private readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
        }

        /// <summary>
        /// Any name gives a category; the same name gives the same category.
        /// </summary>
        public AudioCategory GetCategory(string name)
        {
            if (!categoryVolumes.ContainsKey(name))
                categoryVolumes[name] = 1f;
            return new AudioCategory(this, name);
        }

        public void Update()
        {
        }

        internal float GetCategoryVolume(string name)
        {
            return categoryVolumes[name];
        }

        internal void SetCategoryVolume(string name, float volume)
        {
            categoryVolumes[name] = volume;
        }
    }
}
