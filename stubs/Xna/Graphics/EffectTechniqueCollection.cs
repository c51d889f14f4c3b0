// Stand-in for the XNA Framework 3.1 (the game's host): an effect's techniques by name.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// An effect's techniques; every name asked for exists (made on first use).
    /// </summary>
    public class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>(StringComparer.Ordinal);

        internal EffectTechniqueCollection()
        {
        }

        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique technique;
                if (!techniques.TryGetValue(name, out technique))
                {
                    technique = new EffectTechnique(name);
                    techniques.Add(name, technique);
                }
                return technique;
            }
        }
    }
}
