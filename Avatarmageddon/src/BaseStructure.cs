/*
 * Models a destructible base in the world whose health drives its visuals and sound.
 * Initialize(health) must run after construction or after OnReset. It fills health, takes a sphere
 * collider and an audio emitter from the pools, builds a render node holding a rotating textured
 * box and a translucent shield sphere, and starts a sparkle emitter. Damage and Repair change
 * health and start looping named cues, and EndDamage and EndRepair stop those cues. Each Update
 * counts down invulnerability, switches the low-health plume and warning as health crosses a
 * quarter of the maximum, plays the destruction effects once at zero health, and shows the shield
 * only at full health.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix.Render;
using ObdaRix.World;
using ObdaRix.View;
using ObdaRix;
using ObdaRix.Helper;
#endregion

namespace Avatarmageddon
{
    /// <summary>
    /// Represents a base structure in game
    /// </summary>
    public class BaseStructure : WorldObject
    {
        #region Const

        /// <summary>
        /// Seconds, because Update subtracts elapsed seconds from the timer. Repair sets it when
        /// health reaches the maximum, and Damage is refused until it counts down to zero.
        /// </summary>
        const float INVULNERABILITY_DURATION = 3f;  // duration base is invulnerable after repairs

        /// <summary>
        /// Fraction of maxHealth, compared with &lt;= in Update. For example, with a maximum of 100
        /// the base counts as low at 25 or below.
        /// </summary>
        const float BASE_HEALTH_WARNING = 0.25f;    // % of health at which warning are given
        /// <summary>
        /// Used by UpdateBounds as the radius of the collider sphere.
        /// </summary>
        const float BASE_RADIUS = 2.5f;             // radius of the base

        const string BASE_SPARKLE_EFFECT = "particles/BaseGlowSparkles";
        const string BASE_LOWHEALTH_EFFECT = "particles/BaseSmokePlume";
        const string BASE_DESTROY_EFFECT = "particles/Explosion";

        const string BASE_DESTROY_CUE = "Base_Destroy";
        const string BASE_LOWHEALTH_WARNING_CUE = "Base_LowHealth_Warning";
        const string BASE_REPAIR_LOOP_CUE = "Base_Repair_Loop";
        const string BASE_DAMAGE_LOOP_CUE = "Base_Damage_Loop";

        #endregion

        #region Fields

        // health
        float maxHealth;
        /// <summary>
        /// Stays within [0, maxHealth], because Damage takes at most the current health and Repair
        /// adds at most the missing health.
        /// </summary>
        float currentHealth;

        // invulnerability
        float invulnerabilityTimeRemaining = 0f;

        // state
        bool beingRepaired;
        /// <summary>
        /// Set by each accepted Damage call and cleared only by EndDamage. It decides whether
        /// EndDamage has a loop cue to stop.
        /// </summary>
        bool beingDamaged;
        /// <summary>
        /// Latched so the low-health effect starts and stops only when health crosses the
        /// threshold, not on every frame.
        /// </summary>
        bool lowHealth;
        /// <summary>
        /// Latched so the destruction effect and its cue fire only once.
        /// </summary>
        bool baseDestroyed;

        // fx
        ParticleEmitter lowHealthEmitter;   // plume when low health
        ParticleEmitter sparkleEmitter;     // small sparkles floating around
        /// <summary>
        /// Taken from the pool in Initialize. It is cleared in PlayDestroyEffect and in OnReset,
        /// after which UpdateAudioEmitter skips it.
        /// </summary>
        AudioEmitter audioEmitter;

        // shield
        ShapeSphere shieldSphere;

        #endregion

        #region Properties

        public float Health
        {
            get { return currentHealth; }
        }

        public float MaxHealth
        {
            get { return maxHealth; }
        }

        public float HealthProportion
        {
            // For example, 30 health out of 120 gives 0.25, the low-health threshold.
            get { return currentHealth / maxHealth; }
        }

        public bool LowHealth
        {
            get { return lowHealth; }
        }

        public bool BaseDestroyed
        {
            get { return baseDestroyed; }
        }

        public bool BeingRepaired
        {
            get { return beingRepaired; }
        }

        public LocalPlayer Player1
        {
            get;
            set;
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Default constructor
        /// </summary>
        public BaseStructure()
        { }

        /// <summary>
        /// Restore defaults back to initial state,
        /// so it can be reused. Must reinitialize after calling this.
        /// </summary>
        public override void OnReset()
        {
            // return audio emitter to pool
            if (audioEmitter != null)
            {
                // Handed back to the pool so another object can take it. The field is cleared so
                // this object no longer touches it.
                GameCore.SoundManager.ReturnAudioEmitterToPool(audioEmitter);
                audioEmitter = null;
            }

            maxHealth = 0f;
            currentHealth = 0f;

            invulnerabilityTimeRemaining = 0f;

            beingRepaired = false;
            beingDamaged = false;
            lowHealth = false;
            baseDestroyed = false;

            Player1 = null;
            shieldSphere = null;

            // make emitters destroyable
            if (lowHealthEmitter != null)
            {
                // Emitters are flagged for destruction instead of being removed here. Dropping the
                // reference keeps a reused base from driving an emitter it no longer owns.
                lowHealthEmitter.ReadyToDestroy = true;
                lowHealthEmitter = null;
            }

            // make emitters destroyable
            if (sparkleEmitter != null)
            {
                sparkleEmitter.ReadyToDestroy = true;
                sparkleEmitter = null;
            }

            // Stops all four named cues, so nothing from the previous use keeps playing once the
            // object is reused.
            GameCore.SoundManager.StopUniqueCue("basewarning");
            GameCore.SoundManager.StopUniqueCue("baserepair");
            GameCore.SoundManager.StopUniqueCue("basedamage");
            GameCore.SoundManager.StopUniqueCue("basedestroy");
        }

        /// <summary>
        /// Starts the base at full health. The int argument becomes both the maximum and the
        /// current health, so the shield is visible on the first Update.
        /// </summary>
        public void Initialize(int health)
        {
            this.maxHealth = health;
            this.currentHealth = health;

            IsCollidable = true;
            // The collider's bounds are set later by UpdateBounds, which casts Collider back to
            // ColliderSphere.
            Collider = GameCore.PoolManager.Get<ColliderSphere>();

            // Positional cues from Damage, Repair and the effects play through this emitter.
            audioEmitter = GameCore.SoundManager.GetAudioEmitterFromPool();

            InitializeRenderNode();
            InitializeSparkles();
        }

        private void InitializeRenderNode()
        {
            // base floaty piece
            SetRenderNode(GameCore.PoolManager.Get<RenderNode>());

            // The floating box uses a ripple environment effect. Its static parameters are set
            // once below, and only the per-draw values come from the SetEffectParams callback.
            ShapeBox floatingNode = GameCore.PoolManager.Get<ShapeBox>();
            floatingNode.SetEffect("effects/TexRippleEnv", "TexRippleEnv");
            // Called for each draw to supply the world, view and projection matrices and the
            // animated Time value.
            floatingNode.SetEffectParams += SetEffectParams;
            floatingNode.Initialize("images/objects/flakeyrock", new Vector3(2.9f, 2.9f, 2.9f));

            // set up effect
            Effect effect = floatingNode.Effect;
            // These values are set once when the node is built, so a later change to the
            // environment's light direction or environment map does not reach this effect.
            effect.Parameters["LightDirection"].SetValue(MyGameCore.GameManager.Environment.Params.LightDirection);
            effect.Parameters["AmbientColor"].SetValue(new Vector3(.5f, .5f, .05f));
            effect.Parameters["DiffuseColor"].SetValue(new Vector3(.95f, .95f, .05f));
            effect.Parameters["Texture"].SetValue(floatingNode.Texture);
            effect.Parameters["ReflectMin"].SetValue(0);
            effect.Parameters["ReflectMax"].SetValue(0.8f);
            effect.Parameters["ReflectMultiplier"].SetValue(2f);
            effect.Parameters["DistortionScale"].SetValue(0.02f);
            effect.Parameters["RippleSize"].SetValue(5f);
            effect.Parameters["EnvironmentMap"].SetValue(MyGameCore.GameManager.Environment.EnvironmentMap);

            // move it up a bit, make it rotate
            floatingNode.LocalTransform = Matrix.CreateFromAxisAngle(new Vector3(-1f, 1f, 0f).GetNormalized(), 35.1f * (float)Math.PI / 180f) *
                    Matrix.CreateFromAxisAngle(new Vector3(0f,0f,1f).GetNormalized(), 45f * (float)Math.PI / 180f) *
                    Matrix.CreateTranslation(0f, -0.5f, 0f);
            // The transform above rotates the box 35.1 degrees about the normalized (-1,1,0) axis,
            // then 45 degrees about Z, then offsets it by -0.5 on Y. The steps apply in that order
            // because XNA multiplies row vectors from left to right.
            floatingNode.RelativeToParent = true;

            RenderNode.AddChild(floatingNode);

            // shield sphere
            shieldSphere = GameCore.PoolManager.Get<ShapeSphere>();
            // The shield is kept in a field so that Update can switch it on and off through
            // IsActive.
            shieldSphere.SetEffect("effects/TexMoveEnv", "TexMoveEnv");
            shieldSphere.SetEffectParams += SetEffectParamsSphere;
            shieldSphere.Initialize("images/objects/flakeyrock", 2.4f, 16);

            effect = shieldSphere.Effect;
            effect.Parameters["LightDirection"].SetValue(MyGameCore.GameManager.Environment.Params.LightDirection);
            effect.Parameters["AmbientColor"].SetValue(new Vector3(.5f, .5f, .05f));
            effect.Parameters["DiffuseColor"].SetValue(new Vector3(.9f, .9f, .05f));
            effect.Parameters["Texture"].SetValue(shieldSphere.Texture);
            effect.Parameters["ReflectMin"].SetValue(0);
            effect.Parameters["ReflectMax"].SetValue(0.4f);
            effect.Parameters["ReflectMultiplier"].SetValue(2f);
            effect.Parameters["Movement"].SetValue(new Vector2(0.05f,0.05f));
            effect.Parameters["DistortionScale"].SetValue(0.06f);
            effect.Parameters["RippleSize"].SetValue(30f);
            effect.Parameters["EnvironmentMap"].SetValue(MyGameCore.GameManager.Environment.EnvironmentMap);
            // Together with UseAlphaBlending below, this draws the shield half transparent.
            effect.Parameters["Alpha"].SetValue(0.5f);

            shieldSphere.UseAlphaBlending = true;
            shieldSphere.RelativeToParent = true;

            RenderNode.AddChild(shieldSphere);
        }

        /// <summary>
        /// Called on every draw. Time is the total game time in seconds times 8, so after 2 seconds
        /// the shader receives 16, which makes the ripple speed follow game time.
        /// </summary>
        void SetEffectParams(Effect effect, Shape3D shape, Camera camera)
        {
            effect.Parameters["World"].SetValue(shape.FullTransform);
            effect.Parameters["View"].SetValue(camera.View);
            effect.Parameters["Projection"].SetValue(camera.Projection);

            effect.Parameters["Time"].SetValue((float)GameCore.GameTime.TotalGameTime.TotalSeconds * 8f); 
        }

        /// <summary>
        /// Sets the same per-draw values as SetEffectParams, for the shield sphere.
        /// </summary>
        void SetEffectParamsSphere(Effect effect, Shape3D shape, Camera camera)
        {
            effect.Parameters["World"].SetValue(shape.FullTransform);
            effect.Parameters["View"].SetValue(camera.View);
            effect.Parameters["Projection"].SetValue(camera.Projection);

            effect.Parameters["Time"].SetValue((float)GameCore.GameTime.TotalGameTime.TotalSeconds * 8f);
        }

        private void InitializeSparkles()
        {
            // Tied to this object and registered with the world manager so that it updates with
            // the world. OnReset flags it for destruction.
            sparkleEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
            sparkleEmitter.Initialize(BASE_SPARKLE_EFFECT, true, this);
            sparkleEmitter.SetStartTime(1f);
            GameCore.WorldManager.AddWorldObject(sparkleEmitter);
        }

        #endregion

        #region Update

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Moves the 3D audio emitter onto the base every frame, so positional cues follow it.
            UpdateAudioEmitter();

            // update invulnerability
            invulnerabilityTimeRemaining = Math.Max(0f,
                invulnerabilityTimeRemaining - gameTime.GetElapsedSeconds());

            // deal with low health
            if (currentHealth <= maxHealth * BASE_HEALTH_WARNING)
            {
                // The effect is switched only on a change of state. For example, with a maximum of
                // 100, dropping to 25 starts it, and repairing to 26 stops it.
                if (!lowHealth)
                {
                    lowHealth = true;
                    StartLowHealthEffect();
                }
            }
            else
            {
                if (lowHealth)
                {
                    lowHealth = false;
                    StopLowHealthEffect();
                }
            }

            // deal with base destroyed
            if (currentHealth <= 0 && !baseDestroyed)
            {
                // base has been destroyed
                baseDestroyed = true;
                // Order matters here. The low-health block above has already run in this same
                // call, and zero is always at or below the threshold for a positive maximum, so
                // the plume emitter exists when PlayDestroyEffect stops it.
                PlayDestroyEffect();

                // stop repair/damage sounds if getting destroyed
                GameCore.SoundManager.StopUniqueCue("basewarning");
                // Damage is refused once health is zero, so a damage loop left running here would
                // otherwise have nothing to end it.
                GameCore.SoundManager.StopUniqueCue("baserepair");
                GameCore.SoundManager.StopUniqueCue("basedamage");
            }

            // Exact equality can be reached because Repair adds exactly the missing amount when it
            // tops the base up.
            shieldSphere.IsActive = currentHealth == maxHealth;
        }

        /// <summary>
        /// Skips the update once the emitter has been handed over to the destroy cue or returned to
        /// the pool.
        /// </summary>
        void UpdateAudioEmitter()
        {
            if (audioEmitter != null)
            {
                audioEmitter.Forward = WorldTransform.Forward;
                audioEmitter.Up = WorldTransform.Up;
                audioEmitter.Position = WorldTranslation;
                audioEmitter.Velocity = Vector3.Zero;
            }
        }
        /// <summary>
        /// Sets a fixed sphere of BASE_RADIUS at Vector3.Zero on every call. The cast relies on
        /// Collider being the ColliderSphere taken in Initialize.
        /// </summary>
        public override void UpdateBounds()
        {
            (Collider as ColliderSphere).SetBounds(new BoundingSphere(Vector3.Zero, BASE_RADIUS));
        }

        /// <summary>
        /// Collisions change nothing on the base, because health changes only through Damage and
        /// Repair.
        /// </summary>
        public override void OnCollision(CollisionInfo info)
        {
        }

        #endregion

        #region FX

        /// <summary>
        /// Reuses the emitter held in the field if there is one, and otherwise takes one from the
        /// pool. In both cases it reinitializes the emitter, ties it to this base and adds it to
        /// the world again.
        /// </summary>
        void StartLowHealthEffect()
        {
            GameCore.SoundManager.PlayUniqueCue3D("basewarning", BASE_LOWHEALTH_WARNING_CUE, false, audioEmitter);

            // A fresh emitter is taken each time: the one stopped before may now be another
            // object's.
            if (lowHealthEmitter == null)
            {
                lowHealthEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
            }

            lowHealthEmitter.Initialize(BASE_LOWHEALTH_EFFECT, true, this);

            GameCore.WorldManager.AddWorldObject(lowHealthEmitter);
        }

        void StopLowHealthEffect()
        {
            GameCore.SoundManager.StopUniqueCue("basewarning");
            // Runs only when lowHealth goes from true to false, so the emitter set by
            // StartLowHealthEffect is present.
            lowHealthEmitter.Stop(ParticleEffect.StoppingBehavior.Stop);
            lowHealthEmitter = null;
        }

        void PlayDestroyEffect()
        {
            // After the cue is started the field is cleared, so UpdateAudioEmitter stops moving
            // the emitter and OnReset does not return it to the pool.
            GameCore.SoundManager.PlayUniqueCue3D("basedestroy", BASE_DESTROY_CUE, true, audioEmitter, true);
            audioEmitter = null;    // will let the sounds clean itself up

            // can destroy this object
            RenderNode.ReadyToDestroy = true;

            // destroy low health plume
            lowHealthEmitter.Stop(ParticleEffect.StoppingBehavior.Stop);
            lowHealthEmitter = null;

            // create and init base explosion
            ParticleEmitter emitter = GameCore.PoolManager.Get<ParticleEmitter>();
            // The explosion is placed 1 unit above the base and, unlike the other emitters, is
            // initialized with null instead of this.
            emitter.WorldTranslation = WorldTranslation + new Vector3(0f, 1f, 0f);
            emitter.Initialize(BASE_DESTROY_EFFECT, true, null);
            GameCore.WorldManager.AddWorldObject(emitter);
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Returns the health actually removed, and 0 when the damage is refused. Damage is refused
        /// at zero health, while a repair is in progress, or while invulnerable. For example, with
        /// 10 health and an amount of 25, the call removes 10 and returns 10, and the next Update
        /// marks the base destroyed.
        /// </summary>
        public float Damage(float amount)
        {
            float value = 0f;
            if (currentHealth > 0 && !beingRepaired && invulnerabilityTimeRemaining <= 0f)
            {
                beingDamaged = true;
                GameCore.SoundManager.PlayUniqueCue3D("basedamage", BASE_DAMAGE_LOOP_CUE, false, audioEmitter);

                value = Math.Min(amount, currentHealth);
                currentHealth -= value;
            }
            return value;
        }

        /// <summary>
        /// Returns the health actually added, and does nothing at full health. For example, with a
        /// maximum of 100, 90 health and an amount of 15, the call adds 10, reaches 100 and starts
        /// 3 seconds of invulnerability. The beingRepaired flag blocks Damage until EndRepair is
        /// called.
        /// </summary>
        public float Repair(float amount)
        {
            float value = 0f;
            if (currentHealth < maxHealth)
            {
                if (!beingRepaired)
                {
                    beingRepaired = true;
                    GameCore.SoundManager.PlayUniqueCue3D("baserepair", BASE_REPAIR_LOOP_CUE, false, audioEmitter);
                }

                value = Math.Min(amount, maxHealth - currentHealth);
                currentHealth += value;

                if (currentHealth == maxHealth)
                {
                    invulnerabilityTimeRemaining = INVULNERABILITY_DURATION;
                }
            }
            return value;
        }

        /// <summary>
        /// Callers must call this to make the base damageable again, because Damage checks
        /// beingRepaired.
        /// </summary>
        public void EndRepair()
        {
            if (beingRepaired)
            {
                beingRepaired = false;
                GameCore.SoundManager.StopUniqueCue("baserepair");
            }
        }

        /// <summary>
        /// Stops the damage loop only if a Damage call was accepted since the last EndDamage.
        /// </summary>
        public void EndDamage()
        {
            if (beingDamaged)
            {
                beingDamaged = false;
                GameCore.SoundManager.StopUniqueCue("basedamage");
            }
        }

        #endregion
    }
}
