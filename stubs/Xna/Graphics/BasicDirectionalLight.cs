// Stand-in for the XNA Framework 3.1 (the game's host): a directional light of BasicEffect.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// One of BasicEffect's three directional lights; keeps its settings.
    /// </summary>
    public class BasicDirectionalLight
    {
        internal BasicDirectionalLight()
        {
        }

        public Vector3 DiffuseColor { get; set; }

        public Vector3 Direction { get; set; }

        public Vector3 SpecularColor { get; set; }

        public bool Enabled { get; set; }
    }
}
