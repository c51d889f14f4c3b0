/*
 * Holds one collision result: the object hit, contact position and normal.
 */
using Microsoft.Xna.Framework;

namespace ObdaRix.World
{
    public struct CollisionInfo
    {
        public WorldObject collidingObject;
        public Vector3 position;
        public Vector3 normal;
    }
}
