/*
 * Lists the powerup kinds an enemy drops, None meaning no drop.
 */
namespace Avatarmageddon
{
   public enum PowerupType
   {
      None,
      Health,
      Repair,
      WeaponMachineGun,
      WeaponShotgun,
      DamageIncrease,
      Invulnerability,
   }
}
