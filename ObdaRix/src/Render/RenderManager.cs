using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Screen;

using ObdaRix.View;

namespace ObdaRix.Render
{
    /// <summary>
    /// Keeps every scene node, rebuilds the draw lists from them on each Update, then Draw renders
    /// those lists for every camera in a fixed order: opaque, stencil shadows, translucent,
    /// additive, particles, 2D, then post effects.
    /// </summary>
    public class RenderManager : GameComponent
    {
        // Structures for the different draw lists, that I will sort
        Dictionary<RenderNode, RenderNode> renderNodes = new Dictionary<RenderNode, RenderNode>();
        /// <summary>
        /// Nodes are queued here and only merged into renderNodes at the start of Update, so adding
        /// during a traversal never changes a dictionary that is being enumerated.
        /// </summary>
        Dictionary<RenderNode, RenderNode> nodesToAdd = new Dictionary<RenderNode, RenderNode>();
        // Render Nodes I want to execute destroy events in order from the outside in
        Dictionary<RenderNode, RenderNode> nodesToDestroy = new Dictionary<RenderNode, RenderNode>();
        /// <summary>
        /// True while queued nodes are being destroyed; DestroyRenderNode ignores calls made during
        /// that time, so a Destroy that destroys other nodes cannot change nodesToDestroy while it
        /// is being enumerated.
        /// </summary>
        private bool currentlyDestroying;

        // Lists for drawing. These will be sorted. Different types are sorted differently.
        // Opaque - Front to back
        // Alpha - Back to front
        List<RenderNode> drawListAlwaysFirst = new List<RenderNode>();
        List<RenderNode> drawListOpaque3D = new List<RenderNode>();
        List<RenderNode> drawListShadow3D = new List<RenderNode>();
        List<RenderNode> drawListAlpha3D = new List<RenderNode>();
        List<RenderNode> drawListAdditiveAlpha3D = new List<RenderNode>(); // Just for additive
        List<RenderNode> drawListParticles = new List<RenderNode>();
        List<RenderNode> drawList2D = new List<RenderNode>();

        // Background color renderstate
        Color backgroundColor = Color.Black;
        public Color BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }

        // Default viewport
        Viewport defaultViewport = GameCore.Game.GraphicsDevice.Viewport;

        // Post effects
        private PostEffects postEffects = new PostEffects();
        public PostEffects PostEffects { get { return postEffects; } }

        private SpriteBatch spriteBatch;
        public SpriteBatch SpriteBatch { get { return spriteBatch; } }

        #region Sorters

        // For sorting to blend alpha properly
        class AlphaSorter : IComparer<RenderNode>
        {
            // x is in front of y
            public int Compare(RenderNode x, RenderNode y)
            {
                // Never returns 0, even for a node compared with itself or two nodes at equal
                // depth, so the order of equal-Z nodes is not stable from one frame to the next.
                if (x.FullTransform.Translation.Z < y.FullTransform.Translation.Z)
                    return -1;

                return 1;
            }
        }

        // For sorting opaque objects to render front to back for faster rendering
        class OpaqueSorter : IComparer<RenderNode>
        {
            // x is in front of y
            public int Compare(RenderNode x, RenderNode y)
            {
                // Larger Z comes first. Like AlphaSorter, this never reports equality.
                if (x.FullTransform.Translation.Z > y.FullTransform.Translation.Z)
                    return -1;

                return 1;
            }
        }
        AlphaSorter alphaSort = new AlphaSorter();
        OpaqueSorter opaqueSort = new OpaqueSorter();

        #endregion

        private float maxPointSize = 1.0f;
        public float MaxPointSize { get { return maxPointSize; } }
        /// <summary>
        /// Holds the device depth bias while the shadow pass overrides it, so the end-of-shadow
        /// step can put it back.
        /// </summary>
        private float depthBias;

        public RenderManager()
            : base(GameCore.Game)
        {
            spriteBatch = new SpriteBatch(GameCore.Game.GraphicsDevice);

            postEffects.Initialize(); // The custom post effects stuff
            // Capped at 256 even on devices that report a larger point size;
            // ModifyRenderStateForParticleEffects uses this value.
            maxPointSize = Math.Min(256, GameCore.Game.GraphicsDevice.GraphicsDeviceCapabilities.MaxPointSize); // Particle effect stuff, just needed min and max sizes for sprites
        }

