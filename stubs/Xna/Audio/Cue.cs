// Stand-in for the XNA Framework 3.1 (the game's host): an XACT cue whose state follows its calls, without sound.

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A cue plays until stopped: it never ends by itself. Pausing keeps it playing and paused,
    /// as XACT reports a paused cue.
    /// </summary>
    public sealed class Cue
    {
        private readonly string name;
        private bool isPlaying;
        private bool isPaused;
        private bool isStopped;

        internal Cue(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsPlaying
        {
            get { return isPlaying; }
        }

        public bool IsPaused
        {
            get { return isPaused; }
        }

        public bool IsStopped
        {
            get { return isStopped; }
        }

        /// <summary>
        /// The listener and emitter of the last Apply3D.
        /// </summary>
        internal AudioListener Listener { get; private set; }
        internal AudioEmitter Emitter { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            if (isPlaying)
                isPaused = true;
        }

        public void Resume()
        {
            isPaused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            isPlaying = false;
            isPaused = false;
            isStopped = true;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
            Listener = listener;
            Emitter = emitter;
        }
    }
}
