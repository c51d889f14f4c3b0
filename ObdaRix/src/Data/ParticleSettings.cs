using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix_Data
{
    /// <summary>
    /// Content asset that describes a particle effect: its texture, how many particles it spawns and
    /// for how long, and the ranges their motion, size and colour are drawn from.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;

        public int ParticlesPerSecond;
        public float SpawnDuration;
        public float ParticleDuration;
        public float DurationRandomness;

        public float EmitterVelocitySensitivity;
        public Vector3Range Velocity;
        public Vector3Range Position;
        public float EndVelocityModifier;
        public Vector3 Gravity;

        public ColorRange DiffuseColor;
        public ColorRange EndDiffuseColor;
        public bool UseFadeCurve;

        public bool RandomStartRotation;
        public Range RotateSpeed;
        public Range StartSize;
        public Range EndSize;
        public float BaseDistance;

        public Blend SourceBlend;
        public Blend DestinationBlend;
    }
}
