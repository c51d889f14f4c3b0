/*
 * Supplies a single-pass pulse effect whose shader time is the total game time scaled by a
 * non-negative speed.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render {

	public class PostEffectPulse : IPostEffect {

		private float speed = 1.0f;
		public float Speed {
			get { return speed; }
			// Negative speeds become 0, and the constructor goes through this setter, so new
			// PostEffectPulse(-1) also gets 0.
			set { speed = Math.Max(0, value); }
		}


		public PostEffectPulse() {
		}

		public PostEffectPulse(float _speed) {
			Speed = _speed;
		}


		public string Technique {
			get { return "Pulse"; }
		}
		public string Technique2 {
			get { return null; }
		}
		public string Technique3 {
			get { return null; }
		}

		public void SetEffectParams(Effect effect, Texture2D sampleFromTexture, ResolveTexture2D originalImage, string currentTechnique) {
			effect.Parameters["xSampleTexture"].SetValue(sampleFromTexture);
			// With 10 s of game time and speed 2 the shader sees 20, while speed 0 holds it at 0.
			effect.Parameters["xTime"].SetValue((float)GameCore.GameTime.TotalGameTime.TotalSeconds * speed);
		}

	}
}
