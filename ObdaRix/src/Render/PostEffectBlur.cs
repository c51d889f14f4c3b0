using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
	/// <summary>
	/// Vertical and Horizontal blur post effect.
	/// 
	/// </summary>
	public class PostEffectBlur : IPostEffect
	{
		/// <summary>
		/// Both amounts are kept at zero or above by the setters.
		/// </summary>
		private float hBlur	= 0.5f;
		private float vBlur	= 0.5f;

		/// <summary>
		/// Horizontal blur amount.
		/// 
		/// </summary>
		public float HBlur {
			get { return hBlur; }
			set { hBlur	= System.Math.Max(0, value); }
		}

		/// <summary>
		/// Vertical blur amount.
		/// 
		/// </summary>
		public float VBlur {
			get { return vBlur; }
			set { vBlur	= System.Math.Max(0, value); }
		}

		public PostEffectBlur()
		{
		}

		/// <summary>
		/// Initializes blur with the given blur amounts.
		/// 
		/// </summary>
		/// <param name="_hBlur"></param>
		/// <param name="_vBlur"></param>
		public PostEffectBlur(float _hBlur, float _vBlur)
		{
			// These skip the zero clamp that the HBlur and VBlur setters apply, so negative
			// amounts pass through unchanged.
			hBlur	= _hBlur;
			vBlur	= _vBlur;
		}

		/// <summary>
		/// Horizontal blur technique.
		/// 
		/// </summary>
		public virtual string Technique {
			get { return "BlurH"; }
		}

		/// <summary>
		/// Vertical blur technique.
		/// 
		/// </summary>
		public virtual string Technique2 {
			// The horizontal pass runs first and the vertical second; a null Technique3 marks that
			// there is no third pass.
			get { return "BlurV"; }
		}

		/// <summary>
		/// None.
		/// 
		/// </summary>
		public virtual string Technique3 {
			get { return null; }
		}

		/// <summary>
		/// The same parameters are set for every pass, so both amounts reach the effect whichever
		/// technique is current.
		/// </summary>
		public virtual void SetEffectParams(Effect effect, Texture2D sampleFromTexture, ResolveTexture2D originalImage, string currentTechnique)
		{
			effect.Parameters["xSampleTexture"].SetValue(sampleFromTexture);
			effect.Parameters["xHBlurAmount"].SetValue(hBlur);
			effect.Parameters["xVBlurAmount"].SetValue(vBlur);
		}
}}
