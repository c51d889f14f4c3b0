/*
 * Draws many copies of one textured, lit box with few draw calls. Initialize builds a 24-vertex
 * box, with four vertices per face so each face keeps its own normal and UV. It also builds, once
 * for all boxes, a static index buffer holding 60 copies of the box's 36 indices, each copy offset
 * by 24. AddInstance stores world matrices up to the chosen capacity, and Draw copies them in
 * batches of up to 60 into a shared static array, hands each batch to the cloned effect's
 * VFetchInstancing technique and draws that many boxes per call. Initialize must run before
 * AddInstance or Draw, since the instance array, buffers and effect are created there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    public class InstancedShapeBox : RenderNode
    {
        /// <summary>
        /// Evaluates to 60 in the constructor; it sets both the draw batch size and how many offset
        /// copies ReplicateIndexData writes into the shared index buffer.
        /// </summary>
        private readonly int MAX_INSTANCES;
        /// <summary>
        /// Length of the static instanceBatch array that is sent to the effect on every draw call.
        /// </summary>
        private const int MAX_SHADER_MATRICES = 60;
        private readonly int vertexElementSize;
        /// <summary>
        /// Six faces of two triangles and four vertices each give 12 triangles, 24 vertices and 36
        /// indices.
        /// </summary>
        private const int NUM_TRIANGLES = 12;
        private const int NUM_VERTICES = 24;
        private const int NUM_INDICES = 36;

        private Effect effect;
        private VertexBuffer vertexBuffer;
        private Texture2D texture;
        /// <summary>
        /// Base index list for one box: two triangles per face over that face's own four vertices,
        /// in the face order SetData writes (front, back, top, bottom, left, right).
        /// </summary>
        private readonly ushort[] indices = new ushort[]
                                                {
                                                    0, 1, 2, // Front
                                                    1, 3, 2,
                                                    4, 5, 6, // BACK
                                                    5, 7, 6,
                                                    8, 9, 10, // Top
                                                    9, 11, 10,
                                                    12, 13, 14,
                                                    13, 15, 14,
                                                    16, 17, 18,
                                                    17, 19, 18,
                                                    20, 21, 22,
                                                    21, 23, 22
                                                };

        /// <summary>
        /// Static and shared by every box; while it is null, the shared declaration and the
        /// replicated index buffer have not been built yet.
        /// </summary>
        private static VertexDeclaration vertexDeclaration = null;
        /// <summary>
        /// Scratch array shared by all boxes, overwritten by each SetData call before it is copied
        /// into that box's own vertex buffer.
        /// </summary>
        private static VertexPositionNormalTexture[] verts = new VertexPositionNormalTexture[NUM_VERTICES];

        /// <summary>
        /// World matrices; only the first instanceCount entries are drawn.
        /// </summary>
        private Matrix[] instances;
        private int instanceCount;
        /// <summary>
        /// Shared batch buffer; entries past the current batch count keep older matrices, but each
        /// draw call only covers count boxes.
        /// </summary>
        private static Matrix[] instanceBatch = new Matrix[MAX_SHADER_MATRICES]; 
        private static IndexBuffer indexBuffer = null;

        public InstancedShapeBox()
        {
            MAX_INSTANCES = System.Math.Min(MAX_SHADER_MATRICES, 2730);
            vertexElementSize = VertexPositionNormalTexture.SizeInBytes;
        }

        /// <summary>
        /// Clears the instance count and restores default lighting and no texture, but keeps the
        /// buffers, effect and instances array, so a later Initialize with the same maxInstances
        /// reuses them.
        /// </summary>
        public override void OnReset()
        {
            instanceCount = 0;
            lightDirection = Vector3.Down;
            ambient = new Vector3(1, 1, 1);
            diffuse = new Vector3(1, 1, 1);
            texture = null;
        }

        public Texture2D Texture
        {
            get { return texture; }
        }

        private Vector3 lightDirection = Vector3.Down;
        public Vector3 LightDirection
        {
            get { return lightDirection; }
            // Always stores the value, but pushes it to the effect only once Initialize has
            // created it; Initialize then sends the stored value.
            set
            {
                lightDirection = value;
                if(effect != null)
                    effect.Parameters["LightDirection"].SetValue(lightDirection);
            }
        }

        private Vector3 ambient = new Vector3(1, 1, 1);
        public Vector3 Ambient
        {
            get { return ambient; }
            // Same deferred push as LightDirection, under the AmbientLight parameter.
            set
            {
                ambient = value;
                if (effect != null)
                    effect.Parameters["AmbientLight"].SetValue(ambient);
            }
        }

        private Vector3 diffuse = new Vector3(1, 1, 1);
        public Vector3 Diffuse
        {
            get { return diffuse; }
            set
            {
                diffuse = value;
                if (effect != null)
                    effect.Parameters["DiffuseLight"].SetValue(diffuse);
            }
        }

        /// <summary>
        /// Sets texture, geometry, capacity and lighting, and can be called again to change size or
        /// capacity; a null textureName clears the texture instead of keeping the old one.
        /// </summary>
        public void Initialize(string textureName, Vector3 dimensions, int maxInstances)
        {
            if (textureName != null) texture = GameCore.Game.Content.Load<Texture2D>(textureName);
            else texture = null;
            // The first call across all boxes builds the shared declaration and index buffer;
            // indexBuffer.SetData must precede ReplicateIndexData, because that method reads the
            // 36 base indices back from the buffer.
            if (vertexDeclaration == null)
            {
                vertexDeclaration = new VertexDeclaration(GameCore.Game.GraphicsDevice, VertexPositionNormalTexture.VertexElements);
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(ushort), NUM_INDICES, BufferUsage.None);
                indexBuffer.SetData(indices);
                ReplicateIndexData();
            }

            // Per-box resources are created once; the effect is cloned so one box's lighting,
            // texture and transform parameters don't overwrite another's.
            if (vertexBuffer == null)
            {
                effect = GameCore.Game.Content.Load<Effect>("effects/instancedobject").Clone(GameCore.Game.GraphicsDevice);
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * NUM_VERTICES, BufferUsage.None);
            }

            // Reallocating drops any stored transforms, so the count starts again from zero.
            if (instances == null || instances.Length != maxInstances)
            {
                instances = new Matrix[maxInstances];
                instanceCount = 0;
            }

            // Rewrites the vertex buffer on every call, so a later call resizes every instance
            // this box already holds.
            SetData(dimensions);
            effect.Parameters["LightDirection"].SetValue(lightDirection);
            effect.Parameters["AmbientLight"].SetValue(ambient);
            effect.Parameters["DiffuseLight"].SetValue(diffuse);
            effect.Parameters["Texture"].SetValue(texture);
        }

        /// <summary>
        /// Returns the slot used, or -1 when full; with capacity 2, three calls return 0, 1, then
        /// -1.
        /// </summary>
        public int AddInstance(ref Matrix transform)
        {
            if (instanceCount < instances.Length) instances[instanceCount++] = transform;
            else return -1;
            return instanceCount - 1;
        }

        /// <summary>
        /// Checks the index only against capacity, not instanceCount, so a slot not yet added can
        /// be written; it stays undrawn, and the AddInstance that reaches it overwrites it.
        /// </summary>
        public void ChangeInstanceTransform(int index, ref Matrix transform)
        {
            if (index < instances.Length) instances[index] = transform;
        }

        /// <summary>
        /// Leaves transform unchanged when index is at or past capacity.
        /// </summary>
        public void GetInstanceTransform(int index, ref Matrix transform)
        {
            if (index < instances.Length) transform = instances[index];
        }

        /// <summary>
        /// Binds the shared declaration and index buffer together with this box's vertex buffer,
        /// then draws every instance in batches.
        /// </summary>
        public override void Draw(Camera camera)
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, vertexElementSize);
            device.Indices = indexBuffer;

            effect.Parameters["Projection"].SetValue(camera.Projection);
            effect.Parameters["View"].SetValue(camera.View);
            // Passed alongside indices that climb by 24 per copy, so index / 24 gives the copy
            // number within a batch.
            effect.Parameters["VertexCount"].SetValue(NUM_VERTICES);

            effect.CurrentTechnique = effect.Techniques["VFetchInstancing"];
            effect.Begin();
            // Each pass redraws every batch.
            for (int pass = 0; pass < effect.CurrentTechnique.Passes.Count; pass++)
            {
                EffectPass ep = effect.CurrentTechnique.Passes[pass];
                ep.Begin();
                // With 130 instances the batches cover 60, 60 and 10 boxes; the last call draws 10
                // * 24 = 240 vertices and 10 * 12 = 120 triangles.
                for (int i = 0; i < instanceCount; i += MAX_INSTANCES)
                {
                    int count = System.Math.Min(MAX_INSTANCES, instanceCount - i);
                    System.Array.Copy(instances, i, instanceBatch, 0, count);
                    // The whole 60-matrix array is sent; CommitChanges applies the new parameter
                    // value inside the pass that has already begun.
                    effect.Parameters["InstanceTransforms"].SetValue(instanceBatch);
                    effect.CommitChanges();
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, count * NUM_VERTICES, 0, count * NUM_TRIANGLES);
                }
                ep.End();
            }
            effect.End();
        }

        /// <summary>
        /// Builds a box centred on the origin; halving first makes dimensions the full edge
        /// lengths, so (2, 4, 6) puts the corners at ±1, ±2 and ±3.
        /// </summary>
        private void SetData(Vector3 dimensions)
        {
            dimensions *= 0.5f;
            Vector3 topLeftFront = new Vector3(-1.0f, 1.0f, -1.0f) * dimensions;
            Vector3 bottomLeftFront = new Vector3(-1.0f, -1.0f, -1.0f) * dimensions;
            Vector3 topRightFront = new Vector3(1.0f, 1.0f, -1.0f) * dimensions;
            Vector3 bottomRightFront = new Vector3(1.0f, -1.0f, -1.0f) * dimensions;
            Vector3 topLeftBack = new Vector3(-1.0f, 1.0f, 1.0f) * dimensions;
            Vector3 topRightBack = new Vector3(1.0f, 1.0f, 1.0f) * dimensions;
            Vector3 bottomLeftBack = new Vector3(-1.0f, -1.0f, 1.0f) * dimensions;
            Vector3 bottomRightBack = new Vector3(1.0f, -1.0f, 1.0f) * dimensions;

            Vector3 frontNormal = new Vector3(0.0f, 0.0f, -1.0f) * dimensions;
            Vector3 backNormal = new Vector3(0.0f, 0.0f, 1.0f) * dimensions;
            Vector3 topNormal = new Vector3(0.0f, 1.0f, 0.0f) * dimensions;
            Vector3 bottomNormal = new Vector3(0.0f, -1.0f, 0.0f) * dimensions;
            Vector3 leftNormal = new Vector3(-1.0f, 0.0f, 0.0f) * dimensions;
            Vector3 rightNormal = new Vector3(1.0f, 0.0f, 0.0f) * dimensions;

            // UV texture coordinates
            Vector2 textureTopRight = new Vector2(1.0f, 0.0f);
            Vector2 textureTopLeft = new Vector2(0.0f, 0.0f);
	        Vector2 textureBottomRight = new Vector2(1.0f, 1.0f);
	        Vector2 textureBottomLeft = new Vector2(0.0f, 1.0f);

            // Faces fill four-slot blocks in the order front, back, top, bottom, left, right,
            // matching the index table, where each block's pattern (0,1,2),(1,3,2) makes the face
            // from two triangles.
            verts[0] = new VertexPositionNormalTexture(topLeftFront, frontNormal, textureTopRight);
            verts[1] = new VertexPositionNormalTexture(bottomLeftFront, frontNormal, textureBottomRight);
            verts[2] = new VertexPositionNormalTexture(topRightFront, frontNormal, textureTopLeft);
            verts[3] = new VertexPositionNormalTexture(bottomRightFront, frontNormal, textureBottomLeft);

            verts[4] = new VertexPositionNormalTexture(topRightBack, backNormal, textureTopRight);
            verts[5] = new VertexPositionNormalTexture(bottomRightBack, backNormal, textureBottomRight);
            verts[6] = new VertexPositionNormalTexture(topLeftBack, backNormal, textureTopLeft);
            verts[7] = new VertexPositionNormalTexture(bottomLeftBack, backNormal, textureBottomLeft);

            verts[8] = new VertexPositionNormalTexture(topLeftBack, topNormal, textureTopRight);
            verts[9] = new VertexPositionNormalTexture(topLeftFront, topNormal, textureBottomRight);
            verts[10] = new VertexPositionNormalTexture(topRightBack, topNormal, textureTopLeft);
            verts[11] = new VertexPositionNormalTexture(topRightFront, topNormal, textureBottomLeft);

            verts[12] = new VertexPositionNormalTexture(bottomLeftFront, bottomNormal, textureTopRight);
            verts[13] = new VertexPositionNormalTexture(bottomLeftBack, bottomNormal, textureBottomRight);
            verts[14] = new VertexPositionNormalTexture(bottomRightFront, bottomNormal, textureTopLeft);
            verts[15] = new VertexPositionNormalTexture(bottomRightBack, bottomNormal, textureBottomLeft);

            verts[16] = new VertexPositionNormalTexture(topLeftBack, leftNormal, textureTopRight);
            verts[17] = new VertexPositionNormalTexture(bottomLeftBack, leftNormal, textureBottomRight);
            verts[18] = new VertexPositionNormalTexture(topLeftFront, leftNormal, textureTopLeft);
            verts[19] = new VertexPositionNormalTexture(bottomLeftFront, leftNormal, textureBottomLeft);

            verts[20] = new VertexPositionNormalTexture(topRightFront, rightNormal, textureTopRight);
            verts[21] = new VertexPositionNormalTexture(bottomRightFront, rightNormal, textureBottomRight);
            verts[22] = new VertexPositionNormalTexture(topRightBack, rightNormal, textureTopLeft);
            verts[23] = new VertexPositionNormalTexture(bottomRightBack, rightNormal, textureBottomLeft);
	
            // verts is static, so this upload must finish before another box's SetData reuses the
            // array.
            vertexBuffer.SetData(verts);
        }

        /// <summary>
        /// Turns the 36-index buffer into MAX_INSTANCES offset copies: copy i adds i * 24, so copy
        /// 2's first triangle is 48, 49, 50, and the result holds 36 * 60 = 2160 indices.
        /// </summary>
        private void ReplicateIndexData()
        {
            ushort[] baseIndices = new ushort[NUM_INDICES];
            indexBuffer.GetData(baseIndices);
            // The single-box buffer is read back and disposed, then replaced by the larger one.
            indexBuffer.Dispose();

            int index = 0;
            ushort[] indices = new ushort[NUM_INDICES * MAX_INSTANCES];
            for (int i = 0; i < MAX_INSTANCES; i++)
            {
                int vertexOffset = i * NUM_VERTICES;
                for (int j = 0; j < NUM_INDICES; j++)
                {
                    indices[index++] = (ushort)(baseIndices[j] + vertexOffset);
                }
            }

            // The size is given in bytes, two for each 16-bit index.
            indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, 2 * indices.Length, BufferUsage.None, IndexElementSize.SixteenBits);
            indexBuffer.SetData(indices);
        }
    }
}
