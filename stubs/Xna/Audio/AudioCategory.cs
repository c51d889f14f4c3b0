// Stand-in for the XNA Framework 3.1 (the game's host): an XACT sound category, which keeps its volume.

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A handle to one category of an AudioEngine; copies of it share the volume the engine keeps.
    /// </summary>
    public struct AudioCategory
    {
        private readonly AudioEngine engine;
        private readonly string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        internal float Volume
        {
            get { return engine.GetCategoryVolume(name); }
        }

        public void SetVolume(float volume)
        {
            engine.SetCategoryVolume(name, volume);
        }
    }
}