        #region Load Content

        public void LoadContent()
        {
            postEffects.LoadContent();
        }

        #endregion // Load Content

        #region Update

        public override void Update(GameTime gameTime)
        {
            // Adds run before destroys, so a node added and destroyed in the same frame is added
            // and then removed at once.
            UpdateNodesToAdd();
            UpdateNodesToDestroy();

            // Clear out draw lists
            drawListAlwaysFirst.Clear();
            drawListOpaque3D.Clear();
            drawListShadow3D.Clear();
            drawListAlpha3D.Clear();
            drawListAdditiveAlpha3D.Clear();
            drawListParticles.Clear();
            drawList2D.Clear();

            // Loop through render nodes for updates and to organize the draw lists
            UpdateRenderNodeList(renderNodes, false, true);

            // Now sort draw lists
            // OPAQUES TO BE SORTED FRONT TO BACK
            // Shadow3D list doesn't need to be sorted
            // TRANSLUCENT 3D IS SORTED BACK TO FRONT
            drawListAlwaysFirst.Sort(opaqueSort);
            drawListOpaque3D.Sort(opaqueSort);
            drawListAlpha3D.Sort(alphaSort);
            // ADDITIVE ALPHA IS DOESN'T NEED TO BE SORTED
            // PARTICLES DON'T NEED TO BE SORTED
            // 2D IS SORTED BACK TO FRONT
            drawList2D.Sort(alphaSort);

            base.Update(gameTime);
        }

        /// <summary>
        /// Updates the render node and its child nodes. Put's them in the appropriate draw list.
        /// </summary>
        private void UpdateRenderNodeList(Dictionary<RenderNode, RenderNode> nodes, bool checkForDestroyOnly, bool parentIsActive)
        {
            bool active;
            // DestroyRenderNode only queues the node, so nothing is removed from nodes while this
            // loop is running.
            foreach (RenderNode node in nodes.Keys)
            {
                if (!checkForDestroyOnly)
                {
                    // An inactive parent turns off its whole subtree, but the children are still
                    // walked so their ReadyToDestroy flags are seen.
                    active = parentIsActive && node.IsActive;
                    // Update the node
                    if (active)
                        node.Update();

                    // Check if destroy
                    if (node.ReadyToDestroy)
                        DestroyRenderNode(node);
                    else if (active)
                    {
                        // Add to a draw list
                        if (node is ParticleEffect) // Particle Effects go in their own draw list
                            drawListParticles.Add(node);
                        else if (node.AlwaysDrawFirst)
                        {
                            // The checks are in priority order, so a node goes into exactly one
                            // list. Only opaque nodes can also go into the shadow list.
                            drawListAlwaysFirst.Add(node);
                        }
                        else if (node.Is2D)
                            drawList2D.Add(node);
                        else if (node.UseAlphaBlending)
                        {
                            // Additive nodes are left unsorted because additive blending gives the
                            // same result in any order.
                            if (node.AlphaType == AlphaType.Additive)
                                drawListAdditiveAlpha3D.Add(node);
                            else
                                drawListAlpha3D.Add(node);
                        }
                        else
                        {
                            drawListOpaque3D.Add(node);
                            // Shadow casters are drawn twice, once as opaque and once in the
                            // stencil pass.
                            if (node.CastShadow)
                                drawListShadow3D.Add(node);
                        }
                    }

                    // Check if there are children to update as well
                    if (node.ChildNodes.Count > 0)
                        UpdateRenderNodeList(node.ChildNodes, false, active);
                }
                // We only need to check children for destroy
                else
                {
                    // Check if there are children to update as well
                    if (node.ChildNodes.Count > 0)
                        UpdateRenderNodeList(node.ChildNodes, true, false);

                    // Check if destroy
                    if (node.ReadyToDestroy)
                        DestroyRenderNode(node);
                }
            }
        }

        #region Render Node Manipulation

        private void UpdateNodesToAdd()
        {
            // Add any entities to the update list
            if (nodesToAdd.Count > 0)
            {
                foreach (RenderNode node in nodesToAdd.Keys)
                {
                    if (!renderNodes.ContainsKey(node))
                        renderNodes.Add(node, node);
                }

                // Dictionary order decides the order in which nodes first appear. A duplicate
                // already in renderNodes is skipped.
                nodesToAdd.Clear();
            }
        }

