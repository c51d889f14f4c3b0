/*
 * Post effect that runs the shader's Invert technique as a single node, since Technique2 and
 * Technique3 are null, setting only xSampleTexture.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    public class PostEffectInvert : IPostEffect
    {
        public string Technique { get { return "Invert"; } }
        public string Technique2 { get { return null; } }
        public string Technique3 { get { return null; } }

        public void SetEffectParams(Effect effect, Texture2D sampleFromTexture, ResolveTexture2D originalImage, string currentTechnique)
        {
            effect.Parameters["xSampleTexture"].SetValue(sampleFromTexture);
        }
    }
}
