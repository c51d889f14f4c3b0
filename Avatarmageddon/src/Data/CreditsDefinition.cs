using System.Collections.Generic;

namespace Avatarmageddon_Data
{
    /// <summary>
    /// One category of the credits and the people in it.
    /// </summary>
    public class CreditsDefinition
    {
        public string category;
        public List<string> individuals;
    }
}
