/*
 * Draws a cube-map sky around the camera. Initialize loads the effect and texture and, once per
 * object, builds a unit cube from 8 shared vertices and 36 indices. Draw moves the cube to the
 * camera position, so only the view's rotation changes what is seen. It renders the cube with
 * depth writes turned off, so geometry drawn later appears over it. Initialize must run before
 * Draw, because effect is null after a reset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    public class SkyBox : RenderNode
    {
        private const int NUM_VERTICES = 8;
        private const int NUM_INDICES = 36;

        private VertexDeclaration vertexDeclaration;
        private VertexBuffer vertexBuffer;
        protected IndexBuffer indexBuffer;
        private Effect effect;
        private TextureCube texture;

        public TextureCube Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public SkyBox()
        {
            Reset();
        }

        /// <summary>
        /// Clears the effect and texture but keeps the buffers, so a later Initialize skips
        /// rebuilding the cube.
        /// </summary>
        public override void OnReset()
        {
            effect = null;
            texture = null;
            AlwaysDrawFirst = true;
        }

        public void Initialize(string textureName)
        {
            AlwaysDrawFirst = true;
            effect = GameCore.Game.Content.Load<Effect>("effects/skybox");

            // vertexBuffer doubles as the built-once flag for the declaration, the vertices and
            // the indices.
            if (vertexBuffer == null)
            {
                vertexDeclaration = new VertexDeclaration(GameCore.Game.GraphicsDevice, VertexPosition.VertexElements);
                VertexPosition[] vertices = new VertexPosition[NUM_VERTICES];
                // The vertex number encodes its corner: add 1 for positive x, 2 for positive y and
                // 4 for positive z; for example 5 = 1 + 4 is (1, -1, 1).
                vertices[0] = new VertexPosition(new Vector3(-1, -1, -1));
                vertices[1] = new VertexPosition(new Vector3(1, -1, -1));
                vertices[2] = new VertexPosition(new Vector3(-1, 1, -1));
                vertices[3] = new VertexPosition(new Vector3(1, 1, -1));
                vertices[4] = new VertexPosition(new Vector3(-1, -1, 1));
                vertices[5] = new VertexPosition(new Vector3(1, -1, 1));
                vertices[6] = new VertexPosition(new Vector3(-1, 1, 1));
                vertices[7] = new VertexPosition(new Vector3(1, 1, 1));
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, VertexPosition.SizeInBytes * NUM_VERTICES, BufferUsage.WriteOnly);
                vertexBuffer.SetData(vertices);

                short[] indices = new short[]
                                      {
                                          0, 2, 3, // Front
                                          0, 3, 1,
                                          1, 3, 7, // Right
                                          1, 7, 5, 
                                          4, 7, 6, // Back
                                          4, 5, 7,
                                          4, 6, 2, // Left
                                          4, 2, 0,
                                          2, 6, 7, // Top
                                          2, 7, 3,
                                          0, 5, 4, // Bottom
                                          0, 1, 5
                                      };
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(short), NUM_INDICES, BufferUsage.WriteOnly);
                indexBuffer.SetData(indices);
            }

            // A null name keeps the current texture, including one set through the Texture
            // property.
            if (textureName != null) texture = GameCore.Game.Content.Load<TextureCube>(textureName);
        }

        public override void Draw(Camera camera)
        {
            // With depth writes off, the sky leaves the depth buffer unchanged, so anything drawn
            // later appears in front of it.
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            // Turn off depth buffer writing
            device.RenderState.DepthBufferWriteEnable = false;

            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, VertexPosition.SizeInBytes);
            device.Indices = indexBuffer;

            effect.CurrentTechnique = effect.Techniques["SkyBox"];
            // Translating by camera.Position cancels the view's translation: with the camera at
            // (10, 0, 5), corner (1, 1, 1) lands at (11, 1, 6), which is still (1, 1, 1) from the
            // eye, so the sky never gets nearer.
            effect.Parameters["xWorldViewProjection"].SetValue(Matrix.CreateTranslation(camera.Position) * camera.View * camera.Projection);
            effect.Parameters["xCubeTexture"].SetValue(texture);
            effect.Begin();
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                EffectPass ep = effect.CurrentTechnique.Passes[i];
                ep.Begin();
                // Eight vertices and 12 triangles built from the 36 indices.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, NUM_VERTICES, 0, 12);
                ep.End();
            }
            effect.End();

            // Sets depth writes back to true, whatever they were before Draw.
            device.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
