/*
 * Lists firing patterns; COUNT follows the six modes and equals six.
 */
using System;

namespace Avatarmageddon
{
   public enum FireMode
   {
      Pistol,
      MachineGun,
      Shotgun,
      Single,
      Rapid,
      Cluster,
      COUNT,
   }
}
