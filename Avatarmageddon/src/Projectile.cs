/*
 * Moves a pooled, glowing projectile in a straight line, checks it against the world with a line
 * collider that covers each frame's movement, and flags it for destruction on a hit, when it
 * leaves the play area or when the level ends. Instances come from a pool: the constructor does
 * nothing, Initialize sets up motion, audio emitter, collider and render node, and OnReset returns
 * the emitter and drops references. Update saves the previous position before moving, and
 * UpdateBounds uses it so the collider spans the whole path moved this frame. OnCollision ignores
 * the firing weapon, its owner and other projectiles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Render;
using ObdaRix.View;
using ObdaRix.World;

using Avatarmageddon_Data;

namespace Avatarmageddon
{
    public class Projectile:WorldObject
    {
        /// <summary>
        /// Two full turns per second of spin about the flight axis.
        /// </summary>
        private const float ROLL_RATE = MathHelper.TwoPi * 2.0f;

        private ProjectileDefinition projectileParams;
        private AudioEmitter audioEmitter;

        private WorldObject owner;
        private Weapon weapon;
        private Vector3 velocity;
        private Vector3 direction;
        private Vector3 lastPos;

        /// <summary>
        /// Reads the definition, which OnReset clears, so Damage and HitCue only work between
        /// Initialize and reset.
        /// </summary>
        public int Damage
        {
            get { return projectileParams.damage; }
        }

        public string HitCue
        {
            get { return projectileParams.hitCue; }
        }

        public Weapon Weapon
        {
            get { return weapon; }
        }

        public WorldObject WeaponOwner
        {
            get { return owner; }
        }

        public Projectile()
        {

        }

        public void Initialize(Vector3 startPos, Vector3 _direction, ProjectileDefinition _projectileParams, Weapon _weapon, WorldObject _owner)
        {
            projectileParams = _projectileParams;
            // The direction is normalized so that velocity has a length of exactly fireSpeed,
            // whatever the length of _direction.
            direction = _direction.GetNormalized();
            velocity = direction * projectileParams.fireSpeed;
            WorldTranslation = startPos;
            WorldRotation = Quaternion.CreateFromRotationMatrix(Matrix.CreateWorld(Vector3.Zero, direction, Vector3.Up));
            // Setting lastPos to the start gives a zero-length collision segment before the first
            // move.
            lastPos = startPos;
            audioEmitter = GameCore.SoundManager.GetAudioEmitterFromPool();
            weapon = _weapon;
            owner = _owner;
            IsCollidable = true;
            Collider = GameCore.PoolManager.Get<ColliderLine>();
            InitializeRenderNode();
        }

        private void InitializeRenderNode()
        {
            ShapeProjectile rn = GameCore.PoolManager.Get<ShapeProjectile>();

            rn.SetEffect("effects/Textured", "Textured");
            rn.SetEffectParams += SetEffectParams;
            rn.Initialize("particles/textures/glow", projectileParams.size);
            Effect effect = rn.Effect;
            effect.Parameters["Color"].SetValue(GetProjectileColor().ToVector3());
            effect.Parameters["Texture"].SetValue(rn.Texture);

            rn.UseAlphaBlending = true;

            SetRenderNode(rn);
        }

        Color GetProjectileColor()
        {
            Color color = Color.White;
            switch (projectileParams.color)
            {
                case ProjectileColor.Blue:
                    color = MyGameCore.GameManager.ColorBlue;
                    break;

                case ProjectileColor.Red:
                    color = MyGameCore.GameManager.ColorRed;
                    break;

                case ProjectileColor.Purple:
                    color = MyGameCore.GameManager.ColorPurple;
                    break;

                // White is mapped to a dim grey; any colour not listed here stays full white.
                case ProjectileColor.White:
                    color = new Color(0.3f, 0.3f, 0.3f);
                    break;
            }

            return color;
        }

        void SetEffectParams(Effect effect, Shape3D shape, Camera camera)
        {
            effect.Parameters["World"].SetValue(shape.FullTransform);
            effect.Parameters["View"].SetValue(camera.View);
            effect.Parameters["Projection"].SetValue(camera.Projection);
        }

        public override void OnReset()
        {
            if (audioEmitter != null)
            {
                GameCore.SoundManager.ReturnAudioEmitterToPool(audioEmitter);
                audioEmitter = null;
            }

            projectileParams = null;
            weapon = null;
            owner = null;
            velocity = Vector3.Zero;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Roll comes from the total game time rather than an accumulated angle, so all
            // projectiles share the same spin phase at any moment.
            float roll = ROLL_RATE * (float)gameTime.TotalGameTime.TotalSeconds;
            RenderNode.LocalTransform = Matrix.CreateRotationZ(roll);

            // The previous position must be saved before moving, because UpdateBounds builds the
            // collision ray from it. At fireSpeed 100 and a 0.016-second frame, the segment is 1.6
            // units long.
            lastPos = WorldTranslation;
            Vector3 posChange = velocity * gameTime.GetElapsedSeconds();
            WorldTranslation += posChange;

            // Compares squared lengths to avoid a square root. The limit is measured from the
            // world origin and is twice the area radius: with a radius of 50, the projectile is
            // destroyed past 100 units.
            float maxTravelDist = MyGameCore.GameManager.GameArea.Radius * 2.0f;
            if (WorldTranslation.LengthSquared() > maxTravelDist * maxTravelDist ||
                MyGameCore.GameManager.GameplayScreen.LevelEnding)
            {
                ReadyToDestroy = true;
            }

            UpdateAudioEmitter();
        }

        private void UpdateAudioEmitter()
        {
            if (audioEmitter != null)
            {
                audioEmitter.Forward = WorldTransform.Forward;
                audioEmitter.Up = WorldTransform.Up;
                audioEmitter.Position = WorldTranslation;
                audioEmitter.Velocity = velocity;
            }
        }

        public override void UpdateBounds()
        {
            (Collider as ColliderLine).SetBounds(new Ray(lastPos, direction), (WorldTranslation-lastPos).Length());
        }

        public override void OnCollision(CollisionInfo info)
        {
            if (info.collidingObject != weapon && 
                info.collidingObject != owner &&
                (!(info.collidingObject is Projectile)))
            {
                if ((info.collidingObject is BaseStructure) && ((info.collidingObject as BaseStructure).HealthProportion < 1.0f))
                {
                    // damaged structures let the projectile pass through
                }
                else
                {
                    if (projectileParams.hitEffectName != "")
                    {
                        MakeHitEffect(projectileParams.hitEffectName, ref info.position);
                    }
                    // The field is cleared after the emitter goes to PlayCue3D, so OnReset does
                    // not also return it to the pool and UpdateAudioEmitter stops moving it.
                    if (projectileParams.hitCue != null)
                    {
                        GameCore.SoundManager.PlayCue3D(projectileParams.hitCue, audioEmitter, true);
                        audioEmitter = null;
                    }

                    ReadyToDestroy = true;
                }
            }
        }

        private void MakeHitEffect(string effectName, ref Vector3 position)
        {
            // The pooled emitter is positioned before Initialize and is then added to the world
            // manager.
            ParticleEmitter hitEffect = GameCore.PoolManager.Get<ParticleEmitter>();
            hitEffect.WorldTranslation = position;
            hitEffect.Initialize(effectName, true, Vector3.Zero);
            GameCore.WorldManager.AddWorldObject(hitEffect);
        }
    }
}
