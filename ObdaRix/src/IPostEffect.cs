/*
 * Describes a post effect that names three techniques and sets a given Effect's parameters from a
 * sample texture and a resolved original image.
 */
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix
{ 
    public interface IPostEffect
    {
        string Technique { get; }
        string Technique2 { get; }
        string Technique3 { get; }
        void SetEffectParams(Effect effect, Texture2D sampleFromTexture, ResolveTexture2D originalImage, string currentTechnique);
    }
}
