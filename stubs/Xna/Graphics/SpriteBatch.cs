// Stand-in for the XNA Framework 3.1 (the game's host): draws sprites and text by listing them for the printed frame.
using System;
using System.Globalization;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Lists each sprite and text drawn with the device, in draw order, as one short line:
    /// the quoted text or the texture's asset name, its position or destination rectangle
    /// (whole pixels), and its tint when not white. GraphicsDevice.Present prints the list.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        private readonly GraphicsDevice graphicsDevice;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Record(TextureLabel(texture), At(position), color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Record(TextureLabel(texture), At(position), color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Record(TextureLabel(texture), In(destinationRectangle), color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Record(TextureLabel(texture), In(destinationRectangle), color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Record(TextureLabel(texture), In(destinationRectangle), color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Record(TextLabel(text), At(position), color);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color)
        {
            Record(TextLabel(text.ToString()), At(position), color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Record(TextLabel(text), At(position), color);
        }

        private void Record(string label, string place, Color color)
        {
            string item = label + place;
            if (color.A != 255)
                item += string.Format(CultureInfo.InvariantCulture, " tint {0},{1},{2},{3}", color.R, color.G, color.B, color.A);
            else if (color.R != 255 || color.G != 255 || color.B != 255)
                item += string.Format(CultureInfo.InvariantCulture, " tint {0},{1},{2}", color.R, color.G, color.B);
            graphicsDevice.RecordSprite(item);
        }

        /// <summary>
        /// The asset name, or the kind of texture when it has none.
        /// </summary>
        private static string TextureLabel(Texture2D texture)
        {
            return texture.name ?? texture.GetType().Name;
        }

        private static string TextLabel(string text)
        {
            return "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        private static string At(Vector2 position)
        {
            return string.Format(CultureInfo.InvariantCulture, " at {0},{1}", (int)Math.Round(position.X), (int)Math.Round(position.Y));
        }

        private static string In(Rectangle rectangle)
        {
            return string.Format(CultureInfo.InvariantCulture, " at {0},{1} size {2}x{3}", rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
