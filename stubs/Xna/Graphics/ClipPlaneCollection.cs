// Stand-in for the XNA Framework 3.1 (the game's host): the device's user clip planes.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The device's 32 user clip planes.
    /// </summary>
    public class ClipPlaneCollection
    {
        private readonly ClipPlane[] planes = new ClipPlane[32];

        internal ClipPlaneCollection()
        {
            for (int i = 0; i < planes.Length; i++)
                planes[i] = new ClipPlane();
        }

        public ClipPlane this[int index]
        {
            get { return planes[index]; }
        }
    }
}
