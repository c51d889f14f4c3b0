/*
 * Builds a quad centered on the origin as a four-vertex triangle strip with one color per corner
 * and the whole texture stretched over it. The first Initialize creates the arrays and device
 * buffers; later calls keep them and rewrite only the vertex data. SetColor and FlipTexture edit
 * the CPU copy of the vertices and re-upload it, and do nothing before Initialize.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
  public class ShapeRectangle : Shape
  {
    private VertexPositionColorTexture[] verts;
    private int[] indices;

    public ShapeRectangle()
    {
    }

    public void Initialize(string textureName, float width, float height)
    {
      Initialize(textureName, width, height, Color.White, Color.White, Color.White, Color.White);
    }
    public void Initialize(string textureName, float width, float height, Color color)
    {
      Initialize(textureName, width, height, color, color, color, color);
    }
    public void Initialize(string textureName, float width, float height, Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
    {
      primitiveType = PrimitiveType.TriangleStrip;

      // Halved so the quad spans plus and minus half around the origin: width 4 runs from x = -2
      // to 2.
      float wd = width * 0.5f;
      float ht = height * 0.5f;

      if (verts == null)
      {
        verts = new VertexPositionColorTexture[4];
        numVertices = verts.Length;
        vertexElementSize = VertexPositionColorTexture.SizeInBytes;
        vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, vertexElementSize * numVertices, BufferUsage.WriteOnly);

        // Corners go top-left, top-right, bottom-left, bottom-right, so the strip draws triangles
        // (0,1,2) and (1,2,3) across the shared diagonal, 4 - 2 = 2 triangles; the order never
        // changes, so the index buffer is written once.
        indices = new int[]
        {
          0, 1, 2, 
          3
        };
        numIndices = indices.Length;
        indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, typeof(int), numIndices, BufferUsage.WriteOnly);
        indexBuffer.SetData<int>(indices);
      }

      // v is 0 at the top edge (positive y), so the image stands upright.
      verts[0] = new VertexPositionColorTexture(new Vector3(-wd, ht, 0), topLeft, new Vector2(0, 0));
      verts[1] = new VertexPositionColorTexture(new Vector3(wd, ht, 0), topRight, new Vector2(1, 0));
      verts[2] = new VertexPositionColorTexture(new Vector3(-wd, -ht, 0), bottomLeft, new Vector2(0, 1));
      verts[3] = new VertexPositionColorTexture(new Vector3(wd, -ht, 0), bottomRight, new Vector2(1, 1));

      vertexBuffer.SetData<VertexPositionColorTexture>(verts);

      FinishInitialize(textureName);
    }

    public void SetColor(Color color)
    {
      if (verts != null && verts.Length == 4)
      {
        verts[0].Color = color;
        verts[1].Color = color;
        verts[2].Color = color;
        verts[3].Color = color;

        vertexBuffer.SetData<VertexPositionColorTexture>(verts);
      }
    }
    public void SetColor(Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
    {
      if (verts != null && verts.Length == 4)
      {
        verts[0].Color = topLeft;
        verts[1].Color = topRight;
        verts[2].Color = bottomLeft;
        verts[3].Color = bottomRight;

        vertexBuffer.SetData<VertexPositionColorTexture>(verts);
      }
    }

    public void FlipTexture(bool flipHorizontal, bool flipVertical)
    {
      if (verts != null && verts.Length == 4)
      {
        // A flip swaps 0 and 1 on its axis: flipping only horizontally gives the top-left corner
        // (1, 0) and the top-right (0, 0).
        int x = (flipHorizontal) ? 1 : 0;
        int y = (flipVertical) ? 1 : 0;

        verts[0].TextureCoordinate = new Vector2(x    , y    );
        verts[1].TextureCoordinate = new Vector2(1 - x, y    );
        verts[2].TextureCoordinate = new Vector2(x    , 1 - y);
        verts[3].TextureCoordinate = new Vector2(1 - x, 1 - y);

        vertexBuffer.SetData<VertexPositionColorTexture>(verts);
      }
    }
  }
}
