using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.Render
{
    /// <summary>
    /// A flat ribbon along a Curve3. Each sample gives a pair of vertices offset to either side of
    /// the curve by half the thickness.
    /// </summary>
    public class ShapeCurve : Shape
    {
        #region Constants

        private const int DEFAULT_SEGMENTS_PER_POINT = 16;

        #endregion
        #region Parameters

        // Curve representing position of this shape.
        private Curve3 baseCurve;

        // Property to determine resolution of shape.
        private int numSegmentsPerPoint = DEFAULT_SEGMENTS_PER_POINT;

        // Width of shape along normal.
        private float thickness;

        // Normal of rendering plane.
        private Vector3 normal = Vector3.Forward;

        // Color of shape (when passed as single color).
        private Color color = Color.White;

        #endregion
        #region Accessors and Variables
        public int NumSegmentsPerPoint
        {
            get { return numSegmentsPerPoint; }
            // At least one segment per point.
            set { numSegmentsPerPoint = Math.Max(1, value); }
        }

        public float Thickness
        {
            get { return thickness; }
            // Negative thicknesses are clamped to 0.
            set { thickness = Math.Max(0, value); }
        }

        public Vector3 Normal
        {
            get { return normal; }
            set { normal = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        #endregion

        #region Constructor

        public ShapeCurve()
            : base()
        {
        }

        public override void OnReset()
        {
            if (baseCurve != null)
                baseCurve.Reset();

            numSegmentsPerPoint = DEFAULT_SEGMENTS_PER_POINT;
            // These reset values match the ones AddPoint and FinishAddingPoints use when
            // Initialize was never called.
            thickness = 1;
            normal = Vector3.Forward;
            color = Color.White;
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void Initialize(float _thickness, Color _color)
        {
            Thickness = _thickness;
            Color = _color;

            // The curve is created once and then reused. Initialize does not remove points already
            // added.
            if (baseCurve == null)
                baseCurve = new Curve3();
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void AddPoint(Vector3 point, float t)
        {
            // Adding points before Initialize uses a thickness of 1 and white.
            if (baseCurve == null)
                Initialize(1, Color.White);
            baseCurve.AddPoint(point, t);
        }

        // --------------------------------------------------------------------
        // --------------------------------------------------------------------
        public void FinishAddingPoints()
        {
            if (baseCurve == null)
                Initialize(1, Color.White);

            // Finish adding points.
            baseCurve.FinishAddingPoints();

            // Number of vertex sets (vertex pairs).  So far...
            int _numVertexSets = baseCurve.Count * numSegmentsPerPoint;

            // We want the number of entries in the array is twice the number of vertex sets with two extra.
            // Create an array of vertices used to allocate our entire shape.
            int _numArrayEntries = _numVertexSets * 2 + 2;
            // Example: 4 points at 16 segments per point make 64 vertex sets, so 130 entries.
            VertexPositionColor[] _verticesArray = new VertexPositionColor[_numArrayEntries];

            // Allocate the indices used to create the Segmented Shape.
            int[] _indices = new int[_numArrayEntries];

            // Now, create the Segmented Shape.
            float _t = 0;
            // The loop runs once more than there are sets, so t goes from 0 to MaxPosition
            // inclusive. The first previous position is mirrored about the start, 2*p(0) -
            // p(step), so the first forward equals p(step) - p(0).
            float _tIncrement = baseCurve.MaxPosition / _numVertexSets;

            // Setup first previous position.
            Vector3 _previousPosition = 2 * baseCurve.Evaluate(_t) - baseCurve.Evaluate(_tIncrement);


            /*
             * This loop will combine previous point with current point to find the forward vector (use normal too).
             * Then we cross it with the normal to find the widthAxis. We then take that direction and apply the
             * half width to it to find the new UPPER vertex -- lower vertex is minus the direction.
             * 
             * This should change from shape to shape... but it works for a path color.
             */
            for (int i = 0; i < _numArrayEntries - 1; i = i + 2)
            {
                // Position at current time.
                Vector3 _currentPosition = baseCurve.Evaluate(_t);

                // Get direction from previous point.
                Vector3 _forward = _currentPosition - _previousPosition;
                // Z is dropped, so forward lies in the XY plane. The width axis is then
                // perpendicular to both forward and the normal.
                _forward.Z = 0;
                _forward.Normalize();
                
                // Find horizontal axis via cross with normal.
                Vector3 _widthAxis = Vector3.Cross(normal, _forward);

                // Determine distance in width to upper and lower vertices.
                Vector3 _widthVec = _widthAxis * thickness * 0.5f;

                // First set of verts in the array.
                _verticesArray[i] = new VertexPositionColor(_currentPosition + _widthVec, color);
                // The upper vertex is at the even index and the lower at the odd one. Example: a
                // thickness of 2 puts each vertex 1 unit from the curve.
                _verticesArray[i + 1] = new VertexPositionColor(_currentPosition - _widthVec, color);

                // Change this to use path indices.
                _indices[i] = i;
                // Indices are the identity mapping, one per vertex.
                _indices[i + 1] = i + 1;

                // Increment by this amount.
                _t += _tIncrement;
                _previousPosition = _currentPosition;
            }

            // Create a new set of vertices.
            numVertices = _verticesArray.Length;

            vertexElementSize = VertexPositionColor.SizeInBytes;
            // New buffers are allocated on every call, sized to the new point count.
            vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice,
                vertexElementSize * numVertices, BufferUsage.WriteOnly);
            vertexBuffer.SetData<VertexPositionColor>(_verticesArray);

            // Set the shape's indices.
            numIndices = _indices.Length;
            indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice,
            typeof(int), numIndices, BufferUsage.WriteOnly);
            indexBuffer.SetData<int>(_indices);

            FinishInitialize();
        }

        #endregion
    }
}
