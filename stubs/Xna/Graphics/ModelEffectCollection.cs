// Stand-in for the XNA Framework 3.1 (the game's host): the effects a mesh's parts use.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The effects of a mesh's parts, each once; follows the parts when their effect changes.
    /// </summary>
    public class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}
