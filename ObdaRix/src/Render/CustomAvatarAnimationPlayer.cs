using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ObdaRix_Data;

namespace ObdaRix.Render
{
    /// <summary>
    /// The part of the avatar's body a custom animation is made for.
    /// </summary>
    public enum AvatarBodyRegion
    {
        All,
        RightArm,
        Torso,
    }

    /// <summary>
    /// Plays a custom avatar animation from its keyframes, used the same way as the built-in
    /// AvatarAnimation: Update moves the position on and rebuilds BoneTransforms for it.
    /// </summary>
    public class CustomAvatarAnimationPlayer
    {
        // Indices into the 71-bone avatar skeleton, by AvatarBone value: CollarRight 16,
        // ShoulderRight 22 and ElbowRight 28 of the right arm; the torso adds BackUpper 5,
        // CollarLeft 12, Neck 14, Head 19, ShoulderLeft 20 and ElbowLeft 25.
        private static readonly int[] RIGHT_ARM_BONES = new int[] { 16, 22, 28 };
        private static readonly int[] TORSO_BONES = new int[] { 5, 12, 14, 16, 19, 20, 22, 25, 28 };

        private TimeSpan length;
        private List<Keyframe> keyframes;
        private int[] influencedBones;

        /// <summary>
        /// Bones without keyframes stay at identity.
        /// </summary>
        private Matrix[] boneTransforms = new Matrix[71];
        private Keyframe[] previousKeyframes = new Keyframe[71];
        private Keyframe[] nextKeyframes = new Keyframe[71];

        public TimeSpan CurrentPosition { get; set; }

        public TimeSpan Length
        {
            get { return length; }
        }

        public Matrix[] BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// The bone indices of the region, or null for All, which only plays as a base animation.
        /// </summary>
        public int[] InfluencedBones
        {
            get { return influencedBones; }
        }

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes, AvatarBodyRegion region)
        {
            this.length = length;
            this.keyframes = keyframes;

            if (region == AvatarBodyRegion.RightArm)
                influencedBones = RIGHT_ARM_BONES;
            else if (region == AvatarBodyRegion.Torso)
                influencedBones = TORSO_BONES;

            for (int i = 0; i < boneTransforms.Length; i++)
            {
                boneTransforms[i] = Matrix.Identity;
            }
        }

        /// <summary>
        /// Moves the position on by the elapsed time, which may be negative to play backwards.
        /// With loop the position wraps round Length, otherwise it stops at the start or the end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            long position = CurrentPosition.Ticks + elapsedAnimationTime.Ticks;
            if (loop)
                position = ((position % length.Ticks) + length.Ticks) % length.Ticks;
            else
                position = Math.Min(Math.Max(position, 0), length.Ticks);
            CurrentPosition = new TimeSpan(position);

            // For each bone, find the keyframes on either side of the position:
            Array.Clear(previousKeyframes, 0, previousKeyframes.Length);
            Array.Clear(nextKeyframes, 0, nextKeyframes.Length);
            foreach (Keyframe keyframe in keyframes)
            {
                if (keyframe.Time <= CurrentPosition)
                {
                    if (previousKeyframes[keyframe.Bone] == null || keyframe.Time >= previousKeyframes[keyframe.Bone].Time)
                        previousKeyframes[keyframe.Bone] = keyframe;
                }
                else if (nextKeyframes[keyframe.Bone] == null || keyframe.Time < nextKeyframes[keyframe.Bone].Time)
                {
                    nextKeyframes[keyframe.Bone] = keyframe;
                }
            }

            for (int i = 0; i < boneTransforms.Length; i++)
            {
                Keyframe previous = previousKeyframes[i];
                Keyframe next = nextKeyframes[i];
                if (previous == null && next == null)
                {
                    boneTransforms[i] = Matrix.Identity;
                }
                else if (previous == null || next == null)
                {
                    // Before the first or after the last keyframe the pose holds.
                    boneTransforms[i] = (previous ?? next).Transform;
                }
                else
                {
                    float amount = (float)((CurrentPosition - previous.Time).Ticks) / (next.Time - previous.Time).Ticks;

                    // Interpolate rotation (Slerp) and translation (Lerp) separately:
                    Quaternion a = Quaternion.CreateFromRotationMatrix(previous.Transform);
                    Quaternion b = Quaternion.CreateFromRotationMatrix(next.Transform);
                    Quaternion rotation;
                    Quaternion.Slerp(ref a, ref b, amount, out rotation);
                    Vector3 translation = Vector3.Lerp(previous.Transform.Translation, next.Transform.Translation, amount);
                    boneTransforms[i] = Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(translation);
                }
            }
        }
    }
}
