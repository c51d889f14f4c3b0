/*
 * Names the three environment kinds: island, desert and snow.
 */
using Microsoft.Xna.Framework;

namespace Avatarmageddon
{
   public enum EnvironmentType 
   { 
      Island,
      Desert,
      Snow
   }
}
