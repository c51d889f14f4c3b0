using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ObdaRix_Data
{
    /// <summary>
    /// Content asset of an avatar animation clip: its name, length and keyframes.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        public string Name;
        public TimeSpan Length;
        public List<Keyframe> Keyframes;
    }

    /// <summary>
    /// The transform of one avatar bone at one time of a clip.
    /// </summary>
    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }
}
