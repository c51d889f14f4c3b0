#region Using statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.World;
using ObdaRix.View;
using ObdaRix.Helper;
using Avatarmageddon_Data;
using ObdaRix_Data;
using Range = ObdaRix_Data.Range;
using ObdaRix.Screen;
#endregion

namespace Avatarmageddon
{
    /// <summary>
    /// The world representation of a weapon
    /// </summary>
    public class Weapon : WorldObject
    {
        #region fields

        const String WEAPON_DATA = "weapons";

        const string EQUIP_CUE = "Weapon_Equip";
        /// <summary>
        /// Shared by every weapon and loaded on first Initialize. It is indexed by (int)FireMode,
        /// so the list order in the data must follow the enum.
        /// </summary>
        static List<FireModeDefinition> fireModes = null;

        WorldObject owner; // owner of this weapon
        Vector3 positionOffset; // offset from owner (local coordinaes)
        
        AudioEmitter audioEmitter;

        FireMode fireMode; // current fire mode
        FireModeDefinition currentParams; // current params
        float timeBeforeCanFire;   // time until we can fire
        float timeBeforeNextBurst; // time until we can fire in burst mode
        int shotsLeftInBurst;     // shots left in current burst
        bool firing; // true if owner is firing
        int currentAmmo; // ammo left in current fire mode

        float damageBoostTimeRemaining; // adrenalin

        /// <summary>
        /// Setting a mode restarts the timers, refills the burst and gives the mode's full ammo.
        /// COUNT is the enum's end marker and is ignored.
        /// </summary>
        public FireMode FireMode
        {
            get { return fireMode; }
            set        
            {
                if (value != FireMode.COUNT)
                {
                    fireMode = value;
                    currentParams = fireModes[(int)fireMode];
                    timeBeforeCanFire = 0;
                    timeBeforeNextBurst = 0;
                    shotsLeftInBurst = currentParams.burstSize;
                    currentAmmo = currentParams.ammo;
                }
            }
        }

        public int AmmoRemaining
        {
            get { return currentAmmo; }
            set { currentAmmo = value; }
        }

        public int MaxAmmo { get { return currentParams.ammo; } }

        /// <summary>
        /// A mode with ammo of zero or less is treated as full, giving 1. For example, 5 of 20
        /// rounds gives 0.25.
        /// </summary>
        public float AmmoRemainingProportion
        {
            get
            {
                if ((currentParams.ammo > 0) && (currentAmmo >= 0))
                    return (float)currentAmmo / (float)currentParams.ammo;
                else
                    return 1.0f;
            }
        }

        public WeaponType WeaponType
        {
            get { return currentParams.type; }
        }

        public bool IsFiring { get { return firing; } }

        /// <summary>
        /// Twice the damage while the boost timer runs.
        /// </summary>
        public float CurrentDamageMultiplier
        {
            get
            {
                return (damageBoostTimeRemaining > 0.0f) ? DAMAGE_BOOST_AMOUNT : 1.0f; 
            }
        }

        public bool DamageBoostActive
        {
            get
            {
                return damageBoostTimeRemaining > 0.0f;
            }
        }       
        const float DAMAGE_BOOST_AMOUNT = 2.0f;
        const float DAMAGE_BOOST_DURATION = 10.0f;

        public Vector3 PositionOffset
        {
            get { return positionOffset; }
            set { positionOffset = value; }
        }


        // how to acquire target
        public delegate Vector3 DelegateGetAimDirection();
        /// <summary>
        /// When null, Shoot falls back to DefaultGetAimDirection.
        /// </summary>
        public DelegateGetAimDirection GetAimDirection;       
        #endregion

        #region Reset and Initialize Methods     

        /// <summary>
        /// Initilize for recycling
        /// </summary>
        public override void OnReset()
        {
            // remove emitter from list
            if (audioEmitter != null)
            {
                ObdaRix.GameCore.SoundManager.ReturnAudioEmitterToPool(audioEmitter);
                audioEmitter = null;
            }

            owner = null;
            fireMode = FireMode.Pistol;
            currentParams = null;
            timeBeforeCanFire = 0.0f;
            timeBeforeNextBurst = 0.0f;
            shotsLeftInBurst = 0;
            firing = false;
            currentAmmo = 0;
            damageBoostTimeRemaining = 0.0f;
            IsCollidable = false;

            GetAimDirection = null;
        }

