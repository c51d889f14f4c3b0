// Stand-in for the XNA Framework 3.1 (the game's host): the parts of a mesh.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The parts of a mesh.
    /// </summary>
    public class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts)
            : base(parts)
        {
        }
    }
}
