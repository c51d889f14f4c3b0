/*
 * Runs a chain of full-screen shader passes over the finished frame. AddEffect turns each
 * IPostEffect into one to three nodes, one per non-null technique, all sharing its id. Draw walks
 * the nodes in list order, feeding each one the previous node's output and letting the last draw
 * to the back buffer. Initialize must run once the graphics device exists, and LoadContent must
 * run before Draw, since Draw uses the targets, quad and effect they create.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ObdaRix.Render
{
    public class PostEffects
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// One step of the chain; an effect with several techniques gets one node per technique,
        /// all pointing at the same IPostEffect.
        /// </summary>
        private struct PostEffectNode
        {
            public string id;
            public string technique;
            public IPostEffect postEffect;
            public PostEffectNode(string _id, string _technique, IPostEffect _postEffect)
            {
                id = _id;
                technique = _technique;
                postEffect = _postEffect;
            }
        }

        /// <summary>
        /// Draw order; re-adding an id moves its nodes to the end.
        /// </summary>
        private List<PostEffectNode> postEffects = new List<PostEffectNode>();
        private VertexDeclaration vertexDeclaration;
        private VertexPositionTexture[] vertices;
        private RenderTarget2D renderTarget;
        private RenderTarget2D renderTarget2;
        private ResolveTexture2D resolveTexture;
        private Effect effect;

        public PostEffects()
        {
            Enabled = true;
        }

        public void Initialize()
        {
            GraphicsDevice graphicsDevice = GameCore.Game.GraphicsDevice;
            PresentationParameters pp = graphicsDevice.PresentationParameters;

            vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionTexture.VertexElements);
            vertices = new VertexPositionTexture[4];

            // Full-screen quad in clip space, drawn as a two-triangle strip; the top edge (y = 1)
            // maps to texture v = 0, so the image is not flipped.
            vertices[0] = new VertexPositionTexture(new Vector3(-1, 1, 0), new Vector2(0, 0));
            vertices[1] = new VertexPositionTexture(new Vector3(1, 1, 0), new Vector2(1, 0));
            vertices[2] = new VertexPositionTexture(new Vector3(-1, -1, 0), new Vector2(0, 1));
            vertices[3] = new VertexPositionTexture(new Vector3(1, -1, 0), new Vector2(1, 1));

            // Two back-buffer-sized targets using the device's multisample settings, taken in turn
            // so a node never reads the target it is writing.
            renderTarget = new RenderTarget2D(graphicsDevice,
                pp.BackBufferWidth, pp.BackBufferHeight, 1,
                graphicsDevice.DisplayMode.Format, pp.MultiSampleType, pp.MultiSampleQuality);
            renderTarget2 = new RenderTarget2D(graphicsDevice,
                pp.BackBufferWidth, pp.BackBufferHeight, 1,
                graphicsDevice.DisplayMode.Format, pp.MultiSampleType, pp.MultiSampleQuality);

            // Holds the scene as it was before any node ran; every node also receives it as the
            // original image.
            resolveTexture = new ResolveTexture2D(graphicsDevice,
                pp.BackBufferWidth, pp.BackBufferHeight, 1,
                graphicsDevice.DisplayMode.Format);
        }

        public void LoadContent()
        {
            effect = GameCore.Game.Content.Load<Effect>("effects/posteffects");
        }

        public void Draw()
        {
            // When disabled or empty, the frame is left as rendered.
            if (!Enabled || postEffects.Count == 0) return;
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            //perform once for each post effect rendering
            for (int n = 0; n < postEffects.Count; n++)
            {
                IPostEffect postEffect = postEffects[n].postEffect;
                string currentTechnique = postEffects[n].technique;

                // Switching back to the back buffer ends drawing into the previous node's target
                // before its texture is read or the back buffer is resolved.
                device.SetRenderTarget(0, null);
                Texture2D sampleTexture;
                if (n == 0)
                {
                    // Only the first node samples the resolved scene. Each later node reads the
                    // previous node's output: even nodes draw into renderTarget, odd ones into
                    // renderTarget2.
                    device.ResolveBackBuffer(resolveTexture, 0);
                    sampleTexture = resolveTexture;
                }
                else
                {
                    // Trace for three nodes: node 0 reads the scene and writes renderTarget, node
                    // 1 reads renderTarget and writes renderTarget2, and node 2 reads
                    // renderTarget2 and writes the back buffer. A single node reads the scene and
                    // writes the back buffer.
                    sampleTexture = (n % 2 == 1 ? renderTarget : renderTarget2).GetTexture();
                }

                // The last node draws straight to the back buffer, and every earlier node draws
                // into the target the node before it did not draw into.
                device.SetRenderTarget(0, n == postEffects.Count - 1 ? null : (n % 2 == 0 ? renderTarget : renderTarget2));

                device.VertexDeclaration = vertexDeclaration;

                effect.CurrentTechnique = effect.Techniques[currentTechnique];
                effect.Begin();

                //Sets shader parameters
                postEffect.SetEffectParams(effect, sampleTexture, resolveTexture, currentTechnique);

                for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
                {
                    EffectPass pass = effect.CurrentTechnique.Passes[i];
                    pass.Begin();
                    device.DrawUserPrimitives<VertexPositionTexture>(PrimitiveType.TriangleStrip, vertices, 0, 2);
                    pass.End();
                }
                effect.End();
            }
        }

        public void AddEffect(string id, IPostEffect postEffect)
        {
            if (postEffect != null && postEffect.Technique != null)
            {
                // Removing first means an existing id is replaced rather than getting a second set
                // of nodes.
                RemoveEffect(id);
                postEffects.Add(new PostEffectNode(id, postEffect.Technique, postEffect));
                if (postEffect.Technique2 != null)
                    postEffects.Add(new PostEffectNode(id, postEffect.Technique2, postEffect));
                if (postEffect.Technique3 != null)
                    postEffects.Add(new PostEffectNode(id, postEffect.Technique3, postEffect));
            }
        }

        public IPostEffect GetEffect(string id)
        {
            for (int i = 0; i < postEffects.Count; i++)
            {
                if (postEffects[i].id == id)
                    return postEffects[i].postEffect;
            }

            return null;
        }

        public void RemoveEffect(string id)
        {
            // Walking backwards keeps RemoveAt from shifting entries not yet visited, so every
            // node with the id is removed.
            for (int i = postEffects.Count - 1; i >= 0; i--)
            {
                if (postEffects[i].id == id)
                    postEffects.RemoveAt(i);
            }
        }
    }
}
