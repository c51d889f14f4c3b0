/*
 * Handles a collectible world object that glides from a spawn point to a target point, sparkles,
 * and gives its effect to the first LocalPlayer that touches it. Initialize sets up motion,
 * collision, a coloured rippling sphere with a flat shadow, a sparkle emitter and a spawn sound.
 * Update moves the object toward the target at a fixed speed and keeps the audio emitter on its
 * position. OnCollision applies the effect by type, credits the score, hands the audio emitter to
 * the pickup cue and flags the object for destruction. OnReset then returns any emitter still held
 * and clears the state, so pooled instances start clean on the next Initialize.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Render;
using ObdaRix.View;
using ObdaRix.World;

namespace Avatarmageddon
{
    /// <summary>
    /// Powerup
    /// </summary>
    public class Powerup : WorldObject
    {
        #region Constants
        
        /// <summary>
        /// Radius of the sphere and its collision bounds, and the height both endpoints are raised
        /// by.
        /// </summary>
        const float SIZE = 0.25f;
        const string SPAWN_CUE = "Powerup_Spawn";
        const string PICKUP_CUE = "Powerup_Pickup";
        const string SPARKLE_EFFECT = "Particles/Sparkles";
        const float POWERUP_HEALTH_AMOUNT = 25;
        const float POWERUP_REPAIR_AMOUNT = 100;
        /// <summary>
        /// The velocity is set so the trip always takes this long whatever the distance.
        /// </summary>
        const float TARGET_POSITION_TIME = 0.2f; //-- In seconds, this is how long it takes to get to TargetPosition

        #endregion

        #region Fields

		float size;
		Vector3 targetPosition;
        Vector3 velocity;
		PowerupType powerupType;
		ParticleEmitter sparkleEmitter;
        AudioEmitter audioEmitter;

		ShapeRectangle shadow;
        bool movingToTargetPosition;

        #endregion

        #region Properties

        public PowerupType PowerupType { get { return powerupType; } }

        #endregion

        #region Constructor
        public Powerup()
		{
		}
		#endregion

        #region Initialization

		/// <summary>
		/// Initialize
		/// </summary>
		public void Initialize(Vector3 startPos, Vector3 targetPos, PowerupType _powerupType)
		{
			// Both endpoints are raised by the radius so the sphere's bottom sits at the given
			// height.
			size = SIZE;
			
            startPos.Y += size;
			targetPos.Y += size;

			this.WorldTranslation = startPos;
			targetPosition = targetPos;
            // Example: start (0,0,0) and target (1,0,0) give a velocity of (5,0,0), so the object
            // covers 1 unit in 0.2 s.
            velocity = (targetPosition - startPos) / TARGET_POSITION_TIME;
            movingToTargetPosition = true;
            this.IsCollidable = true;
            Collider = GameCore.PoolManager.Get<ColliderSphere>();

			powerupType = _powerupType;

			InitializeRenderNode();
			InitializeSparkles();

            // The emitter follows the powerup in UpdateAudioEmitter and goes with the pickup cue.
            audioEmitter = GameCore.SoundManager.GetAudioEmitterFromPool();
            GameCore.SoundManager.PlayCue3D(SPAWN_CUE, audioEmitter);
		}

		/// <summary>
		/// InitializeRenderNode
		/// </summary>
		void InitializeRenderNode()
		{
            SetRenderNode(GameCore.PoolManager.Get<RenderNode>());

			// Types not listed in the switch, such as None, leave the colour at zero, which gives
			// black ambient and diffuse colours.
			Vector3 color = Vector3.Zero;

			switch (powerupType)
			{
				case PowerupType.Health:

                    color = MyGameCore.GameManager.ColorGreen.ToVector3();
					break;

				case PowerupType.Repair:

                    color = MyGameCore.GameManager.ColorYellow.ToVector3();
					break;

                case PowerupType.WeaponMachineGun:
                case PowerupType.WeaponShotgun:

					color = MyGameCore.GameManager.ColorBlue.ToVector3();
					break;

				case PowerupType.DamageIncrease:

					color = MyGameCore.GameManager.ColorAqua.ToVector3();                  
					break;

				case PowerupType.Invulnerability:

                    color = MyGameCore.GameManager.ColorRed.ToVector3();
					break;
			}

            ShapeSphere shapeSphere = GameCore.PoolManager.Get<ShapeSphere>();
            shapeSphere.SetEffect("effects/TexRippleEnv", "TexRippleEnv");
            // SetEffectParams is registered on the sphere so it supplies the world, view,
            // projection and time values that these one-off parameters don't set.
            shapeSphere.SetEffectParams += SetEffectParams;
			shapeSphere.RelativeToParent = true;
			shapeSphere.Initialize("images/objects/flakeyrock", size, 6);
            Effect effect = shapeSphere.Effect;
            effect.Parameters["LightDirection"].SetValue(MyGameCore.GameManager.Environment.Params.LightDirection);
            effect.Parameters["AmbientColor"].SetValue(color);
            effect.Parameters["DiffuseColor"].SetValue(color);
            effect.Parameters["Texture"].SetValue(shapeSphere.Texture);
			effect.Parameters["EnvironmentMap"].SetValue(MyGameCore.GameManager.Environment.EnvironmentMap);
            effect.Parameters["ReflectMin"].SetValue(0);
			effect.Parameters["ReflectMax"].SetValue(0.3f);
			effect.Parameters["ReflectMultiplier"].SetValue(2f);
			effect.Parameters["DistortionScale"].SetValue(0.04f);
			effect.Parameters["RippleSize"].SetValue(20f);
			RenderNode.AddChild(shapeSphere);

			shadow = GameCore.PoolManager.Get<ShapeRectangle>();
			// The rectangle is rotated -90 degrees about X so it lies flat on the ground. It is
			// 2.6 times the radius on each side, which is 0.65 units.
			shadow.LocalTransform = Matrix.CreateRotationX(MathHelper.PiOver2 * -1f);
            shadow.UseAlphaBlending = true;
            shadow.AlphaType = AlphaType.Blend;
			shadow.Initialize("images/objects/shadowRound", size * 2.6f, size * 2.6f);
			RenderNode.AddChild(shadow);
		}

        /// <summary>
        /// SetEffectParams
        /// </summary>
        void SetEffectParams(Effect effect, Shape3D shape, Camera camera)
        {
            effect.Parameters["World"].SetValue(shape.FullTransform);
            effect.Parameters["View"].SetValue(camera.View);
            effect.Parameters["Projection"].SetValue(camera.Projection);
            // Total game seconds are multiplied by 16 to drive the ripple, so it moves faster than
            // real time.
            effect.Parameters["Time"].SetValue((float)GameCore.GameTime.TotalGameTime.TotalSeconds * 16);
        }


		/// <summary>
		/// InitializeSparkles
		/// </summary>
		void InitializeSparkles()
		{
            sparkleEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
			// The emitter is offset one radius up and is initialized with this powerup as the
			// object it attaches to. It is added to the world separately and stops at once when
			// the powerup is destroyed.
			sparkleEmitter.WorldTranslation = new Vector3(0, size, 0);
			sparkleEmitter.Initialize("particles/sparkles", true, this);
			sparkleEmitter.ActionWhenAttachedToIsDestroyed = ParticleEffect.StoppingBehavior.StopImmediate;

			GameCore.WorldManager.AddWorldObject(sparkleEmitter);
		}

        #endregion

		#region Reset

		public override void OnReset()
		{
            // After a pickup the emitter has already been handed to the pickup cue and the field
            // is null, so only an uncollected powerup returns its emitter here.
            if (audioEmitter != null)
            {
                GameCore.SoundManager.ReturnAudioEmitterToPool(audioEmitter);
                audioEmitter = null;
            }

			size = 0;
			targetPosition = Vector3.Zero;
            velocity = Vector3.Zero;
			powerupType = PowerupType.None;
            movingToTargetPosition = false;
            
			// These references are only dropped here, not returned to any pool.
			sparkleEmitter = null;
			shadow = null;
		}

		#endregion

        #region Update

        /// <summary>
        /// Update
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            UpdatePosition(gameTime);
            UpdateAudioEmitter();
        }

        /// <summary>
        /// UpdatePosition
        /// </summary>
        void UpdatePosition(GameTime gameTime)
        {
            if (movingToTargetPosition)
            {
                Vector3 delta = velocity * gameTime.GetElapsedSeconds();

                // The comparison uses squared lengths, which avoids square roots. When this
                // frame's step would reach or overshoot the target, the object snaps onto the
                // target and stops moving. In the (5,0,0) example at 60 frames per second each
                // step is about 0.083 units.
                if (delta.LengthSquared() > (targetPosition - WorldTranslation).LengthSquared())
                {
                    WorldTranslation = targetPosition;
                    velocity = Vector3.Zero;
                    movingToTargetPosition = false;
                }
                else
                {
                    WorldTranslation += delta;
                }

                //-- Update the shadow..
                Matrix matrix = WorldTransform;
                Vector3 translation = matrix.Translation;
                // The shadow copies the powerup's transform but is pinned just above the ground at
                // Y = 0.02. It is updated only while moving, so after arrival it stays where it
                // was last placed.
                translation.Y = 0.02f;
                matrix.Translation = translation;
                shadow.WorldTransform = matrix;
            }
        }

        /// <summary>
		/// UpdateAudioEmitter
		/// </summary>
		void UpdateAudioEmitter()
		{
            if (audioEmitter != null)
            {
                audioEmitter.Forward = WorldTransform.Forward;
                audioEmitter.Up = WorldTransform.Up;
                audioEmitter.Position = WorldTranslation;
                // The velocity is zero, so no Doppler shift comes from this emitter.
                audioEmitter.Velocity = Vector3.Zero;
            }
		}

        #endregion

        #region Collision

        /// <summary>
		/// UpdateBounds
		/// </summary>
		public override void UpdateBounds()
		{
			base.UpdateBounds();

			(this.Collider as ColliderSphere).SetBounds(new BoundingSphere(this.WorldTranslation, size));
		}

		/// <summary>
		/// OnCollision
		/// </summary>
		public override void OnCollision(CollisionInfo info)
		{
            // Collisions with anything other than a LocalPlayer are ignored and leave the powerup
            // in place.
            if (info.collidingObject is LocalPlayer)
            {
                LocalPlayer player = info.collidingObject as LocalPlayer;

                switch (powerupType)
                {
                    case PowerupType.Health:
                        // Health adds 25 and Repair adds 100, passed as floats to the player.
                        player.ReceiveHealth(POWERUP_HEALTH_AMOUNT);
                        break;

                    case PowerupType.Repair:
                        player.ReceiveRepair(POWERUP_REPAIR_AMOUNT);
                        break;

                    case PowerupType.WeaponMachineGun:
                        player.ReceiveWeapon(FireMode.MachineGun);
                        break;

                    case PowerupType.WeaponShotgun:
                        player.ReceiveWeapon(FireMode.Shotgun);
                        break;

                    case PowerupType.DamageIncrease:
                        player.ReceiveDamageBoost();
                        break;

                    case PowerupType.Invulnerability:
                        player.ReceiveInvulnerability();
                        break;
                }

                MyGameCore.GameManager.Score.PowerupCollected();
                // After the cue is played with the emitter, the field is cleared so that OnReset
                // won't return the emitter to the pool.
                GameCore.SoundManager.PlayCue3D(PICKUP_CUE, audioEmitter, true);
                audioEmitter = null;
                // The powerup is only flagged here. Its removal is left to whatever code checks
                // ReadyToDestroy.
                this.ReadyToDestroy = true;
            }
        }


        #endregion
    }
}
