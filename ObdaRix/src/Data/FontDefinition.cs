namespace ObdaRix_Data
{
    /// <summary>
    /// Content asset that names the sprite font behind a font name and the spacing to draw it with.
    /// </summary>
    public class FontDefinition
    {
        /// <summary>Asset name of the SpriteFont.</summary>
        public string fontLocation;

        /// <summary>Extra spacing between characters.</summary>
        public float spacing;
    }
}
