// Stand-in for the XNA Framework 3.1 (the game's host): a built-in avatar animation whose clock runs but whose bones stay still.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Every preset lasts Length and holds all bones at identity.
    /// </summary>
    public class AvatarAnimation
    {
        private static readonly TimeSpan length = TimeSpan.FromSeconds(4);

        private readonly ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public TimeSpan CurrentPosition { get; set; }

        public TimeSpan Length
        {
            get { return length; }
        }

        /// <summary>
        /// Moves the position on by the elapsed time; with loop it wraps round Length, otherwise
        /// it stops at the start or the end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            long position = CurrentPosition.Ticks + elapsedAnimationTime.Ticks;

            if (loop)
                position = ((position % length.Ticks) + length.Ticks) % length.Ticks;
            else
                position = Math.Clamp(position, 0, length.Ticks);

            CurrentPosition = new TimeSpan(position);
        }
    }
}
