// Stand-in for the XNA Framework 3.1 (the game's host): the bones of a model.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The bones of a model, in index order.
    /// </summary>
    public class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones)
            : base(bones)
        {
        }
    }
}