        private void UpdateNodesToDestroy()
        {
            if (nodesToDestroy.Count > 0)
            {
                // Destroy can call DestroyRenderNode again; with this flag set, those calls are
                // dropped and do not change the collection being enumerated.
                currentlyDestroying = true;

                foreach (RenderNode node in nodesToDestroy.Keys)
                {
                    // Remove it from our list of nodes to be updated every frame
                    renderNodes.Remove(node);
                    // Destroy it
                    node.Destroy();
                }

                nodesToDestroy.Clear();

                currentlyDestroying = false;
            }
        }

        #endregion // Render Node Manipulation

        #endregion // Update

        #region Draw

        public void Draw(GameTime gameTime)
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            // Have to reset my viewport
            device.Viewport = defaultViewport;
            // Clears the whole back buffer once. The per-camera viewports set later are never
            // cleared one by one.
            device.Clear(backgroundColor);

            // Draw the 3d on the Cameras
            Draw3D(GameCore.ViewManager.Cameras);

            // Draw Layers - 2d stuff
            if (drawList2D.Count > 0)
                Draw2D(GameCore.ViewManager.Cameras);

            // Restore viewport
            device.Viewport = defaultViewport;

            // Apply post effects
            DrawPostEffects();

            // So there is no overlap with vertex and index buffers because sprite batch didn't end correctly
            device.Vertices[0].SetSource(null, 0, 0);
            // Unbinds the streams after the 2D and post passes so the next frame does not start
            // with buffers left over from SpriteBatch.
            device.Indices = null;
        }

        private void Draw3D(Camera[] cameras)
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            // Set the general render state, depth buffer way to start
            SetRenderState3D();

            // Opaques are simple, since we sorted them, they are already in front to back
            foreach (Camera camera in cameras)
            {
                device.Viewport = camera.Viewport;

                // Each pass loops over every camera before the next pass begins, so every camera's
                // opaque depth is written before any translucent node is drawn.
                foreach (RenderNode node in drawListAlwaysFirst)
                    node.Draw(camera);

                foreach (RenderNode node in drawListOpaque3D)
                    node.Draw(camera);
            }

            // Draw the stencil shadows if needed - don't want to set the render state if there are no shadows to draw
            if (drawListShadow3D.Count > 0)
            {
                // The shadow pass depends on the depth from the opaque pass above, so it has to
                // run after it.
                ModifyRenderStateForStencilShadows();
                foreach (Camera camera in cameras)
                {
                    device.Viewport = camera.Viewport;

                    foreach (RenderNode node in drawListShadow3D)
                        node.Draw(camera);
                }
                ModifyRenderStateForEndOfStencilShadows();
            }

            // For alpha - should come back to front
            ModifyRenderStateForAlpha3D();
            foreach (Camera camera in cameras)
            {
                device.Viewport = camera.Viewport;

                foreach (RenderNode node in drawListAlpha3D)
                    node.Draw(camera);
            }
            // Render additive alpha
            ModifyRenderStateForAdditiveAlpha3D();
            foreach (Camera camera in cameras)
            {
                device.Viewport = camera.Viewport;

                foreach (RenderNode node in drawListAdditiveAlpha3D)
                    node.Draw(camera);
            }

            // For particle effects
            ModifyRenderStateForParticleEffects();
            foreach (Camera camera in cameras)
            {
                device.Viewport = camera.Viewport;

                foreach (RenderNode node in drawListParticles)
                    node.Draw(camera);
            }
        }

        private void Draw2D(Camera[] cameras)
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            foreach (Camera camera in cameras)
            {
                device.Viewport = camera.Viewport;
                // SaveStateMode.None means the states SpriteBatch changes are not restored. Draw
                // runs the post-effect state reset afterwards.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);
                foreach (RenderNode node in drawList2D)
                    node.Draw2D(camera, spriteBatch);

                spriteBatch.End();
            }
        }

        private void DrawPostEffects()
        {
            // Set post process render state
            SetRenderStatePostEffects();

            postEffects.Draw();
        }

        private void DrawRenderNodeList(List<RenderNode> renderList, Camera camera)
        {
            foreach (RenderNode renderNode in renderList)
                renderNode.Draw(camera);
        }

        #endregion // Draw

        #region Public Methods

        /// <summary>
        /// Wrapper for queueing render node for addition. Makes sure node isn't null or already in dictionary.
        /// </summary>
        public void AddRenderNode(RenderNode renderNode)
        {
            // Queuing the same node twice is ignored. Whether it is already in renderNodes is
            // checked only when it is merged.
            if (renderNode != null && !nodesToAdd.ContainsKey(renderNode))
                nodesToAdd.Add(renderNode, renderNode);
        }

        /// <summary>
        /// Wrapper for queueing render node for destruction. Makes sure node isn't null or already in dictionary, and that this is not a chain reaction.
        /// </summary>
        public void DestroyRenderNode(RenderNode renderNode)
        {
            // Marking the node ReadyToDestroy also makes the next traversal skip drawing it, even
            // before the destroy queue is processed.
            if (renderNode != null && !currentlyDestroying && !nodesToDestroy.ContainsKey(renderNode))
            {
                // Have to set node as ReadyToDestroy because this function can also be called when explicitly removing it from the system - which happens when Destroy events are called
                // Destroy events are not called when just being removed because it needs to be removed to add to another lot
                renderNode.ReadyToDestroy = true;
                nodesToDestroy.Add(renderNode, renderNode);
            }
        }

        /// <summary>
        /// Destroys everything immediately instead of waiting for the next Update.
        /// </summary>
        public void DestroyAllRenderNodes()
        {
            // Add all render nodes to be destroyed
            foreach (RenderNode node in renderNodes.Keys)
                DestroyRenderNode(node);

            // Destory the render nodes, this is the proper way to remove all render nodes from the system
            UpdateNodesToDestroy();
        }

        #endregion

        #region Render States

        /// <summary>
        /// Set the render state to use for 3d models.
        /// </summary>
        protected void SetRenderState3D()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            // Depth buffering on for 3D objects
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;

            // Wrap addressing lets texture coordinates above 1 repeat the texture, as the cylinder
            // does with its textureScale coordinates.
            device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            
            device.RenderState.PointSpriteEnable = false;
            device.RenderState.AlphaBlendEnable = false;

            // The blend factors are set here even though blending is off, so the alpha pass only
            // has to turn blending on.
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            device.RenderState.BlendFunction = BlendFunction.Add;

            // Counter-clockwise faces are culled, so the shapes wind their visible triangles
            // clockwise.
            device.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            device.RenderState.StencilEnable = false;

            device.RenderState.AlphaTestEnable = false;
            device.RenderState.AlphaFunction = CompareFunction.Greater;
            device.RenderState.ReferenceAlpha = 0x0;
        }

        protected void ModifyRenderStateForStencilShadows()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            // We have to manually clear the stencil buffer
            device.Clear(ClearOptions.Stencil, Color.Black, 0.0f, 0);

            device.RenderState.StencilEnable = true;
            device.RenderState.ReferenceStencil = 0x0;
            // With a reference of 0, Equal plus Increment lets each pixel pass only once.
            // Overlapping shadow geometry therefore does not darken the same pixel twice.
            device.RenderState.StencilFunction = CompareFunction.Equal;
            device.RenderState.StencilPass = StencilOperation.Increment;

            // Save the old depth bias
            depthBias = device.RenderState.DepthBias;

            // We are sort of using the depth bias like a polygon offset here :)
            device.RenderState.DepthBias = -0.0001f;
        }

        protected void ModifyRenderStateForEndOfStencilShadows()
        {
            // Re set render states
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            device.RenderState.DepthBias = depthBias;
            device.RenderState.StencilEnable = false;
        }

        protected void ModifyRenderStateForAlpha3D()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            // Transparent stuff doesn't change the depth buffer
            device.RenderState.DepthBufferWriteEnable = false;

            // Alpha blend the render target
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }

        protected void ModifyRenderStateForAdditiveAlpha3D()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            device.RenderState.DestinationBlend = Blend.One;
        }

        protected void ModifyRenderStateForParticleEffects()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            device.RenderState.PointSpriteEnable = true;
            // Point sprites stay on until the post-effect state turns them off.
            device.RenderState.PointSizeMax = maxPointSize;
        }

        /// <summary>
        /// Set the render state to use for post effects.
        /// </summary>
        protected void SetRenderStatePostEffects()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            // Turn depth buffering off for 2D layers
            device.RenderState.DepthBufferEnable = false;
            device.RenderState.DepthBufferWriteEnable = false;

            device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            device.RenderState.BlendFunction = BlendFunction.Add;
            // Only this reset turns off separate alpha blending, in case anything the 3D pass drew
            // turned it on.
            device.RenderState.SeparateAlphaBlendEnabled = false;

            device.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            device.RenderState.StencilEnable = false;

            device.RenderState.AlphaTestEnable = false;
            device.RenderState.AlphaFunction = CompareFunction.Greater;
            device.RenderState.ReferenceAlpha = 0x0;

            device.RenderState.PointSpriteEnable = false;
        }

        #endregion

        #region Environment Maps

        /// <summary>
        /// Renders the scene six times from centerPos, once for each cube face, into a 512-pixel
        /// cube texture. The render targets are created on every call.
        /// </summary>
        public TextureCube CreateEnvironmentMap(Vector3 centerPos)
        {
            // Setup device
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            // Save back buffer for later
            PresentationParameters presentationParameters = device.PresentationParameters;

            // Create the RenderTargetCube and a RenderTarget2D that we will render to
            RenderTargetCube target = new RenderTargetCube(device, 512, 1, device.DisplayMode.Format, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);
            // Each face is drawn into a 1280x720 target first and then scaled into the 512x512
            // face, so the 16:9 image is squashed to a square.
            RenderTarget2D renderTexture2D = new RenderTarget2D(device, 1280, 720, 1, device.DisplayMode.Format, presentationParameters.MultiSampleType, presentationParameters.MultiSampleQuality);

            Camera[] cams = new Camera[1]; // just one camera fro rendering 1 side
            CubeMapFace face;
            // Loop for each face to render to the RenderTargetCube
            for (int i = 0; i < 6; ++i)
            {
                // Create and setup camera
                face = (CubeMapFace)i;
                switch (face)
                {
                    case CubeMapFace.NegativeX:
                        cams[0] = new FreeCamera(Camera.ViewportLocation.FullScreen, centerPos, Vector3.Up, Vector3.Left);
                        break;
                    // Down 
                    case CubeMapFace.NegativeY:
                        cams[0] = new FreeCamera(Camera.ViewportLocation.FullScreen, centerPos, Vector3.Forward, Vector3.Down);
                        break;
                    case CubeMapFace.NegativeZ:
                        cams[0] = new FreeCamera(Camera.ViewportLocation.FullScreen, centerPos, Vector3.Up, Vector3.Backward);
                        break;
                    case CubeMapFace.PositiveX:
                        cams[0] = new FreeCamera(Camera.ViewportLocation.FullScreen, centerPos, Vector3.Up, Vector3.Right);
                        break;
                    // Up
                    case CubeMapFace.PositiveY:
                        cams[0] = new FreeCamera(Camera.ViewportLocation.FullScreen, centerPos, Vector3.Backward, Vector3.Up);
                        break;
                    case CubeMapFace.PositiveZ:
                        cams[0] = new FreeCamera(Camera.ViewportLocation.FullScreen, centerPos, Vector3.Up, Vector3.Forward);
                        break;
                }
                // A 90-degree field of view per face makes the six faces meet exactly at the cube
                // edges.
                cams[0].FOV = MathHelper.ToRadians(90); // With this, I don't even have to put an any overlap in my cube maps, incredibley handy!

                // Set the render target and viewport
                device.SetRenderTarget(0, renderTexture2D);
                device.Clear(Color.White);
                // Draw3D sets the viewport from each camera itself, so this line does not limit
                // that drawing.
                device.Viewport = cams[0].Viewport;

                // Render the scene to the render target
                Draw3D(cams);

                // Draw the contents of the scene to the cube texture using 
                // spritebatch
                device.SetRenderTarget(0, target, face);
                device.Clear(Color.White);

                // Get Texture from non-cube render target
                Texture2D tex = renderTexture2D.GetTexture();

                // Draw it
                spriteBatch.Begin();
                // Copies the whole source texture into the face, stretching it to fit.
                spriteBatch.Draw(tex, new Rectangle(0, 0, 512, 512), new Rectangle(0, 0, tex.Width, tex.Height), Color.White);
                spriteBatch.End();
            }

            // Reset the graphics device
            device.SetRenderTarget(0, null);
            renderTexture2D.Dispose();

            // Get the new cube texture
            return target.GetTexture();
        }

        #endregion
    }
}
