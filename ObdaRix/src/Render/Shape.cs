/*
 * Gives render nodes drawable geometry held in vertex and index buffers on the graphics device.
 * Shape serves colored, textured vertices: a subclass fills the buffers and counts, sets
 * primitiveType, then calls FinishInitialize, which loads the texture, creates the shared static
 * effect and vertex declaration on first use and computes the primitive count. Shape3D serves lit
 * position-normal-texture vertices whose counts come from overridable properties and is prepared
 * by StartInitialize. ShapeLines gathers line segments in lists and uploads them at once;
 * ShapeHollowEllipse builds a ring. In both bases, SetEffect with a technique name switches Draw
 * from the BasicEffect to a custom effect, whose parameters come from SetEffectParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
  public abstract class Shape : ObdaRix.Render.RenderNode
  {
    /// <summary>
    /// Static, so one BasicEffect and one vertex declaration serve every instance of every Shape
    /// subclass; Draw rewrites the effect's texture and matrices each call before using it.
    /// </summary>
    protected static BasicEffect basicEffect;
    protected static VertexDeclaration vertexDeclaration;
    protected Effect effect;
    protected string effectName;
    protected string technique;

    protected VertexBuffer vertexBuffer;
    protected IndexBuffer indexBuffer;
    /// <summary>
    /// vertexElementSize is the byte stride of one vertex, passed to SetSource in Draw.
    /// </summary>
    protected int numVertices, numIndices, vertexElementSize;
    protected int numPrimitives;
    /// <summary>
    /// Subclasses set their own type before FinishInitialize, because the primitive count is
    /// computed from it.
    /// </summary>
    protected PrimitiveType primitiveType = PrimitiveType.TriangleStrip;
    protected Texture2D texture;

    public Texture2D Texture { get { return texture; } set { texture = value; } }

    /// <summary>
    /// Called by Draw after the custom technique is selected and before any pass begins; Draw sets
    /// no matrices or textures on a custom effect itself, so this hook is where they must be
    /// supplied.
    /// </summary>
    public delegate void DelegateSetEffectParams(Effect effect, Shape shape, Camera camera);
    public DelegateSetEffectParams SetEffectParams;

    public Shape()
    {
    }

    /// <summary>
    /// Clears per-use settings but keeps buffers and the loaded effect; numPrimitives stays 0 until
    /// the next FinishInitialize.
    /// </summary>
    public override void OnReset()
    {
      numPrimitives = 0;
      texture = null;
      technique = null;
      SetEffectParams = null;
    }

    protected void FinishInitialize()
    {
      FinishInitialize(null);
    }
    /// <summary>
    /// Must run after the subclass has set numIndices and primitiveType, since both feed the
    /// primitive count.
    /// </summary>
    protected void FinishInitialize(string textureName)
    {
      SetTexture(textureName);
      if (basicEffect == null)
      {
        // Created on the first call, so the graphics device must exist by then; vertex colors are
        // enabled so each vertex's color tints the shape.
        basicEffect = new BasicEffect(GameCore.Game.GraphicsDevice, null);
        basicEffect.VertexColorEnabled = true;
      }
      if(vertexDeclaration == null)
      {
        vertexDeclaration = new VertexDeclaration(GameCore.Game.GraphicsDevice, VertexPositionColorTexture.VertexElements);
      }

      // Stored once here; Draw uses this value rather than recomputing it.
      numPrimitives = CalculateNumPrimitives(numIndices, primitiveType);
    }
    public void SetTexture(string textureName)
    {
      // A null name clears the texture.
      texture = (textureName == null) ? null : GameCore.Game.Content.Load<Texture2D>(textureName);
    }

    /// <summary>
    /// An effect asset is loaded only when its name differs from the current one; Clone gives this
    /// shape its own instance, so parameters set on it do not reach other shapes, and the previous
    /// clone is disposed. A null effect name keeps the current effect and changes only the
    /// technique; a null technique sends Draw back to the BasicEffect.
    /// </summary>
    public void SetEffect(string _effect, string techniqueName)
    {
      if (_effect != null)
      {
        if (effectName == null || effectName != _effect)
        {
          Effect newEffect = GameCore.Game.Content.Load<Effect>(_effect);
          if (effect != null) effect.Dispose();
          effect = newEffect.Clone(GameCore.Game.GraphicsDevice);
          effectName = _effect;
        }
      }

      technique = techniqueName;
    }

    /// <summary>
    /// Derives primitives from indices: a strip or fan of 10 indices gives 8 triangles, a list of
    /// 12 gives 4, 8 line-list indices give 4 lines and a 5-index line strip gives 4 segments.
    /// </summary>
    private int CalculateNumPrimitives(int numIndices, PrimitiveType type)
    {
      int result = 0;
      // Zero indices give zero primitives for every type.
      if (numIndices == 0) return result;

      switch (type)
      {
        case PrimitiveType.LineList:
          result = numIndices / 2;
          break;
        case PrimitiveType.LineStrip:
          result = numIndices - 1;
          break;
        case PrimitiveType.PointList:
          result = numIndices;
          break;
        case PrimitiveType.TriangleFan:
        case PrimitiveType.TriangleStrip:
          result = numIndices - 2;
          break;
        case PrimitiveType.TriangleList:
          result = numIndices / 3;
          break;
        default:
          break;
      }

      return result;
    }

    public override void Update()
    {
      base.Update();
    }

    public override void Draw(Camera camera)
    {
      base.Draw(camera);

      GraphicsDevice device = GameCore.Game.GraphicsDevice;
      device.VertexDeclaration = vertexDeclaration;
      // Stream 0 reads the subclass's buffer with the subclass's stride.
      device.Vertices[0].SetSource(vertexBuffer, 0, vertexElementSize);
      device.Indices = indexBuffer;

      Effect e = null;
      if (technique == null)
      {
        e = basicEffect;

        basicEffect.Texture = texture;
        // Texturing is on only with a texture, so untextured shapes show their vertex colors
        // alone.
        basicEffect.TextureEnabled = !(texture == null);
        basicEffect.Projection = camera.Projection;
        basicEffect.View = camera.View;
        basicEffect.World = this.FullTransform;
      }
      else
      {
        e = effect;
        // The technique name must exist in the loaded effect.
        effect.CurrentTechnique = effect.Techniques[technique];

        if (SetEffectParams != null)
        {
          SetEffectParams(effect, this, camera);
        }
      }

      e.Begin();
      // Every pass draws the same geometry, starting at vertex 0 and index 0.
      for (int pass = 0; pass < e.CurrentTechnique.Passes.Count; pass++)
      {
        EffectPass ePass = e.CurrentTechnique.Passes[pass];
        ePass.Begin();
        {
          // numVertices tells the device how many vertices the indices may address.
          device.DrawIndexedPrimitives(primitiveType, 0, 0, numVertices, 0, numPrimitives);
        }
        ePass.End();
      }
      e.End();
    }
  }
}

namespace ObdaRix.Render
{
    /// <summary>
    /// Base class for 3D shapes. Derived classes should override
    /// the NUM_VERTICES and NUM_TRIANGLES properties, if different
    /// from the base implementation.
    /// </summary>
    public abstract class Shape3D : RenderNode
    {
        /// <summary>
        /// Private statics, distinct from Shape's, so the lit 3D effect is its own single instance
        /// shared by all Shape3D subclasses.
        /// </summary>
        private static BasicEffect basicEffect;
        private static VertexDeclaration vertexDeclaration;

        /// <summary>
        /// Lighting defaults that OnReset restores for lightDirection, ambient, diffuse and
        /// specularPower; Draw feeds them into the BasicEffect each call.
        /// </summary>
        private Vector3 lightDirection = Vector3.Down;
        private Vector3 ambient = new Vector3(1, 1, 1);
        private Vector3 diffuse = new Vector3(1, 1, 1);
        private float specularPower = 256;
        private float alpha = 1.0f;

        private Effect effect;
        private string effectName;
        private string technique;

        /// <summary>
        /// CPU-side copies that subclasses fill; StartInitialize sizes them and the buffers.
        /// </summary>
        protected VertexPositionNormalTexture[] verts;
        protected VertexBuffer vertexBuffer;
        protected int[] indices;
        protected IndexBuffer indexBuffer;

        private Texture2D texture;

        // Number of bytes per element 
        private int vertexElementSize;

        /// <summary>
        /// Number of vertices for this Shape.  This should by changed by sub-classes that
        /// need more vertices than our current implementation.
        /// </summary>
        protected virtual int NUM_VERTICES { get { return 3; } }

        /// <summary>
        /// Number of triangles in this Shape. This should be changed by sub classes
        /// that need more vertices than our current implementation.
        /// </summary>
        protected virtual int NUM_TRIANGLES { get { return 1; } }

        /// <summary>
        /// If we have any indices here we'll use, them, otherwise assume drawing will
        /// be done with Primitives.
        /// </summary>
        protected virtual int NUM_INDICES { get { return 0; } }

        public Texture2D Texture { get { return texture; } set { texture = value; } }
        public Effect Effect { get { return effect; } }
        public Vector3 LightDirection { get { return lightDirection; } set { lightDirection = value; } }
        public Vector3 Ambient { get { return ambient; } set { ambient = value; } }
        public Vector3 Diffuse { get { return diffuse; } set { diffuse = value; } }
        public float SpecularPower { get { return specularPower; } set { specularPower = value; } }
        public float Alpha { get { return alpha; } set { alpha = value; } }

        public Shape3D()
        {
        }

        public override void OnReset()
        {
            // note that I don't clear verts and indices,
            // especially because Box and Line stay the same forever.
            lightDirection = Vector3.Down;
            ambient = new Vector3(1, 1, 1);
            diffuse = new Vector3(1, 1, 1);
            specularPower = 256.0f;
            texture = null;
            technique = null;

            // special resource clean
            SetEffectParams = null;
        }

        /// <summary>
        /// First-pass initialization, where we store the texture and initialize the verts array.
        /// It calls out first to Shape3D.NUM_VERTICES and Shape3D.NUM_INDICES so that
        /// derived objects can explicitly define the desired values.
        /// </summary>
        /// <param name="textureName">Optional texture name</param>
        protected void StartInitialize(string textureName)
        {
            // A null name clears the texture.
            texture = (textureName != null) ? GameCore.Game.Content.Load<Texture2D>(textureName) : null;

            // create default vertex buffer and index lists, if necessary
            if (verts == null || verts.Length != NUM_VERTICES)
            {
                // Arrays and device buffers are replaced only when the vertex count changes, so
                // reinitializing a same-sized shape reuses them; the index array is rebuilt only
                // inside this branch, so it follows NUM_INDICES only when the vertex count also
                // differs.
                verts = new VertexPositionNormalTexture[NUM_VERTICES];

                vertexElementSize = VertexPositionNormalTexture.SizeInBytes;
                if (vertexBuffer != null) { vertexBuffer.Dispose(); }
                // Created empty; vertex data reaches the device only when SetData is called on
                // this buffer.
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * NUM_VERTICES, BufferUsage.WriteOnly);

                if (NUM_INDICES > 0)
                {
                    indices = new int[NUM_INDICES];
                    if (indexBuffer != null) { indexBuffer.Dispose(); }
                    // Indices are 32-bit ints.
                    indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), NUM_INDICES, BufferUsage.WriteOnly);
                }
            }

            // create a basic effect, if necessary.
            // notice that this is static, and only created once per object type.
            if (basicEffect == null)
            {
                basicEffect = new BasicEffect(GameCore.Game.GraphicsDevice, null);
                basicEffect.LightingEnabled = true;
                basicEffect.PreferPerPixelLighting = true;
                // Light 0 at full white and light 1 at half intensity, with light 2 off; Draw aims
                // both enabled lights from lightDirection each call.
                basicEffect.DirectionalLight0.Enabled = true;
                basicEffect.DirectionalLight0.DiffuseColor = Vector3.One;
                basicEffect.DirectionalLight1.Enabled = true;
                basicEffect.DirectionalLight1.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                basicEffect.DirectionalLight2.Enabled = false;
            }

            // create vertex declaration, if necessary.
            // notice that this is static, and only created once per object type.
            if (vertexDeclaration == null)
            {
                vertexDeclaration = new VertexDeclaration(GameCore.Game.GraphicsDevice, VertexPositionNormalTexture.VertexElements);
            }
        }

        /// <summary>
        /// Works as Shape.SetEffect: one cloned instance per distinct effect name, with a null
        /// technique meaning the BasicEffect.
        /// </summary>
        public void SetEffect(string _effect, string techniqueName)
        {
            if (_effect != null)
            {
                if (effectName == null || effectName != _effect)
                {
                    Effect loadedEffect = GameCore.Game.Content.Load<Effect>(_effect);
                    if (effect != null) { effect.Dispose(); }
                    effect = loadedEffect.Clone(GameCore.Game.GraphicsDevice);
                    effectName = _effect;
                }
            }

            technique = techniqueName;
        }

        /// <summary>
        /// Same role as Shape's hook, but receives the Shape3D so lighting properties can be read.
        /// </summary>
        public delegate void DelegateSetEffectParams(Effect effect, Shape3D shape, ObdaRix.View.Camera camera);
        public DelegateSetEffectParams SetEffectParams;


        /// <summary>
        /// Draws the Shape onto the screen, using the correct semantics for custom shaders.
        /// </summary>
        public override void Draw(ObdaRix.View.Camera camera)
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, vertexElementSize);
            // The index buffer is bound only for indexed shapes, since the non-indexed path uses
            // DrawPrimitives.
            if (NUM_INDICES > 0) { device.Indices = indexBuffer; }

            Effect e = null;
            if (technique == null)
            {
                e = basicEffect;
                basicEffect.Projection = camera.Projection;
                basicEffect.View = camera.View;
                basicEffect.World = FullTransform;
                basicEffect.Texture = texture;
                basicEffect.TextureEnabled = (texture != null);
                basicEffect.DiffuseColor = diffuse;
                basicEffect.AmbientLightColor = ambient;
                basicEffect.SpecularPower = specularPower;
                basicEffect.Alpha = alpha;
                basicEffect.DirectionalLight0.Direction = lightDirection;
                // The second light is a quarter turn of the first about the Y axis, (x, y, z) to
                // (z, y, -x): (1, 0, 0) becomes (0, 0, -1), while the default Down maps to itself,
                // so both lights then point straight down.
                basicEffect.DirectionalLight1.Direction = new Vector3(lightDirection.Z, lightDirection.Y, -lightDirection.X);
                // A specularPower of 0 or below turns both lights' highlights off.
                basicEffect.DirectionalLight0.SpecularColor = (specularPower > 0) ? new Vector3(0.7f, 0.7f, 0.7f) : Vector3.Zero;
                basicEffect.DirectionalLight1.SpecularColor = (specularPower > 0) ? new Vector3(0.5f, 0.5f, 0.5f) : Vector3.Zero;
            }
            else
            {
                e = effect;
                effect.CurrentTechnique = effect.Techniques[technique];
                if (SetEffectParams != null) { SetEffectParams(effect, this, camera); }
            }

            e.Begin();
            for (int i = 0; i < e.CurrentTechnique.Passes.Count; i++)
            {
                EffectPass pass = e.CurrentTechnique.Passes[i];
                pass.Begin();

                if (NUM_INDICES > 0)
                {
                    // Always a triangle list; without indices, vertices are read in order three
                    // per triangle, so the defaults of 3 vertices and 1 triangle draw one
                    // triangle.
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, NUM_VERTICES, 0, NUM_TRIANGLES);
                }
                else
                {
                    device.DrawPrimitives(PrimitiveType.TriangleList, 0, NUM_TRIANGLES);
                }

                pass.End();
            }

            e.End();
        }
    }

    /// <summary>
    /// Lines collect in CPU lists and reach the device only through FinishAddingLines.
    /// </summary>
    public class ShapeLines : Shape
    {
        List<VertexPositionColor> verts;
        List<int> indices;

        public ShapeLines()
        {
        }

        public override void OnReset()
        {
            // LineList is set only here, and FinishInitialize counts primitives from it: 6 indices
            // give 3 lines.
            primitiveType = PrimitiveType.LineList;
            if (verts != null)
            {
                verts.Clear();
                // Both lists are created together in Initialize, so clearing indices whenever
                // verts exists holds.
                indices.Clear();
            }
        }

        public void Initialize(int initialCapacity)
        {
            // Lists are rebuilt only when capacity differs; capacity grows as lines are added, so
            // calling again with the same number after adds can replace the lists and drop their
            // content.
            if (verts == null || verts.Capacity != initialCapacity)
            {
                verts = new List<VertexPositionColor>(Math.Max(0, initialCapacity));
                indices = new List<int>(initialCapacity * 2);
            }
        }

        /// <summary>
        /// Add line to shape - this does not need to be unique vertices
        /// </summary>
        public void AddLine(Vector3 start, Vector3 end, Color startColor, Color endColor)
        {
            if (verts == null) { Initialize(1); }

            verts.Add(new VertexPositionColor(start, startColor));       // vertex 0
            verts.Add(new VertexPositionColor(end, endColor));       // vertex 1
            // Vertices and indices grow in step, so indices.Count equals the position of the
            // vertex just added: the third line adds vertices 4 and 5 and indices 4 and 5.
            indices.Add(indices.Count);                 // index to vertex 0
            indices.Add(indices.Count);                 // index to vertex 1
        }

        public void FinishAddingLines()
        {
            if (verts == null) { Initialize(1); }

            // Each call replaces both device buffers with ones sized exactly to the lists, so
            // lines added later show only after another call.
            numVertices = verts.Count;
            vertexElementSize = VertexPositionColor.SizeInBytes;
            if (vertexBuffer != null) { vertexBuffer.Dispose(); }
            vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * numVertices, BufferUsage.WriteOnly);
            vertexBuffer.SetData(verts.ToArray());

            numIndices = indices.Count;
            if (indexBuffer != null) { indexBuffer.Dispose(); }
            indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), numIndices, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices.ToArray());

            FinishInitialize();
        }
    }

    /// <summary>
    /// A ring drawn as one triangle strip that alternates outer and inner edge vertices around the
    /// ellipse.
    /// </summary>
    public class ShapeHollowEllipse : Shape
    {
        private const int DEFAULT_SEGMENT_NUM = 64;

        private VertexPositionColorTexture[] verts;
        private int[] indices;

        private int numSegments = DEFAULT_SEGMENT_NUM;
        public int NumSegments { get { return numSegments; } }

        public ShapeHollowEllipse()
        {
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, float thickness)
        {
            Initialize(textureName, halfWidth, halfHeight, thickness, Color.White, Color.White, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, float thickness, Color inner, Color outer)
        {
            Initialize(textureName, halfWidth, halfHeight, thickness, inner, outer, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, float thickness, Color inner, Color outer, int _numSegments)
        {
            // At least 3 segments.
            numSegments = Math.Max(3, _numSegments);

            primitiveType = PrimitiveType.TriangleStrip;

            float wid = Math.Max(0, halfWidth);
            float hgt = Math.Max(0, halfHeight);
            // Thickness is held to the smaller half-axis so the inner edge cannot pass the center:
            // half-axes 10 and 6 with thickness 8 give 6, leaving inner half-axes 4 and 0.
            float thick = Math.Min(thickness, Math.Min(halfHeight, halfWidth));
            // Thickness as a fraction of each half-axis, used to pull the inner texture
            // coordinates in by the same share.
            float thickScaleX = thick / wid;
            float thickScaleY = thick / hgt;


            // Starts at the top and steps clockwise, since angle decreases; 64 segments step by
            // pi/32.
            float angle = (float)Math.PI * 0.5f;
            float angleDelta = (float)Math.PI * 2 / numSegments;

            // only allocate new memory if our current verts are not sized correctly
            if (verts == null || verts.Length != numSegments * 2)
            {
                // Two vertices per segment, plus two extra indices that close the ring: 64
                // segments give 128 vertices, 130 indices and 128 strip triangles.
                verts = new VertexPositionColorTexture[numSegments * 2];
                numVertices = verts.Length;
                vertexElementSize = VertexPositionColorTexture.SizeInBytes;
                if (vertexBuffer != null) { vertexBuffer.Dispose(); }
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * numVertices, BufferUsage.WriteOnly);

                // we start and end with zero at the top of the ellipse
                indices = new int[numSegments * 2 + 2];
                numIndices = indices.Length;
                if (indexBuffer != null) { indexBuffer.Dispose(); }
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), numIndices, BufferUsage.WriteOnly);
            }

            for (int i = 0; i < numSegments * 2; i += 2)
            {
                Vector3 pt1 = new Vector3(
                    (float)Math.Cos(angle) * wid,
                    (float)Math.Sin(angle) * hgt,
                    0);

                Vector3 pt2 = new Vector3(
                    (float)Math.Cos(angle) * (wid - thick),
                    (float)Math.Sin(angle) * (hgt - thick),
                    0);

                // Maps the unit circle onto the 0..1 texture square with v flipped: the top point
                // gives (0.5, 0) and the bottom (0.5, 1).
                Vector2 tx1 = new Vector2(
                    ((float)Math.Cos(angle) + 1) * 0.5f,
                    ((float)Math.Sin(angle) - 1) * -0.5f);

                // Inner coordinates shrink by the same share as the inner edge: half-width 10 and
                // thickness 2 give a factor of 0.8, so the right inner point has u = 0.9.
                Vector2 tx2 = new Vector2(
                    ((float)Math.Cos(angle) * (1 - thickScaleX) + 1) * 0.5f,
                    ((float)Math.Sin(angle) * (1 - thickScaleY) - 1) * -0.5f);

                verts[i] = new VertexPositionColorTexture(pt1, outer, tx1);
                verts[i + 1] = new VertexPositionColorTexture(pt2, inner, tx2);

                indices[i] = i;
                indices[i + 1] = i + 1;

                angle -= angleDelta;
            }

            // The last pair repeats vertices 0 and 1, joining the strip's end to its start.
            indices[numSegments * 2] = 0;
            indices[numSegments * 2 + 1] = 1;

            vertexBuffer.SetData(verts);
            indexBuffer.SetData(indices);

            // Runs after numIndices and primitiveType are set, as the primitive count needs both.
            FinishInitialize(textureName);
        }
    }
}
