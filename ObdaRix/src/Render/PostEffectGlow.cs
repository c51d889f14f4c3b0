/*
 * Extends the blur post effect into a glow with two passes: a horizontal blur, then a vertical
 * blur that blends the result with the original image by the glow strength.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Resource;

namespace ObdaRix.Render {
	public class PostEffectGlow : PostEffectBlur {

		private float glowStrength = 0.5f;
		public float GlowStrength {
			get { return glowStrength; }
			// Values outside 0..1 are pinned, so 1.5 stores 1 and -0.2 stores 0.
			set { glowStrength = MathHelper.Clamp(value, 0f, 1f); }
		}


		public PostEffectGlow() {
		}

		public PostEffectGlow(float _hBlur, float _vBlur, float _glowStrength)
			: base(_hBlur, _vBlur) {
			glowStrength = _glowStrength;
		}


		public override string Technique {
			get { return "BlurH"; }
		}
		public override string Technique2 {
			get { return "BlurVAndBlend"; }
		}

		public override void SetEffectParams(Effect effect, Texture2D sampleFromTexture, ResolveTexture2D originalImage, string currentTechnique) {
			base.SetEffectParams(effect, sampleFromTexture, originalImage, currentTechnique);
			// Only the second pass gets the original image and blend amount, on top of the base
			// blur settings.
			if (currentTechnique == Technique2) {
				effect.Parameters["xOriginalImage"].SetValue(originalImage);
				effect.Parameters["xBlendAmount"].SetValue(glowStrength);
			}
		}

	}
}