        /// <summary>
        /// Initialize weapon by setting its owner's transformation and position offset
        /// </summary>
        public void Initialize(WorldObject _owner, Vector3 ownerPositionOffset, FireMode initialFireMode)
        {
            owner = _owner;
            positionOffset = ownerPositionOffset;
            // Places the weapon before the first Update so that shots fired early start at the
            // owner.
            UpdatePosition();

            // load fire modes (only do once)
            if (fireModes == null)
                InitializeFireModes();

            // set the fire mode
            FireMode = initialFireMode;        

            // add to sound manager's audio list
            audioEmitter = ObdaRix.GameCore.SoundManager.GetAudioEmitterFromPool();
        }

        /// <summary>
        /// Sets a random time before I can fire (amount depends on mode)
        /// </summary>
        public void SetRandomTimeBeforeCanFire()
        {
            // auto fire
            if (currentParams.burstSize < 0)
                timeBeforeCanFire = (float)ObdaRix.GameCore.Random.NextDouble() * currentParams.fireRate;

            else // burst mode
                timeBeforeNextBurst = (float)ObdaRix.GameCore.Random.NextDouble() * currentParams.burstRate;
        }

        /// <summary>
        /// Initialize fire modes from xml
        /// </summary>
        private void InitializeFireModes()
        {
            ContentManager content = ObdaRix.GameCore.Game.Content;
            fireModes = content.Load<List<FireModeDefinition>>(WEAPON_DATA);
        }

        #endregion

        #region Update / Draw methods

        /// <summary>
        /// Update
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // update adrenalen timer
            damageBoostTimeRemaining = Math.Max(0.0f, damageBoostTimeRemaining - gameTime.GetElapsedSeconds());

            UpdatePosition();
            UpdateAudioEmitter();
            UpdateFiring(gameTime);
        }

        /// <summary>
        /// Update audio emitter
        /// </summary>
        private void UpdateAudioEmitter()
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
        /// Sync position and rotation to owner
        /// </summary>
        private void UpdatePosition()
        {
            // The offset is in the owner's local space. It is rotated by the owner's rotation and
            // then added to the owner's position.
            WorldRotation = owner.WorldRotation;
            WorldTranslation = owner.WorldTranslation + Vector3.Transform(positionOffset, WorldRotation);
        }

        /// <summary>
        /// Spwan a muzzle flash (just particles)
        /// </summary>
        private void SpawnMuzzleFlash()
        {
            // An empty effect name means the mode has no muzzle flash.
            if (currentParams.muzzleFlashEffectName != "")
            {
                ParticleEmitter emitter = ObdaRix.GameCore.PoolManager.Get<ParticleEmitter>();
                emitter.WorldTranslation = WorldTranslation;
                emitter.Initialize(currentParams.muzzleFlashEffectName, true, Vector3.Zero);
                ObdaRix.GameCore.WorldManager.AddWorldObject(emitter);
            }
        }

        /// <summary>
        /// Activate adrenalen for a fixed amount of seconds
        /// </summary>
        public void ActivateDamageBoost()
        {
            // Picking up another boost restarts the timer at 10 seconds; the time does not stack.
            damageBoostTimeRemaining = DAMAGE_BOOST_DURATION;
        }
        #endregion

        #region Firing Methods

        /// <summary>
        /// Signal this weapon to start firing
        /// </summary>
        public void StartFiring()
        {
            firing = true;
        }

        /// <summary>
        /// Signal this weapon to stop firing
        /// </summary>
        public void StopFiring()
        {
            firing = false;

            // semi-auto weapons may fire again right away
            if ((currentParams.semiAuto))
            {
                timeBeforeCanFire = 0.0f;
            }
        }

        /// <summary>
        /// Count down the fire timers and shoot when ready
        /// </summary>
        public void UpdateFiring(GameTime gameTime)
        {
            timeBeforeCanFire = Math.Max(0.0f, timeBeforeCanFire - gameTime.GetElapsedSeconds());

            if (firing && (timeBeforeCanFire <= 0))
            {
                // full auto weapon / clusterbomb mode
                if (currentParams.burstSize < 0)
                {
                    // time until next fire
                    timeBeforeCanFire = currentParams.fireRate;    
                    Shoot();
                }

                // burst mode
                else
                {
                    // The gap between bursts only counts down while the trigger is held and the
                    // per-shot timer has run out.
                    timeBeforeNextBurst = Math.Max(0.0f, timeBeforeNextBurst - gameTime.GetElapsedSeconds());

                    if (timeBeforeNextBurst <= 0)
                    {
                        timeBeforeCanFire = currentParams.fireRate;    // time until next fire (within burst)
                        Shoot();
                        shotsLeftInBurst--;

                        // fire burst complete, reset values for next burst
                        if (shotsLeftInBurst == 0)
                        {
                            timeBeforeNextBurst = currentParams.burstRate; // time until next burst 
                            shotsLeftInBurst = currentParams.burstSize;    // reset burst size
                        }
                    }
                }
            }
        }
        #endregion

