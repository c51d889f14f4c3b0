/*
 * Renders one avatar and poses its skeleton each frame from layered animations. Update builds an
 * AvatarRenderer when none exists, from the signed-in gamer's avatar at the represented player
 * index or else a random one. It then advances blend states and weights in UpdateAnimParams, and
 * UpdateAnimations writes the posed bones into avatarBoneTransforms. Draw hands that array and the
 * facial expression to the renderer. The base animation sits in currentAnimation, a queued
 * crossfade target in nextAnimation, and partial-body overrides in a list; all three hold params
 * borrowed from GameCore.PoolManager and give them back when dropped. Initialize must run before
 * any animation is played, because it loads the players that the params index by name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using ObdaRix.Helper;
using ObdaRix.View;
using ObdaRix_Data;

namespace ObdaRix.Render
{
    /// <summary>
    /// Animation names map to players by value: 0 to 3 index idleAnimations directly, and every
    /// higher name indexes customAnimations at name minus 4. The AvatarAnimationName order
    /// therefore has to match the load order in InitializeAnimationData.
    /// </summary>
    public class CustomAvatar : RenderNode
    {
        #region Standard Avatar Rigging / Animation Declarations

        /// <summary>
        /// Sets how long a crossfade in lasts. It is also how far before the end of an idle or a
        /// one-shot clip the next idle gets queued, so the handoff finishes as the clip ends.
        /// </summary>
        private static readonly TimeSpan BLEND_IN_TIME = new TimeSpan(0, 0, 0, 0, 200);
        /// <summary>
        /// Both blend times are 0.2 s, so a weight changes by elapsed/0.2 per frame.
        /// </summary>
        private static readonly TimeSpan BLEND_OUT_TIME = new TimeSpan(0, 0, 0, 0, 200);

        /// <summary>
        /// Created once per instance in InitializeAnimationData and kept through OnReset. A null
        /// here is how Initialize knows the data still has to be loaded.
        /// </summary>
        private AvatarAnimation[] idleAnimations;
        /// <summary>
        /// Each player keeps its own playback position, which every params entry with the same name
        /// shares.
        /// </summary>
        private CustomAvatarAnimationPlayer[] customAnimations;

        #endregion

        private AvatarRenderer avatarRenderer;
        private AvatarDescription avatarDescription;
        /// <summary>
        /// This stays set through OnReset. An avatar reused from the pool keeps its last expression
        /// until SetExpression is called.
        /// </summary>
        private AvatarExpression expression = new AvatarExpression();

        /// <summary>
        /// The base animation, written to all bones first each frame. It is replaced when
        /// nextAnimation finishes blending in or when it is itself Finished.
        /// </summary>
        private AvatarAnimationParams currentAnimation;
        /// <summary>
        /// Holds at most one pending animation; PlayAnimation returns any earlier pending params to
        /// the pool before storing a new one.
        /// </summary>
        private AvatarAnimationParams nextAnimation;
        /// <summary>
        /// Overrides are applied after the base pair and only to their player's influenced bones.
        /// Finished entries are pulled out in UpdateAnimParams.
        /// </summary>
        private List<AvatarAnimationParams> currentOverrideAnimations = new List<AvatarAnimationParams>(4);

        /// <summary>
        /// The pose Draw sends to the renderer, one matrix per avatar bone (71). A weight below 1
        /// blends into whatever is already here, so the array also carries the previous frame's
        /// pose.
        /// </summary>
        private Matrix[] avatarBoneTransforms = new Matrix[71];

        /// <summary>
        /// Tells TryToLoadUserAvatar which signed-in gamer's avatar to look up.
        /// </summary>
        private PlayerIndex playerRepresented;

        public Vector3 LightColor
        {
            get { return lightColor; }
            // The value is stored even with no renderer. TryToLoadUserAvatar copies the stored
            // light values into each user-avatar renderer it builds.
            set
            {
                lightColor = value;
                if (avatarRenderer != null)
                {
                    avatarRenderer.LightColor = lightColor;
                }
            }
        }
        private Vector3 lightColor;

        public Vector3 LightDirection
        {
            get { return lightDirection; }
            set
            {
                lightDirection = value;
                if (avatarRenderer != null)
                {
                    avatarRenderer.LightDirection = lightDirection;
                }
            }
        }
        private Vector3 lightDirection;

        public Vector3 Ambient
        {
            get { return ambient; }
            set
            {
                ambient = value;
                if (avatarRenderer != null)
                {
                    avatarRenderer.AmbientLightColor = ambient;
                }
            }
        }
        private Vector3 ambient;
        
        /// <summary>
        /// A rough bounding size from the avatar height, with width and depth at 0.4 of height. A
        /// height of 1.8 gives (0.72, 1.8, 0.72). It is zero until an avatar is loaded, and again
        /// after OnReset.
        /// </summary>
        public Vector3 Dimensions
        {
            get
            {
                if (avatarDescription != null)
                {
                    return new Vector3(avatarDescription.Height * 0.4f, avatarDescription.Height, avatarDescription.Height * 0.4f); 
                }
                else
                {
                    return Vector3.Zero;
                }
            }
        }

        /// <summary>
        /// Falls back to Male while no description is loaded.
        /// </summary>
        public AvatarBodyType BodyType
        {
            get
            {
                if (avatarDescription != null)
                {
                    return avatarDescription.BodyType;
                }
                else
                {
                    return AvatarBodyType.Male;
                }
            }
        }

        /// <summary>
        /// The position offset of the Root bone, which can be useful when displaying the avatar in menus.
        /// </summary>
        public Vector3 RootBoneLocalPosition
        {
            get
            {
                if (avatarBoneTransforms == null)
                {
                    return Vector3.Zero;
                }
                else
                {
                    return avatarBoneTransforms[0].Translation;
                }
            }
        }

        public CustomAvatar()
        {
        }

        /// <summary>
        /// Gives every pooled animation params back and restores the default lighting. The renderer
        /// is disposed here, and LoadAvatar rebuilds it on the next Update.
        /// </summary>
        public override void OnReset()
        {
            UnloadAvatar();
            // With the description cleared, Dimensions and BodyType report their defaults until
            // the next Update loads an avatar.
            avatarDescription = null;
            if (currentAnimation != null)
            { 
                GameCore.PoolManager.Return(currentAnimation);
                currentAnimation = null;
            }

            if (nextAnimation != null)
            {
                GameCore.PoolManager.Return(nextAnimation);
                nextAnimation = null;
            }

            // Each params object goes back to the pool before Clear, and the list instance itself
            // is reused.
            foreach (AvatarAnimationParams anim in currentOverrideAnimations)
            {
                GameCore.PoolManager.Return(anim);
            }
            currentOverrideAnimations.Clear();

            playerRepresented = PlayerIndex.One;

            // Only the fields change here, since the renderer is already gone. The next
            // user-avatar load copies them into the new renderer.
            lightColor = Vector3.One;
            lightDirection = Vector3.Down;
            ambient = Vector3.One;
        }

        /// <summary>
        /// Call this before PlayAnimation or PlayOverrideAnimation, which index the animation
        /// arrays. Calling it again skips loading, changes the represented player and queues a
        /// random idle.
        /// </summary>
        public void Initialize(PlayerIndex player)
        {
            if (idleAnimations == null)
            {
                // The first time we execute, initialize the animation data:
                InitializeAnimationData();
            }

            playerRepresented = player;

            // Start playing idle:
            PlayRandomIdle();
        }

        private void InitializeAnimationData()
        {
            // Initialize Idle Animations
            idleAnimations = new AvatarAnimation[4];
            // Ten players for names 4 to 13; the player at index i is driven by name i + 4.
            customAnimations = new CustomAvatarAnimationPlayer[10];

            ContentManager content = GameCore.Game.Content;
            
            // Each call builds a separate player. The two Run entries keep independent positions
            // even though the content manager returns the same cached data for the repeated asset
            // name.
            Func<string, AvatarBodyRegion, CustomAvatarAnimationPlayer> makeAnim = (name, region) =>
            {
                CustomAvatarAnimationData data = content.Load<CustomAvatarAnimationData>(name);
                return new CustomAvatarAnimationPlayer(data.Name, data.Length, data.Keyframes, region);
            };

            customAnimations[0] = makeAnim("Animations/Walk", AvatarBodyRegion.All);
            customAnimations[1] = makeAnim("Animations/Run", AvatarBodyRegion.All);
            // Same data as Run; UpdateAnimation plays this copy with a negated timestep for
            // RunBackward.
            customAnimations[2] = makeAnim("Animations/Run", AvatarBodyRegion.All); // Overrride this for backwards.
            customAnimations[3] = makeAnim("Animations/StrafeLeft", AvatarBodyRegion.All);
            customAnimations[4] = makeAnim("Animations/StrafeRight", AvatarBodyRegion.All);
            customAnimations[5] = makeAnim("Animations/Kick", AvatarBodyRegion.All);
            customAnimations[6] = makeAnim("Animations/Punch", AvatarBodyRegion.All);
            customAnimations[7] = makeAnim("Animations/Faint", AvatarBodyRegion.All);
            // The region goes to the player. Override playback writes only that player's
            // InfluencedBones, which is how Aim and Repair can run on top of the base animation.
            customAnimations[8] = makeAnim("Animations/Aim", AvatarBodyRegion.RightArm);
            customAnimations[9] = makeAnim("Animations/Repair", AvatarBodyRegion.Torso);

            for (int i = 0; i < idleAnimations.Length; i++)
            {
                // The four idles come from the first four built-in AvatarAnimationPreset values,
                // so idle name i plays preset i.
                idleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            }            
        }

        public Vector3 GetBoneLocalPosition(AvatarBone bone)
        {
            if (avatarBoneTransforms == null)
            {
                return Vector3.Zero;
            }
            else
            {
                // Reads the translation of the bone's matrix from the last computed pose, indexed
                // by the AvatarBone value.
                return avatarBoneTransforms[(int)bone].Translation;
            }
        }

        public void SetExpression(AvatarEye leftEye, AvatarEyebrow leftEyebrow,
                                  AvatarEye rightEye, AvatarEyebrow rightEyebrow,
                                  AvatarMouth mouth)
        {
            expression.LeftEye = leftEye;
            expression.LeftEyebrow = leftEyebrow;
            expression.RightEye = rightEye;
            expression.RightEyebrow = rightEyebrow;
            expression.Mouth = mouth;
        }
                
        public override void Update()
        {
            base.Update();

            if (avatarRenderer == null)
            {
                // This will be the case the FIRST time update is called on this avatar after
                // it has been reset, which means the avatarRenderer, amongst other fields do
                // not exist.
                LoadAvatar();
            }

            // Params advance before bones are posed, so this frame's promotions and weights are
            // used when posing.
            UpdateAnimParams();
            UpdateAnimations();
        }

        private void UpdateAnimParams()
        {
            // With nothing current there is nothing to crossfade from, so a pending animation is
            // promoted at once at full weight.
            if (currentAnimation == null)
            {
                // Special case where we have no current animation:
                if (nextAnimation != null)
                {
                    currentAnimation = nextAnimation;
                    currentAnimation.state = AvatarAnimationState.Playing;
                    currentAnimation.weight = 1.0f;
                    currentAnimation.blendTimeRemaining = 0.0f;
                    nextAnimation = null;
                }
            }

            if (currentAnimation != null)
            {
                UpdateSingleAnimParams(currentAnimation);
            }

            // Here currentAnimation is non-null whenever nextAnimation is, because the block above
            // promotes next when current is empty.
            if (nextAnimation != null)
            {
                UpdateSingleAnimParams(nextAnimation);
                // The handoff happens once next has fully blended in, or earlier if current was
                // stopped. The old current goes back to the pool.
                if (nextAnimation.state == AvatarAnimationState.Playing ||
                    currentAnimation.state == AvatarAnimationState.Finished)
                {
                    GameCore.PoolManager.Return(currentAnimation);
                    currentAnimation = nextAnimation;
                    nextAnimation = null;
                }
            }

            // Update all override animations:
            for (int i = 0; i < currentOverrideAnimations.Count; ++i)
            {
                AvatarAnimationParams anim = currentOverrideAnimations[i];
                UpdateSingleAnimParams(anim);
                if (anim.state == AvatarAnimationState.Finished)
                {
                    // Blend out complete, pull out of the list:
                    GameCore.PoolManager.Return(anim);
                    currentOverrideAnimations.Remove(anim);
                    // Steps back so the element that shifted into slot i is not skipped.
                    --i;
                }
            }
        }

        /// <summary>
        /// Advances one animation's blend state by this frame's elapsed time and sets its weight
        /// between 0 and 1.
        /// </summary>
        private void UpdateSingleAnimParams(AvatarAnimationParams anim)
        {
            switch (anim.state)
            {
                default:
                    {
                        // Nothing to do:
                        break;
                    }

                case (AvatarAnimationState.BlendingIn):
                    {
                        // The clamp lands exactly on zero, which lets the == test below end the
                        // blend. With 0.2 s left and 0.05 s elapsed, 0.15 remains and the weight
                        // is 1 - 0.15/0.2 = 0.25.
                        anim.blendTimeRemaining = Math.Max(0.0f, anim.blendTimeRemaining - GameCore.GameTime.GetElapsedSeconds());
                        if (anim.blendTimeRemaining == 0.0f)
                        {
                            anim.state = AvatarAnimationState.Playing;
                        }
                        anim.weight = 1.0f - (anim.blendTimeRemaining / (float)BLEND_IN_TIME.TotalSeconds);
                        break;
                    }

                case (AvatarAnimationState.Playing):
                    {
                        // Running at full weight, nothing to do:
                        anim.weight = 1.0f;
                        break;
                    }

                case (AvatarAnimationState.BlendingOut):
                    {
                        // Mirrors blending in: 0.1 s left gives weight 0.1/0.2 = 0.5. Reaching
                        // zero marks the animation Finished, so UpdateAnimParams can replace or
                        // remove it.
                        anim.blendTimeRemaining = Math.Max(0.0f, anim.blendTimeRemaining - GameCore.GameTime.GetElapsedSeconds());
                        if (anim.blendTimeRemaining == 0.0f)
                        {
                            anim.state = AvatarAnimationState.Finished;
                        }
                        anim.weight = (anim.blendTimeRemaining / (float)BLEND_OUT_TIME.TotalSeconds);
                        break;
                    }

                case (AvatarAnimationState.Finished):
                    {
                        // It's finished, nothing to do.
                        anim.weight = 0.0f;
                        break;
                    }
            }
        }

        /// <summary>
        /// Order matters. Current is written first, next blends over it at its own weight, and
        /// overrides come last so they win on their bones.
        /// </summary>
        private void UpdateAnimations()
        {
            if (currentAnimation != null)
            {
                UpdateAnimation(currentAnimation);
            }

            if (nextAnimation != null)
            {
                UpdateAnimation(nextAnimation);
            }

            // Update all override animations:
            foreach (AvatarAnimationParams anim in currentOverrideAnimations)
            {
                UpdateOverrideAnimation(anim);
            }
        }

        private void UpdateAnimation(AvatarAnimationParams anim)
        {
            GameTime gameTime = GameCore.GameTime;

            // Names 0 to 3 are idles, 4 to 8 are looping locomotion, 9 and 10 play once and hand
            // back to idle, and higher names play once and hold their last frame.
            if ((int)anim.name <= 3)
            {
                // Idle Animations
                idleAnimations[(int)anim.name].Update(gameTime.ElapsedGameTime, false);

                // Idles run without looping, and their pose is applied at the params weight.
                ApplyTransforms(idleAnimations[(int)anim.name].BoneTransforms, anim.weight);

                // If we're almost at the end, push a new idle:
                if ((idleAnimations[(int)anim.name].CurrentPosition >= (idleAnimations[(int)anim.name].Length - BLEND_IN_TIME))
                     && (nextAnimation == null))
                {
                    // Queued once within BLEND_IN_TIME of the end, so the new idle's 0.2 s
                    // blend-in covers the last frames. The nextAnimation check keeps it from being
                    // queued again each frame.
                    PlayRandomIdle();
                }
            }
            else
            {
                // Locomotion players run with looping on.
                if ((int)anim.name < 9)
                {
                    // Scaled Animations
                    TimeSpan elapsed = gameTime.ElapsedGameTime;
                    // Adding two more frame times triples the step, so strafing plays at three
                    // times speed.
                    if (anim.name == AvatarAnimationName.StrafeLeft ||
                        anim.name == AvatarAnimationName.StrafeRight)
                    {
                        // Faster:
                        elapsed += gameTime.ElapsedGameTime + gameTime.ElapsedGameTime;
                    }
                    else if (anim.name == AvatarAnimationName.RunBackward)
                    {
                        // Reverse the timestep.
                        elapsed = -gameTime.ElapsedGameTime;
                    }

                    // Name 4 drives player 0, the one loaded from Walk.
                    int animIdx = (int)anim.name - 4;
                    customAnimations[animIdx].Update(elapsed, true);

                    ApplyTransforms(customAnimations[animIdx].BoneTransforms, anim.weight);
                }
                else if ((int)anim.name < 11)
                {
                    // Custom Animations (sequential - loop back to idle when done)
                    int animIdx = (int)anim.name - 4;
                    // Played once without looping and handed back to a random idle just before the
                    // end, as with idles.
                    customAnimations[animIdx].Update(gameTime.ElapsedGameTime, false);

                    ApplyTransforms(customAnimations[animIdx].BoneTransforms, anim.weight);

                    if ((customAnimations[animIdx].CurrentPosition >= (customAnimations[animIdx].Length - BLEND_IN_TIME))
                         && (nextAnimation == null))
                    {
                        // Hacky Loop-Back to idle:
                        PlayRandomIdle();
                    }
                }
                else
                {
                    // Custom Animations (play once and hold)
                    int animIdx = (int)anim.name - 4;
                    // No idle is queued here, so this animation stays current until another is
                    // played, blended out or stopped.
                    customAnimations[animIdx].Update(gameTime.ElapsedGameTime, false);
                    ApplyTransforms(customAnimations[animIdx].BoneTransforms, anim.weight);
                }
            }
        }

        private void UpdateOverrideAnimation(AvatarAnimationParams anim)
        {
            GameTime gameTime = GameCore.GameTime;

            // Keep in mind, for now we can only use custom animations as override animations:
            int animIdx = (int)anim.name - 4;
            CustomAvatarAnimationPlayer player = customAnimations[animIdx];

            // Overrides always loop. They end only through BlendOutAnimation or StopAnimation.
            player.Update(gameTime.ElapsedGameTime, true);
            ApplyOverrideTransforms(player.BoneTransforms, player.InfluencedBones, anim.weight);
        }

        private void ApplyOverrideTransforms(Matrix[] transforms, int[] influencedBones, float weight)
        {
            // Having no influenced bones or a zero weight leaves the pose untouched.
            if (influencedBones != null &&
                weight > 0.0f)
            {
                if (weight == 1.0f)
                {
                    // Just apply everything:
                    for (int i = 0; i < influencedBones.Length; ++i)
                    {
                        int boneIdx = influencedBones[i];
                        // Full weight copies the override's matrices for its bones only, and all
                        // other bones keep the base pose.
                        avatarBoneTransforms[boneIdx] = transforms[boneIdx];
                    }
                    return;
                }
                else if (weight > 0.0f)
                {
                    for (int i = 0; i < influencedBones.Length; ++i)
                    {
                        int boneIdx = influencedBones[i];

                        // Interpolate rotation (Slerp) and translation (Lerp) separately:
                        Quaternion a = Quaternion.CreateFromRotationMatrix(avatarBoneTransforms[boneIdx]);
                        Quaternion b = Quaternion.CreateFromRotationMatrix(transforms[boneIdx]);
                        Quaternion result;
                        Quaternion.Slerp(ref a, ref b, weight, out result);

                        Vector3 v_a = avatarBoneTransforms[boneIdx].Translation;
                        Vector3 v_b = transforms[boneIdx].Translation;
                        Vector3 v_result;
                        Vector3.Lerp(ref v_a, ref v_b, weight, out v_result);

                        // The rebuilt matrix is rotation followed by translation and carries no
                        // scale.
                        avatarBoneTransforms[boneIdx] = Matrix.CreateFromQuaternion(result) * Matrix.CreateTranslation(v_result);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a whole-body pose. Weight 1 overwrites. A weight between 0 and 1 blends from
        /// whatever is already in avatarBoneTransforms toward the new pose. Weight 0 changes
        /// nothing, which is how a finished animation drops out.
        /// </summary>
        private void ApplyTransforms(IList<Matrix> transforms, float weight)
        {
            if (weight == 1.0f)
            {
                // Just apply everything:
                for (int i = 0; i < transforms.Count; i++)
                {
                    avatarBoneTransforms[i] = transforms[i];
                }
            }
            else if (weight > 0.0f)
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    // Interpolate rotation (Slerp) and translation (Lerp) separately:
                    Quaternion a = Quaternion.CreateFromRotationMatrix(avatarBoneTransforms[i]);
                    Quaternion b = Quaternion.CreateFromRotationMatrix(transforms[i]);
                    Quaternion result;
                    Quaternion.Slerp(ref a, ref b, weight, out result);

                    Vector3 v_a = avatarBoneTransforms[i].Translation;
                    Vector3 v_b = transforms[i].Translation;
                    Vector3 v_result;
                    Vector3.Lerp(ref v_a, ref v_b, weight, out v_result);

                    // At weight 0.25 each bone turns a quarter of the way from the existing
                    // rotation and moves a quarter of the distance.
                    avatarBoneTransforms[i] = Matrix.CreateFromQuaternion(result) * Matrix.CreateTranslation(v_result);
                }
            }
        }

        public override void Draw(Camera camera)
        {
            base.Draw(camera);

            if (avatarRenderer != null)
            {
                // The node's FullTransform places the avatar. With no renderer, as before the
                // first Update, nothing is drawn.
                avatarRenderer.World = FullTransform;
                avatarRenderer.View = camera.View;
                avatarRenderer.Projection = camera.Projection;

                avatarRenderer.Draw(avatarBoneTransforms, expression);
            }
        }

        public void PlayRandomIdle()
        {
            PlayRandomIdle(false);
        }

        public void PlayRandomIdle(bool ignoreIfAlreadyIdle)
        {
            // With ignoreIfAlreadyIdle true, the call does nothing while an idle is current or
            // pending.
            if (!ignoreIfAlreadyIdle || !IsPlayingIdle())
            {
                AvatarAnimationName gestureToPlay = AvatarAnimationName.Idle1;
                do
                {
                    // Next(n) returns 0 to n - 1, and the loop rerolls until the pick is in no
                    // slot.
                    gestureToPlay = (AvatarAnimationName)GameCore.Random.Next((int)AvatarAnimationName.Idle4);
                }
                while (IsPlaying(gestureToPlay));

                PlayAnimation(gestureToPlay);
            }
        }

        public void PlayAnimation(AvatarAnimationName name)
        {
            // No point running the animation twice:
            if (!IsPlaying(name))
            {
                // Names from Aim upward only play as overrides, and for those this call
                // does nothing.
                if (name < AvatarAnimationName.Aim)
                {
                    // The new params get BLEND_IN_TIME as their blend duration.
                    AvatarAnimationParams newParams = GameCore.PoolManager.Get<AvatarAnimationParams>();
                    newParams.Initialize(name, (float)BLEND_IN_TIME.TotalSeconds);

                    // Avatars don't deal with crossfading very well (i.e. they have no
                    // idea what too do with 2+ conflicting anims) so if there's something
                    // blending already, we just immediately intterubpt it with this new
                    // animation.
                    if (nextAnimation != null)
                    {
                        GameCore.PoolManager.Return(nextAnimation);
                    }
                    nextAnimation = newParams;

                    // The player restarts from zero so the animation always begins at its first
                    // frame.
                    if ((int)name <= 3)
                    {
                        idleAnimations[(int)name].CurrentPosition = TimeSpan.Zero;
                    }
                    else
                    {
                        customAnimations[(int)name - 4].CurrentPosition = TimeSpan.Zero;
                    }
                }
            }
        }

        public void PlayOverrideAnimation(AvatarAnimationName name)
        {
            // Names below Aim are ignored here. They must go through PlayAnimation.
            if (name >= AvatarAnimationName.Aim)
            {
                // A matching entry that is blending in or playing makes this a no-op. One that is
                // blending out or finished lets a second entry be added beside it.
                foreach (AvatarAnimationParams animParams in currentOverrideAnimations)
                {
                    if (animParams.name == name)
                    {
                        if (animParams.state == AvatarAnimationState.BlendingIn ||
                            animParams.state == AvatarAnimationState.Playing)
                        {
                            // Already got this running:
                            return;
                        }
                    }
                }

                // To get this far we need a new override:
                AvatarAnimationParams newParams = GameCore.PoolManager.Get<AvatarAnimationParams>();
                newParams.Initialize(name, (float)BLEND_IN_TIME.TotalSeconds);

                currentOverrideAnimations.Add(newParams);
                // Every entry for a name reads the same player. Restarting it here also moves the
                // pose of an older entry still blending out.
                customAnimations[(int)name - 4].CurrentPosition = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Searches current, then next, then the overrides, and blends out only the first match.
        /// </summary>
        public void BlendOutAnimation(AvatarAnimationName name)
        {
            if (currentAnimation != null && currentAnimation.name == name)
            {
                BlendOutAnimation(currentAnimation);
            }
            else if (nextAnimation != null && nextAnimation.name == name)
            {
                BlendOutAnimation(nextAnimation);
            }
            else
            {
                // Need to check override animations:
                for (int i = 0; i < currentOverrideAnimations.Count; ++i)
                {
                    AvatarAnimationParams anim = currentOverrideAnimations[i];
                    if (anim.name == name)
                    {
                        BlendOutAnimation(anim);
                        break;
                    }
                }
            }
        }

        private void BlendOutAnimation(AvatarAnimationParams anim)
        {
            // Calling again while already blending out does not restart the 0.2 s timer.
            if (anim.state != AvatarAnimationState.BlendingOut)
            {
                anim.state = AvatarAnimationState.BlendingOut;
                anim.blendTimeRemaining = (float)BLEND_OUT_TIME.TotalSeconds;
            }
        }

        /// <summary>
        /// Skips the blend: the animation is marked Finished, so its weight drops to 0 on the next
        /// UpdateAnimParams. A finished current is replaced if something is pending, and a finished
        /// override is removed and returned to the pool.
        /// </summary>
        public void StopAnimation(AvatarAnimationName name)
        {
            if (currentAnimation != null && currentAnimation.name == name)
            {
                currentAnimation.state = AvatarAnimationState.Finished;
            }
            else if (nextAnimation != null && nextAnimation.name == name)
            {
                nextAnimation.state = AvatarAnimationState.Finished;
            }
            else
            {
                // Need to check override animations:
                for ( int i = 0; i < currentOverrideAnimations.Count; ++i)
                {
                    AvatarAnimationParams anim = currentOverrideAnimations[i];
                    if (anim.name == name)
                    {
                        anim.state = AvatarAnimationState.Finished;
                        break;
                    }
                }
            }
        }

        private bool IsPlayingIdle()
        {
            // Only the base slots count; overrides are ignored.
            bool currentIdle = currentAnimation != null && (int)currentAnimation.name <= 3;
            bool nextIdle = nextAnimation != null && (int)nextAnimation.name <= 3;
            return currentIdle || nextIdle;
        }

        private bool IsPlaying(AvatarAnimationName name)
        {
            // Any state counts, including blending out and finished. PlayAnimation therefore will
            // not restart a name that is still fading out.
            bool current = currentAnimation != null && currentAnimation.name == name;
            bool next = nextAnimation != null && nextAnimation.name == name;

            if (current || next)
            {
                return true;
            }

            foreach (AvatarAnimationParams anim in currentOverrideAnimations)
            {
                if (anim.name == name)
                {
                    // Current override:
                    return true;
                }
            }

            return false;
        }

        #region Avatar Loading

        private void LoadAvatar()
        {
            // Falls back to a random avatar only when no gamer is signed in at playerRepresented.
            // TryToLoadUserAvatar handles the invalid-avatar case itself.
            if (!TryToLoadUserAvatar())
            {
                LoadRandomAvatar();
            }
        }

        private bool TryToLoadUserAvatar()
        {
            UnloadAvatar();

            // Can we load their avatar?
            if (Gamer.SignedInGamers[playerRepresented] != null)
            {
                avatarDescription = Gamer.SignedInGamers[playerRepresented].Avatar;
                // A signed-in gamer without a valid avatar gets a random one, and the method still
                // returns true.
                if (avatarDescription.IsValid)
                {
                    avatarRenderer = new AvatarRenderer(avatarDescription);

                    avatarRenderer.LightDirection = lightDirection;
                    avatarRenderer.LightColor = lightColor;
                    avatarRenderer.AmbientLightColor = ambient;
                }
                else
                {
                    LoadRandomAvatar();
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        private void LoadRandomAvatar()
        {
            UnloadAvatar();

            // Each reload after OnReset with no user avatar builds a new random look.
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
        }

        private void UnloadAvatar()
        {
            if (avatarRenderer != null)
            {
                // Nulling the renderer makes the next Update rebuild it through LoadAvatar.
                avatarRenderer.Dispose();
                avatarRenderer = null;
            }
        }

        #endregion
    }
}
