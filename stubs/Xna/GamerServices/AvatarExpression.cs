// Stand-in for the XNA Framework 3.1 (the game's host): an avatar's facial expression.

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The default value is a neutral face.
    /// </summary>
    public struct AvatarExpression
    {
        public AvatarEye LeftEye { get; set; }
        public AvatarEyebrow LeftEyebrow { get; set; }
        public AvatarEye RightEye { get; set; }
        public AvatarEyebrow RightEyebrow { get; set; }
        public AvatarMouth Mouth { get; set; }
    }
}
