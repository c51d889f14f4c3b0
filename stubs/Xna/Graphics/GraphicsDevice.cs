// Stand-in for the XNA Framework 3.1 (the game's host): the device, which keeps its state, draws nothing and prints the 2D frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The graphics device. It keeps every state it is given and draws nothing. What SpriteBatch
    /// draws to the back buffer during a frame is collected, one line per sprite or text, and
    /// Present prints that list to standard output when it differs from the list printed last,
    /// at most four times a second of game time.
    /// </summary>
    public class GraphicsDevice
    {
        private static readonly TimeSpan printInterval = TimeSpan.FromSeconds(0.25);

        private readonly PresentationParameters presentationParameters;
        private readonly ClipPlaneCollection clipPlanes = new ClipPlaneCollection();
        private readonly RenderState renderState = new RenderState();
        private readonly SamplerStateCollection samplerStates = new SamplerStateCollection();
        private readonly VertexStreamCollection vertices = new VertexStreamCollection();
        private readonly RenderTarget[] renderTargets = new RenderTarget[4];
        private List<string> frameItems = new List<string>();
        private List<string> printedItems = new List<string>();
        private TimeSpan? printedTime;

        internal GraphicsDevice(PresentationParameters presentationParameters)
        {
            this.presentationParameters = presentationParameters;
            Viewport = FullViewport(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
        }

        /// <summary>
        /// Whether Present prints the frames (on by default; tests turn it off).
        /// </summary>
        public static bool PrintFrames { get; set; } = true;

        public ClipPlaneCollection ClipPlanes
        {
            get { return clipPlanes; }
        }

        public DisplayMode DisplayMode
        {
            get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; }
        }

        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities
        {
            get { return GraphicsAdapter.DefaultAdapter.GetCapabilities(DeviceType.Hardware); }
        }

        public IndexBuffer Indices { get; set; }

        public PresentationParameters PresentationParameters
        {
            get { return presentationParameters; }
        }

        public RenderState RenderState
        {
            get { return renderState; }
        }

        public SamplerStateCollection SamplerStates
        {
            get { return samplerStates; }
        }

        public VertexDeclaration VertexDeclaration { get; set; }

        public VertexStreamCollection Vertices
        {
            get { return vertices; }
        }

        public Viewport Viewport { get; set; }

        public void Clear(Color color)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct
        {
        }

        public void ResolveBackBuffer(ResolveTexture2D resolveTarget, int backBufferIndex)
        {
        }

        /// <summary>
        /// Draws into renderTarget from now on (null: the back buffer); the viewport becomes the whole target.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            SetTarget(renderTargetIndex, renderTarget);
        }

        /// <summary>
        /// Draws into one face of renderTarget from now on; the viewport becomes the whole face.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTargetCube renderTarget, CubeMapFace faceType)
        {
            SetTarget(renderTargetIndex, renderTarget);
        }

        /// <summary>
        /// Ends the frame: prints the sprites and texts drawn to the back buffer since the last
        /// Present when they differ from the last printed list and a quarter second of game time
        /// has passed since that print, then starts an empty list for the next frame.
        /// </summary>
        public void Present()
        {
            TimeSpan time = Game.CurrentTotalGameTime;
            bool due = printedTime == null || time - printedTime.Value >= printInterval;
            if (PrintFrames && due && !frameItems.SequenceEqual(printedItems))
            {
                StringBuilder text = new StringBuilder();
                text.Append("--- ").Append(time.TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture)).Append(" s ---").AppendLine();
                foreach (string item in frameItems)
                    text.Append(item).AppendLine();
                Console.Out.Write(text.ToString());

                List<string> printed = printedItems;
                printedItems = frameItems;
                frameItems = printed;
                printedTime = time;
            }
            frameItems.Clear();
        }

        /// <summary>
        /// Adds one line to the frame's list, when drawing goes to the back buffer.
        /// </summary>
        internal void RecordSprite(string item)
        {
            if (renderTargets[0] == null)
                frameItems.Add(item);
        }

        private void SetTarget(int renderTargetIndex, RenderTarget renderTarget)
        {
            renderTargets[renderTargetIndex] = renderTarget;
            if (renderTargetIndex != 0)
                return;
            if (renderTarget == null)
                Viewport = FullViewport(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
            else
                Viewport = FullViewport(renderTarget.width, renderTarget.height);
        }

        private static Viewport FullViewport(int width, int height)
        {
            Viewport viewport = new Viewport();
            viewport.Width = width;
            viewport.Height = height;
            viewport.MaxDepth = 1f;
            return viewport;
        }
    }
}
