// Stand-in for the XNA Framework 3.1 (the game's host): the fixed-function render state of the device.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Blending, depth, stencil and point-sprite settings of the device; keeps what it is given.
    /// </summary>
    public class RenderState
    {
        internal RenderState()
        {
        }

        public Blend DestinationBlend { get; set; }

        public Blend SourceBlend { get; set; }

        public BlendFunction BlendFunction { get; set; }

        public CompareFunction AlphaFunction { get; set; }

        public CompareFunction StencilFunction { get; set; }

        public CullMode CullMode { get; set; }

        public StencilOperation StencilPass { get; set; }

        public bool AlphaBlendEnable { get; set; }

        public bool AlphaTestEnable { get; set; }

        public bool DepthBufferEnable { get; set; }

        public bool DepthBufferWriteEnable { get; set; }

        public bool PointSpriteEnable { get; set; }

        public bool SeparateAlphaBlendEnabled { get; set; }

        public bool StencilEnable { get; set; }

        public float DepthBias { get; set; }

        public float PointSizeMax { get; set; }

        public int ReferenceAlpha { get; set; }

        public int ReferenceStencil { get; set; }
    }
}
