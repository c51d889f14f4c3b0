// Stand-in for the XNA Framework 3.1 (the game's host): a 3D model.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// A model made of bones and meshes. The ContentManager's placeholder has one root bone and
    /// one mesh of one part that uses a BasicEffect.
    /// </summary>
    public class Model
    {
        private readonly ModelBoneCollection bones;
        private readonly ModelMeshCollection meshes;

        internal Model()
        {
            ModelBone root = new ModelBone(0);
            bones = new ModelBoneCollection(new ModelBone[] { root });
            ModelMeshPart part = new ModelMeshPart(new BasicEffect(null, null));
            meshes = new ModelMeshCollection(new ModelMesh[] { new ModelMesh(root, new ModelMeshPart[] { part }) });
        }

        public ModelBoneCollection Bones
        {
            get { return bones; }
        }

        public ModelMeshCollection Meshes
        {
            get { return meshes; }
        }

        /// <summary>
        /// Writes each bone's transform relative to the model; the bones have no parents, so that is their own transform.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < bones.Count; i++)
                destinationBoneTransforms[i] = bones[i].transform;
        }
    }
}
