// Stand-in for the XNA Framework 3.1 (the game's host): the built-in lit and textured effect.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The built-in effect; keeps its matrices, lights and material settings.
    /// </summary>
    public class BasicEffect : Effect
    {
        private readonly BasicDirectionalLight directionalLight0 = new BasicDirectionalLight();
        private readonly BasicDirectionalLight directionalLight1 = new BasicDirectionalLight();
        private readonly BasicDirectionalLight directionalLight2 = new BasicDirectionalLight();

        /// <summary>
        /// Device and pool are ignored here, and the values below are only stored and never reach
        /// Parameters, unlike XNA, where setting them sets the effect's shader parameters.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            Alpha = 1f;
            SpecularPower = 16f;
        }

        public BasicDirectionalLight DirectionalLight0
        {
            get { return directionalLight0; }
        }

        public BasicDirectionalLight DirectionalLight1
        {
            get { return directionalLight1; }
        }

        public BasicDirectionalLight DirectionalLight2
        {
            get { return directionalLight2; }
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public Texture2D Texture { get; set; }

        public Vector3 AmbientLightColor { get; set; }

        public Vector3 DiffuseColor { get; set; }

        public bool LightingEnabled { get; set; }

        public bool PreferPerPixelLighting { get; set; }

        public bool TextureEnabled { get; set; }

        public bool VertexColorEnabled { get; set; }

        public float Alpha { get; set; }

        public float SpecularPower { get; set; }
    }
}
