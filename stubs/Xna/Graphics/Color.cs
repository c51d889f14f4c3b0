// Stand-in for the XNA Framework 3.1 (the game's host): a 32-bit RGBA colour.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A colour of four bytes (red, green, blue, alpha), not premultiplied. Serialises as its R, G, B and A elements.
    /// </summary>
    public struct Color
    {
        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
            : this()
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Takes components from 0 to 1 (clamped); alpha is opaque.
        /// </summary>
        public Color(float r, float g, float b)
            : this(ToByte(r), ToByte(g), ToByte(b), 255)
        {
        }

        public Color(Color rgb, byte a)
            : this(rgb.R, rgb.G, rgb.B, a)
        {
        }

        /// <summary>
        /// Keeps the colour of rgb with an alpha from 0 to 1 (clamped).
        /// </summary>
        public Color(Color rgb, float a)
            : this(rgb.R, rgb.G, rgb.B, ToByte(a))
        {
        }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public byte A { get; set; }

        public static Color Black
        {
            get { return new Color(0, 0, 0); }
        }

        public static Color DimGray
        {
            get { return new Color(105, 105, 105); }
        }

        public static Color Gray
        {
            get { return new Color(128, 128, 128); }
        }

        public static Color LightGray
        {
            get { return new Color(211, 211, 211); }
        }

        public static Color White
        {
            get { return new Color(255, 255, 255); }
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(ToVector3(), A / 255f);
        }

        /// <summary>
        /// Interpolates each component; amount is clamped to 0..1.
        /// </summary>
        public static Color Lerp(Color value1, Color value2, float amount)
        {
            amount = MathHelper.Clamp(amount, 0f, 1f);
            return new Color(
                LerpByte(value1.R, value2.R, amount),
                LerpByte(value1.G, value2.G, amount),
                LerpByte(value1.B, value2.B, amount),
                LerpByte(value1.A, value2.A, amount));
        }

        private static byte LerpByte(byte value1, byte value2, float amount)
        {
            return (byte)Math.Round(value1 + (value2 - value1) * amount);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }
    }
}
