// Stand-in for the XNA Framework 3.1 (the game's host): draws an avatar; here it keeps its settings and draws nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarRenderer : IDisposable
    {
        /// <summary>
        /// Bones in an avatar's skeleton.
        /// </summary>
        internal const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }
    }
}
