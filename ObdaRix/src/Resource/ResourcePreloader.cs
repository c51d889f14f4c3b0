using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace ObdaRix.Resource
{
    /// <summary>
    /// Loads content ahead of its first use, one asset per call to LoadNext, so the loading is
    /// spread over frames. Loaded assets stay cached in the ContentManager.
    /// </summary>
    public class ResourcePreloader
    {
        private ContentManager content;
        /// <summary>
        /// The assets to preload: each asset's name and the type it is loaded as.
        /// </summary>
        private List<KeyValuePair<string, Type>> definitions = new List<KeyValuePair<string, Type>>();
        private int nextDefinition;

        /// <summary>
        /// True once the definitions are cleared, or when there were none.
        /// </summary>
        public bool Complete
        {
            get { return definitions.Count == 0; }
        }

        public ResourcePreloader(ContentManager content)
        {
            this.content = content;
        }

        /// <summary>
        /// Starts again from the first definition.
        /// </summary>
        public void Initialize()
        {
            nextDefinition = 0;
        }

        /// <summary>
        /// Loads the next asset through the ContentManager.
        /// </summary>
        /// <returns>False when no asset is left to load.</returns>
        public bool LoadNext()
        {
            if (nextDefinition >= definitions.Count)
                return false;

            KeyValuePair<string, Type> definition = definitions[nextDefinition++];
            typeof(ContentManager).GetMethod("Load").MakeGenericMethod(definition.Value).Invoke(content, new object[] { definition.Key });
            return true;
        }

        public void ClearDefinitions()
        {
            definitions.Clear();
            nextDefinition = 0;
        }
    }
}