        #region Weapon Mode Methods

        /// <summary>
        /// Switch to power up mode and play fire mode cue
        /// </summary>
        public void PickupWeapon(FireMode _fireMode)
        {
            //switch off the old fire mode power up and switch to the new one
            FireMode = _fireMode;
            ObdaRix.GameCore.SoundManager.PlayCue3D(EQUIP_CUE, audioEmitter);
        }

        /// <summary>
        /// Launch a projectile
        /// </summary>
        /// <param name="direction">firing direction</param>
        private void LaunchProjectile(Vector3 direction)
        {
            Projectile projectile = ObdaRix.GameCore.PoolManager.Get<Projectile>();
            ObdaRix.GameCore.WorldManager.AddWorldObject(projectile);

            // launch projectile
            projectile.Initialize(WorldTranslation, direction, currentParams.projectileDefinition, this, owner);
            // The handler lets subclasses react when a projectile ends.
            projectile.AboutToDestroy += new EventHandler<EventArgs>(AboutToDestroyProjectile);

            ObdaRix.GameCore.SoundManager.PlayCue3D(currentParams.fireCue, audioEmitter);
        }

        /// <summary>
        /// Handles when the projectile is about to destroyes itself.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void AboutToDestroyProjectile(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Default implementation of how to acquire aim direction (straight forward, with "smart aiming" )
        /// </summary>
        private Vector3 DefaultGetAimDirection()
        {
            Camera camera = ObdaRix.GameCore.ViewManager.Camera1;

            // Do a Ray-World intersection
            float distance = 0;
            WorldObject worldObject = null;
            Ray ray = new Ray(camera.Position, camera.Forward);
            ObdaRix.GameCore.WorldManager.RayWorldIntersection(ref ray, out worldObject, out distance);

            // if we didn't hit anything use the target location on fog plane
            if (worldObject != null)
                return (ray.Position + ray.Direction * distance - WorldTranslation).GetNormalized();
            else
                return (camera.GetWorldPos(camera.Viewport.GetCenter(), 20.0f) - WorldTranslation).GetNormalized();
        }

        /// <summary>
        /// Fire X projectiles in the current direction, subtract ammo and switch back to pistol
        /// </summary>
        private void Shoot()
        {
            int projectilesPerShot = currentParams.projectilesPerShot;
            // Each projectile gets a random yaw and pitch within ±spread. For example, 5 degrees
            // gives about ±0.087 rad.
            float spreadRad = Utils.Deg2Rad(currentParams.spread);
            Range spreadRange = new Range(-spreadRad, spreadRad);

            // Handle spread by rotating the direction by a random factor: get direction from function call
            Vector3 directionForward = GetAimDirection != null ? 
                GetAimDirection() : 
                DefaultGetAimDirection();

            // Generate spread by matrix rotations
            for (int i = 0; i < projectilesPerShot; i++)
            {
                // random spread in x and y axis (automatically handles a spread of zero)
                Vector2 randomSpread = new Vector2(spreadRange.Next(), spreadRange.Next());

                // Get spread direction
                Vector3 direction = Vector3.Transform(directionForward, Quaternion.CreateFromYawPitchRoll(randomSpread.X , randomSpread.Y , 0));
                
                // Launch projectile
                LaunchProjectile(direction);
            }

            // subtract ammo
            if (currentParams.ammo > 0)
                currentAmmo--;

            // out of ammo -> switch back to pistol
            if (currentParams.ammo > 0 && currentAmmo == 0)
            {
                // The mode switches first so that the delay below uses the pistol's fire rate.
                FireMode = FireMode.Pistol;
                timeBeforeCanFire = currentParams.fireRate;

                // play equip cue
                ObdaRix.GameCore.SoundManager.PlayCue3D(EQUIP_CUE, audioEmitter);
            }
        }

        /// <summary>
        /// Cycle a circle of weapon modes
        /// </summary>
        public void CycleFireMode()
        {
            switch (fireMode)
            {
                case FireMode.Pistol: FireMode = FireMode.MachineGun; break;
                case FireMode.MachineGun: FireMode = FireMode.Shotgun; break;
                case FireMode.Shotgun: FireMode = FireMode.Single; break;
                case FireMode.Single: FireMode = FireMode.Rapid; break;
                case FireMode.Rapid: FireMode = FireMode.Cluster; break;
                case FireMode.Cluster: FireMode = FireMode.Pistol; break;
            }

            // play equip cue
            ObdaRix.GameCore.SoundManager.PlayCue3D(EQUIP_CUE, audioEmitter);
        }

        #endregion
    }
}
