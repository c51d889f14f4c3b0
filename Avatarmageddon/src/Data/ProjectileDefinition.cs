using Microsoft.Xna.Framework;

namespace Avatarmageddon_Data
{
    /// <summary>
    /// Data of the projectile a fire mode shoots.
    /// </summary>
    public class ProjectileDefinition
    {
        public int damage;

        /// <summary>Speed in units per second.</summary>
        public float fireSpeed;

        public Vector3 size;
        public ProjectileColor color;

        /// <summary>Cue played on a hit; null for none.</summary>
        public string hitCue;

        /// <summary>Particle effect played on a hit; empty for none.</summary>
        public string hitEffectName;
    }

    /// <summary>
    /// Colour a projectile is drawn in.
    /// </summary>
    public enum ProjectileColor
    {
        Blue,
        Red,
        Purple,
        White,
    }
}
