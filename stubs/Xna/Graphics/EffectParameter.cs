// Stand-in for the XNA Framework 3.1 (the game's host): one effect parameter, keeping its value.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A shader parameter; keeps the last value set.
    /// </summary>
    public class EffectParameter
    {
        internal object value;

        internal EffectParameter()
        {
        }

        /// <summary>
        /// The texture last set, or null when the value is not a Texture2D.
        /// </summary>
        public Texture2D GetValueTexture2D()
        {
            return value as Texture2D;
        }

        public void SetValue(bool value)
        {
            this.value = value;
        }

        public void SetValue(int value)
        {
            this.value = value;
        }

        public void SetValue(float value)
        {
            this.value = value;
        }

        public void SetValue(Vector2 value)
        {
            this.value = value;
        }

        public void SetValue(Vector3 value)
        {
            this.value = value;
        }

        public void SetValue(Vector4 value)
        {
            this.value = value;
        }

        public void SetValue(Matrix value)
        {
            this.value = value;
        }

        /// <summary>
        /// Keeps a copy of the array, as the device would.
        /// </summary>
        public void SetValue(Matrix[] value)
        {
            this.value = value.Clone();
        }

        public void SetValue(Texture value)
        {
            this.value = value;
        }
    }
}
