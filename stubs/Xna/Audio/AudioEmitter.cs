// Stand-in for the XNA Framework 3.1 (the game's host): a sound's position and motion in the world for 3D sound.

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Keeps what it is given; faces Vector3.Forward with Vector3.Up as up until set.
    /// </summary>
    public class AudioEmitter
    {
        public AudioEmitter()
        {
            Forward = Vector3.Forward;
            Up = Vector3.Up;
        }

        public Vector3 Forward { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Up { get; set; }
        public Vector3 Velocity { get; set; }
    }
}
