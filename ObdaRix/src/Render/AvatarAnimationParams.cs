/*
 * Holds one animation's blend state for an avatar: which animation it is, its blend state, the
 * blend time left and its weight. Initialize starts a blend-in at zero weight, and Reset puts
 * every field back to defaults.
 */
using Microsoft.Xna.Framework;
using ObdaRix.Render;

namespace ObdaRix.Render
{
    public class AvatarAnimationParams : IPoolable
    {
        public uint ResourceID { get; set; }
        public AvatarAnimationName name;
        public AvatarAnimationState state;
        public float blendTimeRemaining;
        public float weight;

        public AvatarAnimationParams() { }

        public void Initialize(AvatarAnimationName _name, float blendTime)
        {
            name = _name;
            state = AvatarAnimationState.BlendingIn;
            blendTimeRemaining = blendTime;
            // Weight starts at zero, and the blend still to run is carried by the state and
            // blendTimeRemaining.
            weight = 0;
        }

        public void Reset()
        {
            name = AvatarAnimationName.Idle1;
            state = AvatarAnimationState.BlendingIn;
            blendTimeRemaining = 0;
            weight = 0;
        }
    }
}
