/*
 * Drives a particle effect taken from the pool and spawns its particles while the effect is
 * running. Particles appear at the emitter's world position, offset by an attached object's
 * position when there is one. With a zero spawn duration it emits all particles at once. Otherwise
 * it emits at a fixed rate, carrying leftover time between frames and spreading particles along
 * the path moved. Velocity is fixed if given, otherwise taken from displacement per frame. The
 * emitter marks itself ReadyToDestroy once its effect is gone or finished.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;
using ObdaRix.Render;

namespace ObdaRix.World
{
    public class ParticleEmitter : WorldObject
    {
        private ParticleEffect effect;

        private WorldObject attachedTo;
        public WorldObject AttachedTo
        {
            get { return attachedTo; }
            set { attachedTo = value; }
        }

        /// <summary>
        /// OnReset sets this to StopAndDestroy.
        /// </summary>
        public ParticleEffect.StoppingBehavior ActionWhenAttachedToIsDestroyed { get; set; }

        /// <summary>
        /// Seconds between particles; timeLeftOver carries unspent time from one frame to the next.
        /// </summary>
        private float timeBetweenParticles;
        private float timeLeftOver;
        private Vector3 previousPosition;
        private Vector3 fixedVelocity;
        private bool useFixedVelocity;

        public ParticleEmitter()
        {
        }

        public override void OnReset()
        {
            ActionWhenAttachedToIsDestroyed = ParticleEffect.StoppingBehavior.StopAndDestroy;
            effect = null;
            attachedTo = null;
            timeBetweenParticles = 0.0f;
            timeLeftOver = 0.0f;
            previousPosition = Vector3.Zero;
            fixedVelocity = Vector3.Zero;
            useFixedVelocity = false;
        }

        /// <summary>
        /// The velocity fields are set before delegating because the three-argument Initialize
        /// never touches them; without this overload they keep their OnReset values.
        /// </summary>
        public virtual void Initialize(string settingsFile, bool destroyOnFinish, Vector3 _fixedVelocity)
        {
            fixedVelocity = _fixedVelocity;
            useFixedVelocity = true;
            Initialize(settingsFile, destroyOnFinish, null);
        }

        public virtual void Initialize(string settingsFile, bool destroyOnFinish, WorldObject _attachedTo, Vector3 _fixedVelocity)
        {
            fixedVelocity = _fixedVelocity;
            useFixedVelocity = true;
            Initialize(settingsFile, destroyOnFinish, _attachedTo);
        }

        public virtual void Initialize(string settingsFile, bool destroyOnFinish, WorldObject _attachedTo)
        {
            // The effect is set up with its settings before SetRenderNode hands it to this object.
            effect = GameCore.PoolManager.Get<ParticleEffect>();
            effect.DestroyOnFinish = destroyOnFinish;
            effect.Initialize(settingsFile);
            SetRenderNode(effect);

            // A null argument leaves attachedTo as it already is.
            if (_attachedTo != null)
            {
                attachedTo = _attachedTo;
                attachedTo.AboutToDestroy += AboutToDestroyAttachedToObject;
            }

            // Seeding previousPosition with the current position keeps the first frame's derived
            // velocity and interpolation from starting at the origin.
            previousPosition = attachedTo != null ? WorldTranslation + attachedTo.WorldTranslation : WorldTranslation;

            // Example: 50 particles per second gives 0.02 s. With 0, float division gives infinity
            // and the spawning loop never runs.
            timeBetweenParticles = 1.0f / (float)effect.Settings.ParticlesPerSecond;
            // Starting full means the first frame with dt > 0 spawns a particle right away, at
            // currentTime 0, i.e. at previousPosition.
            timeLeftOver = timeBetweenParticles;
        }

        /// <summary>
        /// Overrides the carried time; larger values spawn more particles on the next running
        /// frame.
        /// </summary>
        public void SetStartTime(float time)
        {
            timeLeftOver = time;
        }

        /// <summary>
        /// After detaching, the emitter no longer reacts to that object's destruction and spawns at
        /// its own WorldTranslation only.
        /// </summary>
        public void Detach()
        {
            if (attachedTo != null)
            {
                attachedTo.AboutToDestroy -= AboutToDestroyAttachedToObject;
                attachedTo = null;
            }
        }

        public void Restart(bool keepExistingParticles)
        {
            effect.Restart(keepExistingParticles);
        }

        public void Stop(ParticleEffect.StoppingBehavior behavior)
        {
            effect.Stop(behavior);
        }

        public void SetColor(Color min, Color max)
        {
            effect.SetColor(min, max);
        }

        public void SetEndColor(Color min, Color max)
        {
            effect.SetEndColor(min, max);
        }

        // called before being destroyed by parent node
        public override void OnDestroy()
        {
            Detach();
        }

        public override void AboutToDestroyRenderNode(object sender, EventArgs e)
        {
            // The effect is going away, so this emitter has nothing left to drive or follow.
            ReadyToDestroy = true;
            effect = null;
            Detach();

            base.AboutToDestroyRenderNode(sender, e);
        }

        /// <summary>
        /// Detaches first, so later frames no longer add the removed object's position, then stops
        /// the effect with the configured behavior.
        /// </summary>
        public void AboutToDestroyAttachedToObject(object sender, EventArgs e)
        {
            Detach();
            Stop(ActionWhenAttachedToIsDestroyed);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The emitter follows its effect: once the effect is gone or flagged, the emitter
            // flags itself too.
            if (effect == null || effect.ReadyToDestroy)
            {
                ReadyToDestroy = true;
                return;
            }

            if (effect.State == ParticleEffect.EffectState.Running)
            {
                UpdateParticleSpawning();
            }            
        }

        private void UpdateParticleSpawning()
        {
            // Elapsed time is read from GameCore.GameTime, not from the gameTime passed to Update.
            float dt = GameCore.GameTime.GetElapsedSeconds();

            // attach particle emitter to its parent's position
            Vector3 particlePosition = attachedTo != null ? WorldTranslation + attachedTo.WorldTranslation : WorldTranslation;

            // Work out how fast particles should be moving; a frame with no elapsed time moves nothing.
            Vector3 particleVelocity = useFixedVelocity ? fixedVelocity : (dt > 0 ? (particlePosition - previousPosition) / dt : Vector3.Zero);

            // update the effect's world transform, since it could have changed due to the particle being attached to a moving object
            effect.WorldTransform = Matrix.CreateTranslation(particlePosition);

            // A zero spawn duration is a burst: ParticlesPerSecond particles at once, then the
            // effect is stopped so it fires once; returning early skips the previousPosition
            // update.
            if (effect.Settings.SpawnDuration == 0.0f)
            {
                // burst, all particles at once
                int numParticles = effect.Settings.ParticlesPerSecond;
                for (int i = 0; i < numParticles; i++)
                {
                    effect.AddParticle(particlePosition, particleVelocity);
                }

                effect.Stop(ParticleEffect.StoppingBehavior.Stop);
                return;
            }
            else
            {
                // A frame with no elapsed time spawns nothing and keeps timeLeftOver unchanged.
                if (dt > 0)
                {
                    // Example: interval 0.02, leftover 0.02, dt 0.05 gives three particles at lerp
                    // 0, 0.4 and 0.8 of the path moved, leaving 0.01 s. The strict > keeps a
                    // remainder equal to one interval for the next frame.
                    float timeToSpend = timeLeftOver + dt;
                    float currentTime = -timeLeftOver;

                    while (timeToSpend > timeBetweenParticles)
                    {
                        currentTime += timeBetweenParticles;
                        timeToSpend -= timeBetweenParticles;

                        float lerpAmount = currentTime / dt;
                        Vector3 pos = Vector3.Lerp(previousPosition, particlePosition, lerpAmount);

                        effect.AddParticle(pos, particleVelocity);
                    }

                    timeLeftOver = timeToSpend;
                }
            }

            // Stored every running frame, including frames with dt 0, so the next frame
            // interpolates from here.
            previousPosition = particlePosition;
        }
    }
}
