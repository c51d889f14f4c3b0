/*
 * The locally controlled player: once Initialize has run, it owns an avatar with a shadow and a
 * shield sphere, a weapon, a box collider, an audio emitter and a third-person camera. Each frame
 * it turns gamepad input into movement, turning, firing and base repair. Update runs the input,
 * position, camera, audio, repair, hit-reaction and animation steps in that order, and these steps
 * share desiredVelocity, desiredRotation and tryRepair, which UpdateInput writes. OnCollision
 * fills collidingObjects between frames, and UpdatePosition pushes the player out of those objects
 * before the list is cleared. Damage, pickups and power-ups arrive through the public Take/Receive
 * methods, and OnReset returns every field to a blank state for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.View;
using ObdaRix.World;
using ObdaRix.Helper;

namespace Avatarmageddon{
    /// <summary>
    /// The player
    /// </summary>
    public class LocalPlayer : WorldObject{
        /// <summary>
        /// Constants
        /// </summary>
        private readonly Vector3 PLAYER_DIMENSIONS = new Vector3(0.7f, 1.7f, 0.7f);
        /// <summary>
        /// Passed once to the TPCamera constructor in InitCamera.
        /// </summary>
        private readonly Vector3 CAMERA_OFFSET = new Vector3(1.2f, 1.4f, 3.0f);
        /// <summary>
        /// Passed to weapon.Initialize as the weapon's offset from this player.
        /// </summary>
        private readonly Vector3 WEAPON_OFFSET = new Vector3(0.1f, 0.6f, 0.0f);
        private const string BOOST_EFFECT = "Particles/DamageBoost";
        private const string REPAIR_DEPLETED_CUE = "Player_Repair_Depleted";
        private const string DEATH_MALE_CUE = "Player_Death_Male";
        private const string DEATH_FEMALE_CUE = "Player_Death_Female";
        private const float MAX_MOVEMENT_SPEED = 10f;
        /// <summary>
        /// At full right-stick deflection and look sensitivity 1, this gives π radians per second
        /// of yaw, which is half a turn each second.
        /// </summary>
        private const float MAX_TURN_SPEED = MathHelper.TwoPi * 0.5f;
        private const int START_HEALTH = 100;
        private const int MAX_HEALTH = 100;
        /// <summary>
        /// LowHealth uses &lt;= against this value, while TakeDamage starts its protection window
        /// only when health crosses from at or above it to below it.
        /// </summary>
        private const int LOW_HEALTH = 25;
        /// <summary>
        /// UpdateRepair offers at most REPAIR_RATE energy per second, so a full tank spent in full
        /// lasts 400 / 80 = 5 seconds of repairing.
        /// </summary>
        private const int MAX_REPAIR_ENERGY = 400;
        private const float REPAIR_RATE = 80f;
        /// <summary>
        /// The radius of the sphere around the player's feet position that must touch the base
        /// collider for repair to proceed.
        /// </summary>
        private const float REPAIR_RANGE = 2.0f;
        private const float INVULNERABILITY_DURATION = 10f;
        /// <summary>
        /// After health first drops below LOW_HEALTH, damage is quartered and health is floored at
        /// 5 for this many seconds.
        /// </summary>
        private const float LOW_HEALTH_PROTECTION_DURATION = 3f;
        /// <summary>
        /// Seconds that the environment glow stays raised after a projectile hit.
        /// </summary>
        private const float HIT_REACTION_DURATION = 0.1f;

        // Members
        private CustomAvatar avatar;
        private Weapon weapon;
        /// <summary>
        /// Ranges from 0 to MAX_HEALTH: TakeDamage floors it at 0 (or at 5 while protected), and
        /// ReceiveHealth caps it.
        /// </summary>
        private float currentHealth;
        private float repairEnergy;

        // Effects
        private ParticleEmitter boostEmitter;
        private AudioEmitter audioEmitter;
        private ShapeRectangle shadow;
        private ShapeSphere shieldSphere;

        // Movement
        private Vector3 dimensions;
        /// <summary>
        /// Reset to PLAYER_DIMENSIONS and replaced by the avatar's dimensions when these are
        /// non-zero. Sizes the collider box, the shadow, the shield and the body sphere.
        /// </summary>
        private Vector3 desiredVelocity;
        /// <summary>
        /// X is the yaw rate and Y is the camera pitch rate, in radians per second, as written by
        /// UpdateInput.
        /// </summary>
        private Vector3 desiredRotation;
        /// <summary>
        /// Set while the left trigger is held after a press with energy left. Clearing it is paired
        /// with PlayerBase.EndRepair.
        /// </summary>
        private bool tryRepair;
        /// <summary>
        /// Filled by OnCollision, read by UpdatePosition to push the player out, and cleared near
        /// the end of Update.
        /// </summary>
        private List<WorldObject> collidingObjects = new List<WorldObject>();
        private bool playerKilled; // whether the player has been killed

        // View/Camera
        private TPCamera camera;
        private bool invertYAxis; // whether the player has inverted the Y axis
        /// <summary>
        /// The property setter clamps each component to 0..1, and UpdateInput maps that range onto
        /// a 0.25..1 turn multiplier.
        /// </summary>
        private Vector2 lookSensitivity = new Vector2(0.5f, 0.5f);

        // Power ups
        private float invulnerabilityTimeRemaining;
        private float hitReactionRemaining;
        private float lowHealthProtectionRemaining;

        #region Properties
        /// <summary>
        /// The base the player is assigned to
        /// </summary>
        public BaseStructure PlayerBase { get; set; }
        /// <summary>
        /// A proportion value of the player's health between 0 and 1, with 1 (100%) as the max
        /// </summary>
        public float HealthProportion { get { return currentHealth / MAX_HEALTH; } }
        /// <summary>
        /// Current health
        /// </summary>
        public float Health { get { return currentHealth; } }
        /// <summary>
        /// A proportion value of the player's repair energy level, between 0 and 1, with 1 (100%) as the max
        /// </summary>
        public float RepairEnergyProportion { get { return repairEnergy / MAX_REPAIR_ENERGY; } }
        /// <summary>
        /// Current repair energy
        /// </summary>
        public float RepairEnergy { get { return repairEnergy; } }
        /// <summary>
        /// The player's currently equipped weapon
        /// </summary>
        public Weapon Weapon { get { return weapon; } }
        /// <summary>
        /// The center of the player's body
        /// </summary>
        public Vector3 BodyCenter { get { return WorldTranslation + new Vector3(0f, PLAYER_DIMENSIONS.Y * 0.5f, 0f); } }
        /// <summary>
        /// Whether the player is in low health state
        /// </summary>
        public bool LowHealth { get { return currentHealth <= LOW_HEALTH; } }
        /// <summary>
        /// Whether the player has invulnerability status
        /// </summary>
        public bool IsInvulnerable { get { return invulnerabilityTimeRemaining > 0f; } }
        /// <summary>
        /// Whether the player has been killed
        /// </summary>
        public bool PlayerKilled { get { return playerKilled; } }
        /// <summary>
        /// Whether the player has inverted the Y axis
        /// </summary>
        public bool InvertYAxis { get { return invertYAxis; } set { invertYAxis = value; } }
        /// <summary>
        /// The player's configured look sensitivity
        /// </summary>
        public Vector2 LookSensitivity { get { return lookSensitivity; } set { lookSensitivity = Vector2.Clamp(value, Vector2.Zero, Vector2.One); } }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public LocalPlayer() {}
        
        /// <summary>
        /// Releases the pooled audio emitter, flags any boost emitter for destruction, and zeroes
        /// all state so that Initialize can build the player again.
        /// </summary>
        public override void OnReset(){
            // Release the audio emitter
            if (audioEmitter != null) {
                GameCore.SoundManager.ReturnAudioEmitterToPool(audioEmitter);
                audioEmitter = null;
            }
            // Clear other members
            avatar = null;
            if (boostEmitter != null) {
                boostEmitter.ReadyToDestroy = true;
                boostEmitter = null;
            }
            shadow = null;
            shieldSphere = null;
            weapon = null;
            currentHealth = 0;
            repairEnergy = 0;
            collidingObjects.Clear();
            // Restored here because InitializeRenderNode keeps this value whenever the avatar
            // reports zero dimensions.
            dimensions = PLAYER_DIMENSIONS;
            desiredVelocity = Vector3.Zero;
            desiredRotation = Vector3.Zero;
            tryRepair = false;
            playerKilled = false;
            invulnerabilityTimeRemaining = 0f;
            hitReactionRemaining = 0f;
            lowHealthProtectionRemaining = 0f;
            camera = null;
            PlayerBase = null;
        }

        /// <summary>
        /// Setup the player
        /// </summary>
        /// <param name="startPos">Initial position of the player</param>
        public void Initialize(Vector3 startPos, Vector3 startDir) {
            // The facing comes from a world matrix that looks along startDir with Vector3.Up as
            // up.
            WorldTranslation = startPos;
            WorldRotation = Quaternion.CreateFromRotationMatrix(
                Matrix.CreateWorld(Vector3.Zero, startDir, Vector3.Up));
            currentHealth = START_HEALTH;
            repairEnergy = MAX_REPAIR_ENERGY;
            IsCollidable = true;
            // UpdateBounds casts Collider back to ColliderBox, so it must stay a box.
            Collider = GameCore.PoolManager.Get<ColliderBox>();

            audioEmitter = GameCore.SoundManager.GetAudioEmitterFromPool();

            // The weapon is registered as its own world object. OnDestroy flags it for
            // destruction.
            weapon = GameCore.PoolManager.Get<Weapon>();
            weapon.Initialize(this, WEAPON_OFFSET, FireMode.Pistol);
            GameCore.WorldManager.AddWorldObject(weapon);

            InitializeRenderNode();
            // Besides building the camera, this loads the invert and look-sensitivity preferences.
            InitCamera();
        }

        /// <summary>
        /// Create the avatar instance
        /// </summary>
        private void InitializeRenderNode() {
            Environment.EnvironmentParams envParams = MyGameCore.GameManager.Environment.Params;

            SetRenderNode(GameCore.PoolManager.Get<RenderNode>());
            
            avatar = GameCore.PoolManager.Get<CustomAvatar>();
            avatar.RelativeToParent = true;
            avatar.Initialize(GameCore.InputManager.Player1);
            avatar.LightDirection = envParams.LightDirection;
            // The single ambient scalar is spread into a grey colour.
            avatar.Ambient = new Vector3(envParams.AmbientLight, envParams.AmbientLight, envParams.AmbientLight);
            avatar.SetExpression(AvatarEye.Angry, AvatarEyebrow.Angry, AvatarEye.Angry, AvatarEyebrow.Angry, AvatarMouth.Angry);
            RenderNode.AddChild(avatar);

            // Falls back to the current dimensions (PLAYER_DIMENSIONS after a reset) when the
            // avatar reports Vector3.Zero.
            dimensions = (avatar.Dimensions == Vector3.Zero) ? dimensions : avatar.Dimensions;

            // Add a shadow
            shadow = GameCore.PoolManager.Get<ShapeRectangle>();
            // Rotated −90° about X so the quad lies flat. It is sized at 1.3 times the footprint;
            // for example, 0.7 wide gives 0.91.
            shadow.LocalTransform = Matrix.CreateRotationX(-MathHelper.PiOver2);
            shadow.UseAlphaBlending = true;
            shadow.AlphaType = AlphaType.Blend;
            // Although added as a child, UpdatePosition rewrites its WorldTransform every frame to
            // pin it to ground height.
            shadow.Initialize("images/objects/shadowRound", dimensions.X * 1.3f, dimensions.Z * 1.3f);
            RenderNode.AddChild(shadow);

            // Add a shield sphere
            shieldSphere = GameCore.PoolManager.Get<ShapeSphere>();
            shieldSphere.SetEffect("effects/TexMoveEnv", "TexMoveEnv");
            // SetEffectParamsSphere supplies the per-draw matrices and time, which the constant
            // values below cannot cover.
            shieldSphere.SetEffectParams += SetEffectParamsSphere;
            // Centred at half the height with a radius of half the height, so the sphere spans
            // feet to head. For example, a height of 1.7 gives centre 0.85 and radius 0.85.
            shieldSphere.LocalTransform = Matrix.CreateTranslation(0, dimensions.Y * 0.5f, 0);
            shieldSphere.Initialize("images/objects/flakeyrock", dimensions.Y * 0.5f, 8);

            // These shader parameters are set once; the ones that change per draw are set in
            // SetEffectParamsSphere.
            Effect effect = shieldSphere.Effect;
            effect.Parameters["LightDirection"].SetValue(MyGameCore.GameManager.Environment.Params.LightDirection);
            effect.Parameters["AmbientColor"].SetValue(new Vector3(0.5f, 0.5f, 0.5f));
            effect.Parameters["DiffuseColor"].SetValue(new Vector3(0.9f, 0.9f, 0.9f));
            effect.Parameters["Texture"].SetValue(shieldSphere.Texture);
            effect.Parameters["ReflectMin"].SetValue(0);
            effect.Parameters["ReflectMax"].SetValue(0.4f);
            effect.Parameters["ReflectMultiplier"].SetValue(2f);
            effect.Parameters["Movement"].SetValue(new Vector2(0.05f, 0.05f));
            effect.Parameters["DistortionScale"].SetValue(0.06f);
            effect.Parameters["RippleSize"].SetValue(30f);
            effect.Parameters["EnvironmentMap"].SetValue(MyGameCore.GameManager.Environment.EnvironmentMap);
            effect.Parameters["Alpha"].SetValue(0.5f);
            shieldSphere.UseAlphaBlending = true;
            shieldSphere.RelativeToParent = true;
            RenderNode.AddChild(shieldSphere);
        }

        /// <summary>
        /// Called when the shield is drawn. Time is game time multiplied by 8, so shader animation
        /// driven by it runs eight times faster than game time.
        /// </summary>
        private void SetEffectParamsSphere(Effect effect, Shape3D shape, Camera camera) {
            effect.Parameters["World"].SetValue(shape.FullTransform);
            effect.Parameters["View"].SetValue(camera.View);
            effect.Parameters["Projection"].SetValue(camera.Projection);
            effect.Parameters["Time"].SetValue((float)GameCore.GameTime.TotalGameTime.TotalSeconds * 8f);
        }

        private void InitCamera() {
            // The camera follows this object at CAMERA_OFFSET and becomes the view manager's
            // Camera1.
            camera = new TPCamera(Camera.ViewportLocation.FullScreen, this, Vector3.Up, CAMERA_OFFSET);
            camera.FarPlane = 256.0f;
            GameCore.ViewManager.Camera1 = camera;

            // Overwrite the defaults with the gamestats settings
            GameStats gameStats = MyGameCore.GameManager.GameStats;
            // These values replace the field defaults and are written straight to the fields
            // rather than through the properties.
            invertYAxis = gameStats.PreferenceInvertYAxis;
            lookSensitivity = new Vector2(gameStats.PreferenceLookXSensitivity, gameStats.PreferenceLookYSensitivity);
        }

        /// <summary>
        /// Custom destructor
        /// </summary>
        public override void OnDestroy() {
            // Dereferences weapon, so it relies on Initialize having run and OnReset not yet
            // having cleared the field.
            weapon.ReadyToDestroy = true;
            weapon = null;
        }

        /// <summary>
        /// Game loop update - every frame updates
        /// </summary>
        public override void Update(GameTime gameTime) {
            base.Update(gameTime);

            // When dead or at level end, the player stops firing and ends any repair. Only a live
            // player goes idle; a dead one keeps the faint animation. Returning early skips the
            // timers, movement and the collision-list clear.
            if (playerKilled || MyGameCore.GameManager.GameplayScreen.LevelEnding) {
                weapon.StopFiring();
                if (tryRepair) {
                    tryRepair = false;
                    PlayerBase.EndRepair();
                }
                if (!playerKilled) {
                    avatar.PlayRandomIdle(true);
                }
                return;
            }

            // The floor at exactly 0 matters because OnCollision tests
            // invulnerabilityTimeRemaining == 0f.
            invulnerabilityTimeRemaining = Math.Max(0f, invulnerabilityTimeRemaining - gameTime.GetElapsedSeconds());
            lowHealthProtectionRemaining = Math.Max(0f, lowHealthProtectionRemaining - gameTime.GetElapsedSeconds());

            // Input must come first because it writes the desired velocity, desired rotation and
            // tryRepair values that the later steps read this frame.
            UpdateInput(gameTime);
            UpdatePosition(gameTime);
            UpdateCamera(gameTime);
            UpdateAudioEmitter();
            UpdateRepair(gameTime);
            UpdateHitReaction(gameTime);
            UpdateAnimations(gameTime);

            // The particle effect ends as soon as the weapon's damage boost runs out.
            if (boostEmitter != null && !weapon.DamageBoostActive) {
                StopBoostEffect();
            }

            // The same two conditions that block projectile damage in OnCollision.
            shieldSphere.IsActive = (invulnerabilityTimeRemaining > 0) || PlayerBase.BeingRepaired;

            // Runs after UpdatePosition has used this frame's collisions, so OnCollision collects
            // a fresh set for the next frame.
            collidingObjects.Clear();

            // The playerKilled check makes death handling run once. PlayDeathEffect also gives up
            // the audio emitter.
            if (currentHealth <= 0 && playerKilled == false) {
                playerKilled = true;
                weapon.StopFiring();
                if (tryRepair) {
                    PlayerBase.EndRepair();
                }
                PlayDeathEffect();
            }
        }

        /// <summary>
        /// Skips the update once death has cleared the emitter. Velocity is fixed at zero, so no
        /// Doppler shift comes from movement.
        /// </summary>
        private void UpdateAudioEmitter() {
            if (audioEmitter == null) return;
            audioEmitter.Forward = WorldTransform.Forward;
            audioEmitter.Up = WorldTransform.Up;
            audioEmitter.Position = WorldTranslation;
            audioEmitter.Velocity = Vector3.Zero;
        }

        private void UpdateHitReaction(GameTime gameTime) {
            // During a hit reaction, the blur is interpolated from 1 at 0 health to 0.2 at full
            // health; for example, 50 health gives 0.6. At all other times it rests at 0.02.
            hitReactionRemaining = Math.Max(0f, hitReactionRemaining - gameTime.GetElapsedSeconds());
            PostEffectGlow glow = GameCore.RenderManager.PostEffects.GetEffect("environmentglow") as PostEffectGlow;
            float glowAmount = (hitReactionRemaining > 0f) ? MathHelper.Lerp(1f, 0.2f, currentHealth / MAX_HEALTH) : 0.02f;
            glow.HBlur = glowAmount;
            glow.VBlur = glowAmount;
        }

        private void PlayDeathEffect() {
            // The cue is chosen by body type. The emitter field is cleared after the cue starts,
            // so UpdateAudioEmitter skips it and OnReset does not return it to the pool.
            avatar.PlayAnimation(AvatarAnimationName.Faint);
            GameCore.SoundManager.PlayCue3D(avatar.BodyType == AvatarBodyType.Male ? DEATH_MALE_CUE : DEATH_FEMALE_CUE, audioEmitter, true);
            audioEmitter = null;
        }

        /// <summary>
        /// Update player controller input
        /// </summary>
        /// <param name="gameTime">Frame timing object</param>
        private void UpdateInput(GameTime gameTime) {
            // Only controller input is read. Without a controller, desiredVelocity and
            // desiredRotation keep their last values.
            InputManager input = GameCore.InputManager;
            if (input.UseController) {
                Vector2 leftThumbstick = input.LeftThumbstick(PlayerIndex.One);
                Vector2 rightThumbstick = input.RightThumbstick(PlayerIndex.One);
                // Stick Y is negated because forward is −Z. For example, stick (0, 1) becomes
                // local (0, 0, −10), which is then rotated into world space by the facing.
                Vector3 desiredStrafe = new Vector3(leftThumbstick.X, 0f, -leftThumbstick.Y) * MAX_MOVEMENT_SPEED;
                desiredVelocity = Vector3.Transform(desiredStrafe, WorldRotation);
                // Right-stick X is negated because positive yaw turns left, so pushing right turns
                // right. Right-stick Y drives camera pitch.
                desiredRotation = new Vector3(-rightThumbstick.X, rightThumbstick.Y, 0f) * MAX_TURN_SPEED;
                // Sensitivity 0 keeps a quarter of the rate and 1 keeps the full rate; for
                // example, 0.5 gives 0.625.
                desiredRotation.X *= MathHelper.Lerp(0.25f, 1f, lookSensitivity.X);
                desiredRotation.Y *= MathHelper.Lerp(0.25f, 1f, lookSensitivity.Y);

                // A press starts repair only when energy remains; otherwise the depleted cue
                // plays.
                if (input.IsButtonPress(Buttons.LeftTrigger, PlayerIndex.One)) {
                    if (repairEnergy > 0f) {
                        tryRepair = true;
                    }
                    else {
                        GameCore.SoundManager.PlayUniqueCue3D("playerrepairdepleted", REPAIR_DEPLETED_CUE, true, audioEmitter);
                    }
                }
                else if (tryRepair && input.IsButtonDown(Buttons.LeftTrigger, PlayerIndex.One) == false) {
                    tryRepair = false;
                    PlayerBase.EndRepair();
                }

                // Start and Stop are called only when the trigger state disagrees with IsFiring.
                if (weapon.IsFiring == false && input.IsButtonDown(Buttons.RightTrigger, PlayerIndex.One)) {
                    weapon.StartFiring();
                }
                else if (weapon.IsFiring && input.IsButtonDown(Buttons.RightTrigger, PlayerIndex.One) == false) {
                    weapon.StopFiring();
                }
            }
        }

        /// <summary>
        /// Handle movement and translation of the character after input processing
        /// </summary>
        /// <param name="gameTime">Frame timing object</param>
        private void UpdatePosition(GameTime gameTime) {
            // The new position uses the velocity computed from last frame's facing, because the
            // yaw below is applied afterwards.
            float timePassed = gameTime.GetElapsedSeconds();
            Vector3 newPos = WorldTranslation + desiredVelocity * timePassed;

            WorldRotation *= Quaternion.CreateFromYawPitchRoll(desiredRotation.X * timePassed, 0f, 0f);

            // Bound the player to the game area
            BoundingSphere bodySphere = new BoundingSphere(newPos, System.Math.Max(dimensions.X, dimensions.Z) * 0.5f);
            GameArea gameArea = MyGameCore.GameManager.GameArea;
            if (!gameArea.Contains(ref bodySphere)) {
                gameArea.ClampToArea(ref newPos, bodySphere.Radius);
            }

            // Adjust for collisions
            foreach (WorldObject obj in collidingObjects) {
                // These collisions were reported by OnCollision since the last Update.
                obj.Collider.AdjustObjectPosition(ref newPos, bodySphere.Radius, true);
            }

            WorldTranslation = newPos;

            // Copies the player's transform but forces Y to 0.02, keeping the shadow at ground
            // level whatever the player's height.
            Matrix shadowTransform = WorldTransform;
            Vector3 shadowTranslation = shadowTransform.Translation;
            shadowTranslation.Y = 0.02f;
            shadowTransform.Translation = shadowTranslation;
            shadow.WorldTransform = shadowTransform;
        }

        private void UpdateCamera(GameTime gameTime) {
            // The pitch is negated by default, and inverting the Y axis removes the negation.
            float yMultiplier = invertYAxis ? 1f : -1f;
            camera.RequestRotate(yMultiplier * desiredRotation.Y * gameTime.GetElapsedSeconds(), 0f);
        }

        /// <summary>
        /// Handled player repairing of the base
        /// </summary>
        /// <param name="gameTime">Frame timing object</param>
        private void UpdateRepair(GameTime gameTime) {
            // Repair proceeds only while within range of the base, with energy left and the base
            // below full health; otherwise EndRepair is called. At 60 frames per second, about 80
            // × 0.0167 ≈ 1.33 energy is offered, and the amount Repair returns is subtracted.
            if (tryRepair) {
                // Try to find the player's base
                BoundingSphere sphere = new BoundingSphere(WorldTranslation, REPAIR_RANGE);
                CollisionInfo result = new CollisionInfo();
                if (PlayerBase.Collider.Intersects(ref sphere, ref result) && repairEnergy > 0f && PlayerBase.HealthProportion < 1.0f) {
                    // Reduce energy level
                    float targetEnergy = Math.Min(repairEnergy, REPAIR_RATE * gameTime.GetElapsedSeconds());
                    repairEnergy -= PlayerBase.Repair(targetEnergy);
                    if (repairEnergy == 0) {
                        GameCore.SoundManager.PlayUniqueCue3D("playerrepairdepleted", REPAIR_DEPLETED_CUE, true, audioEmitter);
                    }
                }
                else {
                    PlayerBase.EndRepair();
                }
            }
        }

        /// <summary>
        /// Play/blend player animation clips
        /// </summary>
        /// <param name="gameTime">Frame timing object</param>
        private void UpdateAnimations(GameTime gameTime) {
            // Movement animations
            Vector3 velocityNormalized = desiredVelocity.GetNormalized();
            // 0.707 is about cos 45°, so the movement direction falls into forward, side or
            // backward sectors of 90° each.
            float forwardDot = Vector3.Dot(WorldTransform.Forward, velocityNormalized);
            // Below √0.2 ≈ 0.45 units per second of desired speed counts as standing; full speed
            // is 10.
            if (desiredVelocity.LengthSquared() < 0.2f) {
                avatar.PlayRandomIdle(true);
            }
            else if (forwardDot > 0.707f) {
                avatar.PlayAnimation(AvatarAnimationName.Run);
            }
            else if (forwardDot > -0.707f) {
                // The sign of the cross product's Y picks the side of the facing the movement
                // points to: forward x right points down.
                avatar.PlayAnimation(Vector3.Cross(WorldTransform.Forward, velocityNormalized).Y < 0f ? AvatarAnimationName.StrafeRight : AvatarAnimationName.StrafeLeft);
            }
            else {
                avatar.PlayAnimation(AvatarAnimationName.RunBackward);
            }

            // Blended animations
            if (weapon.IsFiring) {
                // Aim and Repair are override animations layered over the movement clip and
                // blended out when inactive.
                avatar.PlayOverrideAnimation(AvatarAnimationName.Aim);
            }
            else {
                avatar.BlendOutAnimation(AvatarAnimationName.Aim);
            }

            if (PlayerBase.BeingRepaired) {
                avatar.PlayOverrideAnimation(AvatarAnimationName.Repair);
            }
            else {
                avatar.BlendOutAnimation(AvatarAnimationName.Repair);
            }

            // Keep the shield attached to the avatar
            shieldSphere.LocalTransform = Matrix.CreateTranslation(0f, avatar.GetBoneLocalPosition(AvatarBone.Root).Y + dimensions.Y * 0.5f, 0f);
        }

        /// <summary>
        /// Update the player's bounds based on his world transform
        /// </summary>
        public override void UpdateBounds() {
            // The box is axis-aligned and built from the feet up, ignoring rotation. For example,
            // a player at (5, 0, 5) with size 0.7 × 1.7 gives the box (4.65, 0, 4.65) to (5.35,
            // 1.7, 5.35).
            Vector3 dim = dimensions;
            (Collider as ColliderBox).SetBounds(new BoundingBox(new Vector3(dim.X * -0.5f, 0f, dim.Z * -0.5f) + WorldTranslation, new Vector3(dim.X * 0.5f, dim.Y, dim.Z * 0.5f) + WorldTranslation));
        }

        /// <summary>
        /// Handle collisions with the player
        /// </summary>
        /// <param name="info">Information about the collison, including collider type and world position</param>
        public override void OnCollision(CollisionInfo info) {
            // Projectiles deal damage unless they are this player's own, invulnerability is
            // running, or the base is being repaired. Other objects are queued for push-out in
            // UpdatePosition.
            if (info.collidingObject is Projectile) {
                Projectile projectile = info.collidingObject as Projectile;
                if (projectile.WeaponOwner != this && invulnerabilityTimeRemaining == 0f && !PlayerBase.BeingRepaired) {
                    // Damage is scaled by the firing weapon's current multiplier; for example, 10
                    // damage with a multiplier of 2 deals 20.
                    TakeDamage(projectile.Damage * projectile.Weapon.CurrentDamageMultiplier);
                    hitReactionRemaining = HIT_REACTION_DURATION;
                }
            }
            else {
                collidingObjects.Add(info.collidingObject);
            }
        }

        public void TakeDamage(float amount)
        {
            // For example, at 30 health a 10-point hit would leave 20, which crosses 25, so a
            // 3-second protection window starts and the result becomes max(5, 30 − 2.5) = 27.5.
            // While protected, health cannot reach 0.
            float newHealth = Math.Max(0f, currentHealth - amount);

            if (newHealth < LOW_HEALTH && currentHealth >= LOW_HEALTH)
            {
                lowHealthProtectionRemaining = LOW_HEALTH_PROTECTION_DURATION;
            }
            if (lowHealthProtectionRemaining > 0f)
            {
                newHealth = Math.Max(5f, currentHealth - amount * 0.25f);
            }

            currentHealth = newHealth;
        }

        public void ReceiveHealth(float amount)
        {
            // Capped at MAX_HEALTH, so overhealing is lost.
            currentHealth = Math.Min(MAX_HEALTH, currentHealth + amount);
        }

        public void ReceiveRepair(float amount)
        {
            // Capped at MAX_REPAIR_ENERGY.
            repairEnergy = Math.Min(MAX_REPAIR_ENERGY, repairEnergy + amount);
        }

        public void ReceiveWeapon(FireMode fireMode)
        {
            weapon.PickupWeapon(fireMode);
        }

        public void ReceiveDamageBoost()
        {
            // Update stops the effect once the weapon reports that the boost has ended.
            weapon.ActivateDamageBoost();
            StartBoostEffect();
        }

        public void ReceiveInvulnerability()
        {
            // Grants a full heal along with 10 seconds of invulnerability.
            invulnerabilityTimeRemaining = INVULNERABILITY_DURATION;
            currentHealth = MAX_HEALTH;
        }

        private void StartBoostEffect()
        {
            // Repeated pickups keep the single existing emitter.
            if (boostEmitter == null)
            {
                boostEmitter = GameCore.PoolManager.Get<ParticleEmitter>();
                boostEmitter.WorldTranslation = new Vector3(0f, 1f, 0f);
                boostEmitter.Initialize(BOOST_EFFECT, true, this, Vector3.Zero);
                GameCore.WorldManager.AddWorldObject(boostEmitter);
            }
        }

        private void StopBoostEffect()
        {
            // Clearing the field lets StartBoostEffect create a new emitter on the next boost.
            boostEmitter.Stop(ParticleEffect.StoppingBehavior.StopImmediateAndDestroy);
            boostEmitter = null;
        }
    }
}
