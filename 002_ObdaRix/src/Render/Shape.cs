using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
  /// <summary>
  /// Shared base for indexed shapes; subclasses fill the buffers and counts and then call
  /// FinishInitialize.
  /// </summary>
  public abstract class Shape : ObdaRix.Render.RenderNode
  {
    /// <summary>
    /// Static effect and declaration, created once and shared by every shape.
    /// </summary>
    protected static BasicEffect basicEffect;
    protected static VertexDeclaration vertexDeclaration;
    protected Effect effect;
    protected string effectName;
    protected string technique;

    protected VertexBuffer vertexBuffer;
    protected IndexBuffer indexBuffer;
    protected int numVertices, numIndices, vertexElementSize;
    protected int numPrimitives;
    protected PrimitiveType primitiveType = PrimitiveType.TriangleStrip;
    protected Texture2D texture;

    public Texture2D Texture { get { return texture; } set { texture = value; } }

    public delegate void DelegateSetEffectParams(Effect effect, Shape shape, Camera camera);
    public DelegateSetEffectParams SetEffectParams;

    public Shape()
    {
    }

    /// <summary>
    /// Clears per-use state so a recycled shape draws nothing until initialised again.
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
    protected void FinishInitialize(string textureName)
    {
      SetTexture(textureName);
      if (basicEffect == null)
      {
        basicEffect = new BasicEffect(GameCore.Game.GraphicsDevice, null);
        basicEffect.VertexColorEnabled = true;
      }
      if(vertexDeclaration == null)
      {
        vertexDeclaration = new VertexDeclaration(GameCore.Game.GraphicsDevice, VertexPositionColorTexture.VertexElements);
      }

      // Needs numIndices and primitiveType set first, so subclasses set them before calling this.
      numPrimitives = CalculateNumPrimitives(numIndices, primitiveType);
    }
    public void SetTexture(string textureName)
    {
      texture = (textureName == null) ? null : GameCore.Game.Content.Load<Texture2D>(textureName);
    }

    public void SetEffect(string _effect, string techniqueName)
    {
      if (_effect != null)
      {
        // Loads and clones only when the effect name changes; the clone gives this shape its own
        // parameters.
        if (effectName == null || effectName != _effect)
        {
          Effect newEffect = GameCore.Game.Content.Load<Effect>(_effect);
          effect = newEffect.Clone(GameCore.Game.GraphicsDevice);
          effectName = _effect;
        }
      }

      // A null technique makes Draw use the shared BasicEffect.
      technique = techniqueName;
    }

    private int CalculateNumPrimitives(int numIndices, PrimitiveType type)
    {
      int result = 0;
      // No indices means no primitives, whatever the type.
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
          // A strip or fan of 4 indices gives 2 triangles.
          result = numIndices - 2;
          break;
        case PrimitiveType.TriangleList:
          result = numIndices / 3;
          break;
        default: ;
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
      device.Vertices[0].SetSource(vertexBuffer, 0, vertexElementSize);
      device.Indices = indexBuffer;

      Effect e = null;
      // The basic path draws with camera matrices and the optional texture.
      if (technique == null)
      {
        e = basicEffect;

        basicEffect.Texture = texture;
        basicEffect.TextureEnabled = !(texture == null);
        basicEffect.Projection = camera.Projection;
        basicEffect.View = camera.View;
        basicEffect.World = this.FullTransform;
      }
      else
      {
        e = effect;
        effect.CurrentTechnique = effect.Techniques[technique];

        if (SetEffectParams != null)
        {
          // The custom path relies on this callback to set every effect parameter.
          SetEffectParams(effect, this, camera);
        }
      }

      e.Begin();
      for (int pass = 0; pass < e.CurrentTechnique.Passes.Count; pass++)
      {
        EffectPass ePass = e.CurrentTechnique.Passes[pass];
        ePass.Begin();
        {
          device.DrawIndexedPrimitives(primitiveType, 0, 0, numVertices, 0, numPrimitives);
        }
        ePass.End();
      }
      e.End();
    }
  }
}
