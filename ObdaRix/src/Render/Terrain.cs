/*
 * Builds and draws a height-mapped terrain with an optional water plane. Initialize loads the
 * height map and recreates GPU buffers and render targets only when the map size changes. It then
 * normalizes the heights, fills the vertices, indices and normals, and loads the textures. With
 * water enabled, Draw first renders the clipped terrain into a refraction target and the mirrored
 * terrain plus sky into a reflection target. It then draws the terrain normally and finally the
 * water quad, which receives both textures. Initialize must run before Draw or GetTerrainHeight,
 * since the effect, buffers and height grid are created there.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
	public class Terrain : RenderNode
	{
		/// <summary>
		/// Holds every setting Initialize reads; a default struct has zero TerrainScale and
		/// MaxHeight, so call Reset for working defaults and then override fields.
		/// </summary>
		public struct TerrainParams
		{
			public Vector3	LightDirection;
			public float	AmbientLight;

			public float	TerrainTextureScale;
			public float	TerrainScale;
			public float	MaxHeight;
			public Vector3	WorldOffset;

			public bool		Water;
			public float	WaterHeight;
			public float	WaveLength;
			public float	WaveHeight;
			public String	WaterBumpMap;
			public float	WindForce;
			public Vector3	WindDirection;

			public String	TerrainHeightMap;
			public String	TerrainTexture0;
			public String	TerrainTexture1;
			public String	TerrainTexture2;
			public String	TerrainTexture3;

			/// <summary>
			/// The four terrain textures, the height map and the bump map names are left empty and
			/// must be set before Initialize loads them.
			/// </summary>
			public void Reset()
			{
				LightDirection			= Vector3.Down;
				AmbientLight			= 0.6f;
				TerrainTextureScale		= 5.0f;
				TerrainScale			= 1.0f;
				MaxHeight				= 30.0f;
				WorldOffset				= Vector3.Zero;

				Water			= true;
				WaterHeight		= 5.0f;
				WaveLength		= 0.1f;
				WaveHeight		= 0.3f;
				WaterBumpMap	= "";
				WindForce		= 0.002f;
				WindDirection	= Vector3.Backward;

				TerrainHeightMap = "";
				TerrainTexture0 = "";
				TerrainTexture1 = "";
				TerrainTexture2 = "";
				TerrainTexture3 = "";
			}
		}

		/// <summary>
		/// Pixel count times TerrainScale: a 256-pixel-wide map at scale 2 gives Width 512.
		/// </summary>
		public float Length			{ get { return terrainLength * terrainParams.TerrainScale; } }
		public float Width			{ get { return terrainWidth * terrainParams.TerrainScale; } }

		private TerrainParams	terrainParams		= new TerrainParams();

		private SkyBox			skybox;

		private int				terrainWidth		= 0;
		private int				terrainLength		= 0;
		/// <summary>
		/// Indexed [x, z] with sizes [terrainWidth, terrainLength]; Initialize compares these sizes
		/// with the new map to decide whether to reallocate.
		/// </summary>
		private float[,]		heightData;

		private VertexBuffer	terrainVertexBuffer;
		private IndexBuffer		terrainIndexBuffer;
		private VertexDeclaration terrainVertexDeclaration;
		private VertexBuffer	waterVertexBuffer;
		private VertexDeclaration waterVertexDeclaration;

		private Effect			effect;

		private Texture2D		terrain0, terrain1, terrain2, terrain3;
		private Texture2D		waterBumpMap;
		private RenderTarget2D	refractionRenderTarget;
		private Texture2D		refractionMap;
		private RenderTarget2D	reflectionRenderTarget;
		private Texture2D		reflectionMap;
		private Matrix			reflectionViewMatrix;

		private Color[]			heightMapColors;
		private VertexMultitextured[]	terrainVertices;
		private int[]			terrainIndices;

		private VertexPositionTexture[] waterVertices;

		public Terrain()
		{
			Reset();
		}

		/// <summary>
		/// Restores default parameters and drops the texture and skybox references, but keeps the
		/// GPU buffers, render targets and arrays, so a later Initialize with a same-sized map
		/// refills them instead of recreating them.
		/// </summary>
		public override void OnReset ()
		{
			terrainParams.Reset();

			reflectionViewMatrix	= Matrix.Identity;

			skybox					= null;
			terrain0				= null;
			terrain1				= null;
			terrain2				= null;
			terrain3				= null;
			waterBumpMap			= null;

			terrainWidth			= 0;
			terrainLength			= 0;
		}

		/// <summary>
		/// The struct is copied into terrainParams, so later changes the caller makes to its own
		/// variable do not reach this terrain.
		/// </summary>
		public void Initialize(ref TerrainParams _terrainParams, SkyBox _skybox)
		{
			terrainParams				= _terrainParams;
			skybox						= _skybox;

			ContentManager content		= GameCore.Game.Content;

			Texture2D heightMap			= content.Load<Texture2D>(terrainParams.TerrainHeightMap);

			terrainWidth				= heightMap.Width;
			terrainLength				= heightMap.Height;
			
			float terrainScale			= terrainParams.TerrainScale;

			// Local X runs from 0 to Width and Z from 0 to -Length, so this translation centres
			// the grid on the origin: a 256x256 map at scale 1 moves by (-128, 0, 128).
			LocalTransform				= Matrix.CreateTranslation(-terrainWidth * terrainScale * 0.5f, 0.0f, terrainLength * terrainScale * 0.5f);
			// WorldOffset is multiplied by TerrainScale, so it is given in grid units: an offset X
			// of 10 at scale 2 moves the terrain 20 world units.
			WorldTransform				= Matrix.CreateTranslation(terrainParams.WorldOffset.X * terrainScale, 
				                                                   terrainParams.WorldOffset.Y * terrainScale, 
				                                                   terrainParams.WorldOffset.Z * terrainScale);
			
			// Resources are reallocated only when there is no grid yet or the map size differs; a
			// same-sized map reuses them, and the effect is loaded only inside this branch.
			if (heightData == null || terrainWidth != heightData.GetLength(0) || terrainLength != heightData.GetLength(1))
			{
				effect						= GameCore.Game.Content.Load<Effect>("effects/terrain");
				
				GraphicsDevice device		= GameCore.Game.GraphicsDevice;
				PresentationParameters pp	= device.PresentationParameters;

				if (refractionRenderTarget != null) refractionRenderTarget.Dispose();
				if (reflectionRenderTarget != null) reflectionRenderTarget.Dispose();
				// Both targets take the back-buffer size, display format and multisampling
				// settings.
				refractionRenderTarget		= new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, device.DisplayMode.Format, pp.MultiSampleType, pp.MultiSampleQuality);
				reflectionRenderTarget		= new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, device.DisplayMode.Format, pp.MultiSampleType, pp.MultiSampleQuality);

				if (terrainVertexDeclaration != null) terrainVertexDeclaration.Dispose();
				if (waterVertexDeclaration != null) waterVertexDeclaration.Dispose();
				terrainVertexDeclaration	= new VertexDeclaration(device, VertexMultitextured.VertexElements);
				waterVertexDeclaration		= new VertexDeclaration(device, VertexPositionTexture.VertexElements);

				heightMapColors				= new Color[terrainWidth * terrainLength];

				heightData					= new float[terrainWidth, terrainLength];
				terrainVertices				= new VertexMultitextured[terrainWidth * terrainLength];
				// Six indices for each grid cell: a 3x3 map has 2x2 cells, so 24 indices.
				terrainIndices				= new int[(terrainWidth - 1) * (terrainLength - 1) * 6];

				waterVertices				= new VertexPositionTexture[6];

				if (terrainVertexBuffer != null) terrainVertexBuffer.Dispose();
				if (terrainIndexBuffer != null) terrainIndexBuffer.Dispose();
				terrainVertexBuffer			= new VertexBuffer(device, terrainVertices.Length * VertexMultitextured.SizeInBytes, BufferUsage.WriteOnly);
				terrainIndexBuffer			= new IndexBuffer(device, typeof(int), terrainIndices.Length, BufferUsage.WriteOnly);

				if (waterVertexBuffer != null) waterVertexBuffer.Dispose();
				waterVertexBuffer			= new VertexBuffer(device, waterVertices.Length * VertexPositionTexture.SizeInBytes, BufferUsage.WriteOnly);
			}

			// Heights must be loaded first, because SetUpVertices reads heightData to place the
			// vertices.
			LoadHeightData(heightMap);
			
			SetUpVertices();
			
			terrain0					= content.Load<Texture2D>(terrainParams.TerrainTexture0);
			terrain1					= content.Load<Texture2D>(terrainParams.TerrainTexture1);
			terrain2					= content.Load<Texture2D>(terrainParams.TerrainTexture2);
			terrain3					= content.Load<Texture2D>(terrainParams.TerrainTexture3);
			
			// The bump map is loaded only when water is on; otherwise waterBumpMap stays at
			// whatever OnReset or an earlier Initialize left.
			if (terrainParams.Water)
			{
				waterBumpMap				= content.Load<Texture2D>(terrainParams.WaterBumpMap);
			}
		}

		/// <summary>
		/// Removes both translations and divides by TerrainScale to get grid coordinates, then
		/// truncates and clamps, so points outside the grid return the nearest edge height and Y is
		/// ignored. Example: scale 2 with zero translations, world (10, y, -6) gives cell (5, 3).
		/// </summary>
		public float GetTerrainHeight(Vector3 worldPos)
		{
			Vector3 terrainWorldOffset	= WorldTransform.Translation + LocalTransform.Translation;
			Vector3 terrainPos			= (worldPos - terrainWorldOffset) / terrainParams.TerrainScale;

			// The grid runs along negative Z, so the cell's z is the negated local Z.
			int x						= (int)MathHelper.Clamp(terrainPos.X, 0.0f, heightData.GetLength(0) - 1);
			int z						= (int)MathHelper.Clamp(-terrainPos.Z, 0.0f, heightData.GetLength(1) - 1);

			return heightData[x, z];
		}

		/// <summary>
		/// Indices must exist before CalculateNormals walks them, and normals must be finished
		/// before the vertices are uploaded to the GPU buffer.
		/// </summary>
		private void SetUpVertices()
		{
			SetUpTerrainVertices(terrainVertices);
			SetUpTerrainIndices(terrainIndices);

			CalculateNormals(terrainVertices, terrainIndices);

			terrainVertexBuffer.SetData(terrainVertices);
			terrainIndexBuffer.SetData(terrainIndices);

			SetUpWaterVertices();
		}

		/// <summary>
		/// Takes the red channel (0 to 255) of each pixel, then rescales so the lowest sample
		/// becomes 0 and the highest becomes MaxHeight. Example: samples from 50 to 200 with
		/// MaxHeight 30 give a scale of 0.2, so 125 becomes 15.
		/// </summary>
		private void LoadHeightData(Texture2D heightMap)
		{
			float minHeight			= float.MaxValue;
			float maxHeight			= float.MinValue;

			heightMap.GetData(heightMapColors);

			for (int x = 0; x < terrainWidth; x++)
			{
				for (int z = 0; z < terrainLength; z++)
				{
					// Pixels are stored row by row, so grid column x of row z sits at x + z *
					// width.
					heightData[x, z]	= heightMapColors[x + z * terrainWidth].R;
					minHeight			= Math.Min(minHeight, heightData[x, z]);
					maxHeight			= Math.Max(maxHeight, heightData[x, z]);
				}
			}

			float normalizedScale		= terrainParams.MaxHeight / (maxHeight - minHeight);

			for (int x = 0; x < terrainWidth; x++)
			{
				for (int z = 0; z < terrainLength; z++)
				{
					heightData[x, z]	= (heightData[x, z] - minHeight) * normalizedScale;
				}
			}
		}

		/// <summary>
		/// Places each grid point at (x * scale, height, -z * scale) and blends four textures by
		/// height. heightUnit is MaxHeight / 30, so with MaxHeight 30 the weights peak at heights
		/// 0, 7, 18 and 30 and fade to zero within 0.1, 7, 8 and 8 units of those peaks. Dividing
		/// by their sum makes them add to 1: height 12 gives raw weights 0.29 and 0.25, which
		/// become about 0.53 and 0.47.
		/// </summary>
		private void SetUpTerrainVertices(VertexMultitextured[] vertices)
		{
			float heightUnit	= terrainParams.MaxHeight / 30.0f;
			float terrainScale	= terrainParams.TerrainScale;

			for (int x = 0; x < terrainWidth; x++)
			{
				for (int z = 0; z < terrainLength; z++)
				{
					float height			= heightData[x, z];
					int index				= x + z * terrainWidth;

					VertexMultitextured v	= vertices[index];

					v.Position						= new Vector3(x * terrainScale, height, -z * terrainScale);
					// Texture coordinates advance by 1/30 per grid point whatever TerrainScale is,
					// so the repeat follows grid points, not world distance.
					v.TextureCoordinate.X			= x / 30.0f;
					v.TextureCoordinate.Y			= z / 30.0f;
					v.TexWeights.X					= MathHelper.Clamp(1.0f - Math.Abs(height - 0.0f) / (0.1f * heightUnit), 0.0f, 1.0f);
					v.TexWeights.Y					= MathHelper.Clamp(1.0f - Math.Abs(height - (7.0f * heightUnit)) / (7.0f * heightUnit), 0.0f, 1.0f);
					v.TexWeights.Z					= MathHelper.Clamp(1.0f - Math.Abs(height - (18.0f * heightUnit)) / (8.0f * heightUnit), 0.0f, 1.0f);
					v.TexWeights.W					= MathHelper.Clamp(1.0f - Math.Abs(height - (30.0f * heightUnit)) / (8.0f * heightUnit), 0.0f, 1.0f);

					float totalWeight				= v.TexWeights.X + v.TexWeights.Y + v.TexWeights.Z + v.TexWeights.W;
					v.TexWeights.X					/= totalWeight;
					v.TexWeights.Y					/= totalWeight;
					v.TexWeights.Z					/= totalWeight;
					v.TexWeights.W					/= totalWeight;

					vertices[index] = v;
				}
			}
		}

		/// <summary>
		/// Walks the cells row by row and splits each into two triangles that share upperLeft and
		/// lowerRight. Example: with width 3, cell (0, 0) has lowerLeft 0, lowerRight 1, upperLeft
		/// 3 and upperRight 4, giving the triangles 3,1,0 and 3,4,1.
		/// </summary>
		private void SetUpTerrainIndices(int[] indices)
		{
			int counter = 0;

			for (int z = 0; z < terrainLength - 1; z++)
			{
				for (int x = 0; x < terrainWidth - 1; x++)
				{
					int lowerLeft	= x + z * terrainWidth;
					int lowerRight	= (x + 1) + z * terrainWidth;
					int upperLeft	= x + (z + 1) * terrainWidth;
					int upperRight	= (x + 1) + (z + 1) * terrainWidth;

					indices[counter++]	= upperLeft;
					indices[counter++]	= lowerRight;
					indices[counter++]	= lowerLeft;

					indices[counter++]	= upperLeft;
					indices[counter++]	= upperRight;
					indices[counter++]	= lowerRight;
				}
			}
		}

		/// <summary>
		/// Zeroing comes first because a same-sized Initialize reuses the array and would otherwise
		/// add onto old normals. Each triangle's unnormalized cross product, whose length grows
		/// with its area, is added to its three vertices, so larger triangles weigh more.
		/// Normalizing the sums then gives smoothed per-vertex normals.
		/// </summary>
		private void CalculateNormals(VertexMultitextured[] vertices, int[] indices)
		{
			for (int i = 0; i < vertices.Length; i++)
				vertices[i].Normal = new Vector3(0, 0, 0);

			for (int i = 0; i < indices.Length / 3; i++)
			{
				int index0		= indices[i * 3];
				int index1		= indices[i * 3 + 1];
				int index2		= indices[i * 3 + 2];

				Vector3 side0	= vertices[index0].Position - vertices[index2].Position;
				Vector3 side1	= vertices[index0].Position - vertices[index1].Position;

				Vector3 normal	= Vector3.Cross(side0, side1);

				vertices[index0].Normal += normal;
				vertices[index1].Normal += normal;
				vertices[index2].Normal += normal;
			}

			for (int i = 0; i < vertices.Length; i++)
				vertices[i].Normal.Normalize();
		}

		private void SetUpWaterVertices()
		{
			float waterHeight					= terrainParams.WaterHeight;

			// A two-triangle quad covering the grid, scaled by TerrainScale like the terrain.
			// Texture coordinates run 0..1 across it.
			waterVertices[0]			= new VertexPositionTexture(new Vector3(0, waterHeight, 0),				new Vector2(0, 1));
			waterVertices[2]			= new VertexPositionTexture(new Vector3(Width, waterHeight, -Length),	new Vector2(1, 0));
			waterVertices[1]			= new VertexPositionTexture(new Vector3(0, waterHeight, -Length),				new Vector2(0, 0));
			waterVertices[3]			= new VertexPositionTexture(new Vector3(0, waterHeight, 0),				new Vector2(0, 1));
			waterVertices[5]			= new VertexPositionTexture(new Vector3(Width, waterHeight, 0),	new Vector2(1, 1));
			waterVertices[4]			= new VertexPositionTexture(new Vector3(Width, waterHeight, -Length),	new Vector2(1, 0));

			// Re-uploaded on every Initialize, so a new WaterHeight or TerrainScale takes effect
			// there.
			waterVertexBuffer.SetData(waterVertices);

		}

		/// <summary>
		/// The reflection view must be built before the reflection pass uses it. Both offscreen
		/// passes run before the main terrain so that they have reset the render target and clip
		/// plane by then, and DrawWater passes the textures they produce to the effect.
		/// </summary>
		public override void Draw(View.Camera camera)
		{
			if (terrainParams.Water)
			{
				SetReflectionViewMatrix(camera);
				DrawRefractionMap(camera);
				DrawReflectionMap(camera);
			}

			DrawTerrain(camera, camera.View);

			if (terrainParams.Water)
			{
				DrawWater(camera);
			}
		}

		/// <summary>
		/// Mirrors the camera about the plane y = WaterHeight, mapping y to 2 * WaterHeight - y:
		/// with water at 5, a camera at height 12 becomes -2. The point one unit ahead is mirrored
		/// the same way, and up is rebuilt from the camera's right axis and the new view direction.
		/// </summary>
		private void SetReflectionViewMatrix(View.Camera camera)
		{
			Vector3 reflectionCameraPosition			= camera.Position;
			reflectionCameraPosition.Y					= -camera.Position.Y + terrainParams.WaterHeight * 2;

			Vector3 reflectionTarget					= camera.Position + camera.Forward;
			reflectionTarget.Y							= -reflectionTarget.Y + terrainParams.WaterHeight * 2;

			Vector3 reflectionCameraUp					= Vector3.Cross(camera.Right, (reflectionTarget - reflectionCameraPosition));
			reflectionViewMatrix							= Matrix.CreateLookAt(reflectionCameraPosition, reflectionTarget, reflectionCameraUp);
		}

		/// <summary>
		/// The view is a parameter so the main pass and the refraction and reflection passes share
		/// this routine; only the matrix differs.
		/// </summary>
		private void DrawTerrain(View.Camera camera, Matrix view)
		{
			GraphicsDevice device						= GameCore.Game.GraphicsDevice;

			effect.CurrentTechnique						= effect.Techniques["MultiTextured"];
			effect.Parameters["xTexture0"].SetValue(terrain0);
			effect.Parameters["xTexture1"].SetValue(terrain1);
			effect.Parameters["xTexture2"].SetValue(terrain2);
			effect.Parameters["xTexture3"].SetValue(terrain3);
			effect.Parameters["xWorld"].SetValue(FullTransform);
			effect.Parameters["xView"].SetValue(view);
			effect.Parameters["xProjection"].SetValue(camera.Projection);
			effect.Parameters["xEnableLighting"].SetValue(true);
			effect.Parameters["xAmbient"].SetValue(terrainParams.AmbientLight);
			effect.Parameters["xLightDirection"].SetValue(terrainParams.LightDirection);
			effect.Parameters["xTerrainTextureScale"].SetValue(terrainParams.TerrainTextureScale);

			effect.Begin();

			for (int i = 0; i < effect.CurrentTechnique.Passes.Count; ++i)
			{
				EffectPass pass		= effect.CurrentTechnique.Passes[i];

				pass.Begin();

				device.Vertices[0].SetSource(terrainVertexBuffer, 0, VertexMultitextured.SizeInBytes);
				device.Indices				= terrainIndexBuffer;
				device.VertexDeclaration	= terrainVertexDeclaration;

				// Counts come from the buffer sizes, giving width * length vertices and one
				// primitive for every three indices.
				int vertexCount				= terrainVertexBuffer.SizeInBytes / VertexMultitextured.SizeInBytes;
				int primitiveCount			= terrainIndexBuffer.SizeInBytes / (sizeof(int) * 3);

				device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, primitiveCount);

				pass.End();
			}

			effect.End();
		}

		/// <summary>
		/// The water uses the same world transform as the terrain, so the quad's corners line up
		/// with the centred grid.
		/// </summary>
		private void DrawWater(View.Camera camera)
		{
			GraphicsDevice device						= GameCore.Game.GraphicsDevice;

			effect.CurrentTechnique						= effect.Techniques["Water"];
			effect.Parameters["xWorld"].SetValue(FullTransform);
			effect.Parameters["xView"].SetValue(camera.View);
			effect.Parameters["xReflectionView"].SetValue(reflectionViewMatrix);
			effect.Parameters["xProjection"].SetValue(camera.Projection);
			effect.Parameters["xReflectionMap"].SetValue(reflectionMap);
			effect.Parameters["xRefractionMap"].SetValue(refractionMap);
			effect.Parameters["xWaterBumpMap"].SetValue(waterBumpMap);
			effect.Parameters["xWaveLength"].SetValue(terrainParams.WaveLength);
			effect.Parameters["xWaveHeight"].SetValue(terrainParams.WaveHeight);
			effect.Parameters["xCamPos"].SetValue(camera.Position);
			effect.Parameters["xTime"].SetValue((float)GameCore.GameTime.TotalGameTime.TotalSeconds);
			effect.Parameters["xWindForce"].SetValue(terrainParams.WindForce);
			effect.Parameters["xWindDirection"].SetValue(terrainParams.WindDirection);
			
			effect.Begin();

			for (int i = 0; i < effect.CurrentTechnique.Passes.Count; ++i)
			{
				EffectPass pass		= effect.CurrentTechnique.Passes[i];
				
				pass.Begin();
			

				device.Vertices[0].SetSource(waterVertexBuffer, 0, VertexPositionTexture.SizeInBytes);
				device.VertexDeclaration = waterVertexDeclaration;

				int vertexCount				= waterVertexBuffer.SizeInBytes / VertexPositionTexture.SizeInBytes;

				// Six vertices make two triangles.
				device.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);

				pass.End();
			}
			
			effect.End();
		}

		/// <summary>
		/// Builds the plane -y + height = 0 for a downward normal and negates it when clipSide is
		/// set. It then moves the plane into clip space with the inverse transpose of view times
		/// projection, the transform plane coefficients need, because the device applies clip
		/// planes there.
		/// </summary>
		private Plane CreatePlane(float height, Vector3 planeNormalDirection, Matrix currentViewMatrix, Matrix projectionMatrix, bool clipSide)
		{
			planeNormalDirection.Normalize();
			Vector4 planeCoeffs						= new Vector4(planeNormalDirection, height);

			if (clipSide)
			{
				planeCoeffs							*= -1;
			}

			Matrix worldViewProjection				= currentViewMatrix * projectionMatrix;
			Matrix inverseWorldViewProjection		= Matrix.Invert(worldViewProjection);
			inverseWorldViewProjection				= Matrix.Transpose(inverseWorldViewProjection);
			planeCoeffs								= Vector4.Transform(planeCoeffs, inverseWorldViewProjection);

			return new Plane(planeCoeffs);
		}

		private void DrawRefractionMap(View.Camera camera)
		{
			GraphicsDevice device						= GameCore.Game.GraphicsDevice;

			// The plane sits 1.5 units above the water, so the captured terrain reaches slightly
			// past the surface.
			Plane refractionPlane						= CreatePlane(terrainParams.WaterHeight + 1.5f, new Vector3(0, -1, 0), camera.View, camera.Projection, false);

			device.ClipPlanes[0].Plane					= refractionPlane;
			device.ClipPlanes[0].IsEnabled				= true;
			device.SetRenderTarget(0, refractionRenderTarget);

			device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);

			DrawTerrain(camera, camera.View);

			device.ClipPlanes[0].IsEnabled				= false;
			// The render target is unbound before GetTexture, so the texture is read from a target
			// that is no longer being drawn to.
			device.SetRenderTarget(0, null);
			refractionMap								= refractionRenderTarget.GetTexture();
		}

		private void DrawReflectionMap(View.Camera camera)
		{
			GraphicsDevice device						= GameCore.Game.GraphicsDevice;

			// The negated plane keeps the side opposite the refraction plane, with its boundary
			// 0.5 units below the water, and it is transformed with the mirrored view.
			Plane reflectionPlane						= CreatePlane(terrainParams.WaterHeight - 0.5f, new Vector3(0, -1, 0), reflectionViewMatrix, camera.Projection, true);

			device.ClipPlanes[0].Plane		= reflectionPlane;
			device.ClipPlanes[0].IsEnabled	= true;
			device.SetRenderTarget(0, reflectionRenderTarget);
			device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 0);

			// The terrain is drawn with the mirrored view, while the skybox is given the camera
			// itself.
			DrawTerrain(camera, reflectionViewMatrix);
			skybox.Draw(camera);

			device.ClipPlanes[0].IsEnabled	= false;
			device.SetRenderTarget(0, null);
			reflectionMap					= reflectionRenderTarget.GetTexture();
		}
	}
}
