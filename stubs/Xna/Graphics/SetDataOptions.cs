// Stand-in for the XNA Framework 3.1 (the game's host): how SetData treats data already in a buffer.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How SetData treats the data already in a buffer.
    /// </summary>
    public enum SetDataOptions
    {
        NoOverwrite = 2
    }
}
