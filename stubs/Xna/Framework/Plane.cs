// Stand-in for the XNA Framework 3.1 (the game's host): the plane (Normal . p + D = 0).
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A plane of points p with Normal . p + D = 0.
    /// </summary>
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        /// <summary>
        /// X, Y, Z give the normal and W gives D.
        /// </summary>
        public Plane(Vector4 value)
        {
            Normal = new Vector3(value.X, value.Y, value.Z);
            D = value.W;
        }
    }
}
