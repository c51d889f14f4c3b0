namespace Avatarmageddon_Data
{
    /// <summary>
    /// Data of one fire mode, loaded from the "weapons" asset in FireMode order.
    /// </summary>
    public class FireModeDefinition
    {
        public WeaponType type;

        /// <summary>Shots left when the mode is picked up; zero or negative is unlimited.</summary>
        public int ammo;

        /// <summary>Shots per burst; negative is full auto.</summary>
        public int burstSize;

        /// <summary>Seconds between shots.</summary>
        public float fireRate;

        /// <summary>Seconds between bursts.</summary>
        public float burstRate;

        /// <summary>Releasing the trigger allows the next shot at once.</summary>
        public bool semiAuto;

        public int projectilesPerShot;

        /// <summary>Random spread of each projectile, in degrees.</summary>
        public float spread;

        public string fireCue;

        /// <summary>Particle effect at the muzzle; empty for none.</summary>
        public string muzzleFlashEffectName;

        public ProjectileDefinition projectileDefinition;
    }

    /// <summary>
    /// Kind of weapon a fire mode belongs to.
    /// </summary>
    public enum WeaponType
    {
        Default,
    }
}
