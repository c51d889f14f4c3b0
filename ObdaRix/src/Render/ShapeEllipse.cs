/*
 * Builds a filled ellipse as a triangle fan: a center vertex in the inner color and ring vertices
 * in the outer color, so vertex colors blend from center to edge. Initialize can be called again
 * to reshape the ellipse; device buffers are replaced only when the segment count changes, then
 * the vertex and index data are re-uploaded and FinishInitialize counts the triangles.
 */
using System;using System.Collections.Generic;using Microsoft.Xna.Framework;using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
  public class ShapeEllipse : Shape
  {
    private const int DEFAULT_SEGMENT_NUM = 64;

    public int NumSegments { get { return numSegments; } }

    private VertexPositionColorTexture[] verts;
    private int numSegments = DEFAULT_SEGMENT_NUM;
    private int[] indices;

    public ShapeEllipse()
    {
    }

    public void Initialize(string textureName, float halfWidth, float halfHeight)
    {
      Initialize(textureName, halfWidth, halfHeight, Color.White, Color.White, DEFAULT_SEGMENT_NUM);
    }
    public void Initialize(string textureName, float halfWidth, float halfHeight, Color inner, Color outer)
    {
      Initialize(textureName, halfWidth, halfHeight, inner, outer, DEFAULT_SEGMENT_NUM);
    }
    public void Initialize(string textureName, float halfWidth, float halfHeight, Color inner, Color outer, int _numSegments)
    {
      // At least 3 segments.
      numSegments = Math.Max(3, _numSegments);
      primitiveType = PrimitiveType.TriangleFan;

      float wd = Math.Max(0f, halfWidth);
      float ht = Math.Max(0f, halfHeight);

      float radAngle = MathHelper.PiOver2;
      float radRotStep = MathHelper.TwoPi / (float)numSegments;

      #region Core Setup
      if (verts == null || verts.Length != (numSegments + 1))
      {
        // One center vertex plus one per segment, and two more indices than segments so the fan
        // closes: 64 segments give 65 vertices, 66 indices and 64 triangles.
        verts = new VertexPositionColorTexture[(numSegments + 1)];
        numVertices = verts.Length;
        vertexElementSize = VertexPositionColorTexture.SizeInBytes;
        if (vertexBuffer != null)
        {
          vertexBuffer.Dispose();
        }
        vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * numVertices, BufferUsage.WriteOnly);

        indices = new int[(numSegments + 2)];
        numIndices = indices.Length;
        if (indexBuffer != null)
        {
          indexBuffer.Dispose();
        }
        indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), numIndices, BufferUsage.WriteOnly);
      }
      #endregion

      // The center maps to the middle of the texture.
      verts[0] = new VertexPositionColorTexture(
        new Vector3(0, 0, 0),
        inner,
        new Vector2(0.5f, 0.5f));
      indices[0] = 0;

      // The ring starts at the top and steps clockwise; its texture coordinates map the unit
      // circle onto 0..1 with v flipped, so the top vertex gets (0.5, 0).
      for (int i = 1; i < verts.Length; i++)
      {
        Vector3 vec = new Vector3((float)Math.Cos(radAngle) * wd, (float)Math.Sin(radAngle) * ht, 0f);
        Vector2 uv = new Vector2(((float)Math.Cos(radAngle) + 1f) * 0.5f, ((float)Math.Sin(radAngle) - 1f) * -0.5f);
        verts[i] = new VertexPositionColorTexture(vec, outer, uv);
        indices[i] = i;

        radAngle -= radRotStep;
      }
      // Repeating ring vertex 1 closes the last wedge.
      indices[(numSegments + 1)] = 1;

      vertexBuffer.SetData<VertexPositionColorTexture>(verts);
      indexBuffer.SetData<int>(indices);

      FinishInitialize(textureName);
    }
  }
}
