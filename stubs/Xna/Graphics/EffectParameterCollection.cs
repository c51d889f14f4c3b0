// Stand-in for the XNA Framework 3.1 (the game's host): an effect's parameters by name.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// An effect's parameters; every name asked for exists (made on first use).
    /// </summary>
    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>(StringComparer.Ordinal);

        internal EffectParameterCollection()
        {
        }

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters.Add(name, parameter);
                }
                return parameter;
            }
        }

        /// <summary>
        /// Gives target a parameter of each name here with the same value.
        /// </summary>
        internal void CopyTo(EffectParameterCollection target)
        {
            foreach (KeyValuePair<string, EffectParameter> pair in parameters)
                target[pair.Key].value = pair.Value.value;
        }
    }
}
