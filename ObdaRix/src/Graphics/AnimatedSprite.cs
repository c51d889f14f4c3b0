/*
 * Plays a frame animation from one texture laid out as a grid of equal cells. The constructor
 * records the grid size and loads the texture at once, since the cell size is derived from the
 * texture's pixel size. Update advances the current frame by elapsed time. Draw cuts that frame's
 * cell out of the texture with a source rectangle and passes it to a SpriteBatch at the sprite's
 * layer depth. Restart rewinds to the first frame and re-enables playback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.Graphics
{
  public class AnimatedSprite
  {
    private string filename;
    private Texture2D texture;

    /// <summary>
    /// X holds the column count and Y the row count of the grid.
    /// </summary>
    private Point frames;
    /// <summary>
    /// Pixel size of one cell, set in LoadContent.
    /// </summary>
    private Point frameSize;
    private int currentFrame;
    private float timeSinceLastFrame;
    /// <summary>
    /// FrameRate converts to and from this value; a FrameRate of 0 stores positive infinity, so
    /// Update never advances the frame.
    /// </summary>
    private float secondsPerFrame;

    private float zDepth;

    public bool Enabled { get; set; }
    /// <summary>
    /// Clamped into 0..1, the range SpriteBatch takes for layer depth.
    /// </summary>
    public float Z { get { return zDepth; } set { zDepth = MathHelper.Clamp(value, 0f, 1f); } }

    public float FrameRate { get { return (1f / secondsPerFrame); } set { secondsPerFrame = 1f / value; } }

    public AnimatedSprite(Game game, string _filename, int columns, int rows)
    {
      filename = _filename;

      frames = new Point(columns, rows);

      currentFrame = 0;

      zDepth = 0.5f;

      Enabled = true;
      timeSinceLastFrame = 0f;
      // Set through the property, so secondsPerFrame becomes 1/60.
      FrameRate = 60f;

      LoadContent(game.Content);
    }

    public void LoadContent(ContentManager content)
    {
      texture = content.Load<Texture2D>(filename);

      // Integer division drops leftover pixels: a 256x100 texture with 4 columns and 3 rows gives
      // 64x33 cells.
      frameSize = new Point(texture.Width / frames.X, texture.Height / frames.Y);
    }

    public void Draw(SpriteBatch batch, Vector2 destination)
    {
      Draw(batch, destination, Color.White);
    }
    public void Draw(SpriteBatch batch, Vector2 destination, Color color)
    {
      if (Enabled)
      {
        // Frames are numbered row by row: with 4 columns, frame 6 is column 2, row 1, so the
        // rectangle starts at (2*width, 1*height).
        Rectangle sourceRect = new Rectangle(
            currentFrame % frames.X * frameSize.X,
            currentFrame / frames.X * frameSize.Y,
            frameSize.X,
            frameSize.Y);

        batch.Draw(
          texture,
          destination.ToIntVector(),
          sourceRect,
          color,
          0f,
          Vector2.Zero,
          1f,
          SpriteEffects.None,
          zDepth);
      }
    }

    public void Update(GameTime gameTime)
    {
      if(Enabled)
      {
        timeSinceLastFrame += gameTime.GetElapsedSeconds();
        if (timeSinceLastFrame >= secondsPerFrame)
        {
          // Subtracting keeps the overshoot, so the average rate holds; at most one frame advances
          // per Update, so a long frame time never skips cells.
          timeSinceLastFrame -= secondsPerFrame;
          // Wraps after the last cell: a 4x3 grid goes from frame 11 back to 0.
          currentFrame = (currentFrame + 1) % (frames.X * frames.Y);
        }
      }
    }

    public void Restart()
    {
      Enabled = true;
      currentFrame = 0;
    }
  }
}
