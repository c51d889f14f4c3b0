// Stand-in for the XNA Framework 3.1 (the game's host): the look of an avatar, of which only body type and height exist here.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarDescription
    {
        private const float MinHeight = 1.5f;
        private const float MaxHeight = 2.0f;

        private readonly AvatarBodyType bodyType;
        private readonly float height;

        internal AvatarDescription(AvatarBodyType bodyType, float height)
        {
            this.bodyType = bodyType;
            this.height = height;
        }

        public AvatarBodyType BodyType
        {
            get { return bodyType; }
        }

        /// <summary>
        /// Height in metres.
        /// </summary>
        public float Height
        {
            get { return height; }
        }

        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// A valid avatar with a random body type and a height between 1.5 and 2.0.
        /// </summary>
        public static AvatarDescription CreateRandom()
        {
            AvatarBodyType bodyType = Random.Shared.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male;
            float height = MinHeight + (float)Random.Shared.NextDouble() * (MaxHeight - MinHeight);
            return new AvatarDescription(bodyType, height);
        }
    }
}
