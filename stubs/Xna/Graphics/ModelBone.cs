// Stand-in for the XNA Framework 3.1 (the game's host): one bone of a model.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A bone of a model: its index and its transform.
    /// </summary>
    public class ModelBone
    {
        private readonly int index;
        internal Matrix transform = Matrix.Identity;

        internal ModelBone(int index)
        {
            this.index = index;
        }

        public int Index
        {
            get { return index; }
        }
    }
}
