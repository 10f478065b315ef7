/*
 * Rebuilds a coloured debug overlay each frame into a fixed buffer of 4096 vertices. Tiles are
 * written first, one quad per cell coloured by collision kind, and then bodies, one quad each. A
 * 2D-to-3D transform maps every corner, and writing stops when fewer than six vertex slots remain.
 * Example: a 30x20 world uses 3600 vertices, which leaves room for 82 body quads.
 */
using System;

using Quasar;
using Quasar.Meshes.Generic;
using Quasar.Shaders;
using Quasar.Global.Vertex;
using Quasar.Global;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TilePhysics.Debug
{
	public class DebugTilesMesh : UserVertexMesh<VertexPositionColor>
	{
		private World world;
		private Func<Vector2, Vector3> transformOp;

		/// <summary>
		/// Default mapping when no transform is given: it puts the point on the z = 0 plane.
		/// </summary>
		private static Vector3 StandardTransform( Vector2 v )
		{
			return new Vector3( v, 0.0f );
		}

		public DebugTilesMesh( World world )
			: this( world, StandardTransform )
		{
		}

		public World World
		{
			set
			{
				world = value;
			}
		}

		public DebugTilesMesh( World world, Func<Vector2, Vector3> transformOp )
		{
			this.transformOp = transformOp;

			this.world = world;

			PrimitiveType = PrimitiveType.TriangleList;

			Materials.Add( new Material() );
			FirstMaterial.SetForcedAlpha( true );
			FirstMaterial.RenderPriority = Material.Priority.UI;

			shader = ShaderManager.Shaders[ "VertexColor" ];
			// Reserves 4096 vertices, so at most 682 six-vertex quads fit.
			initMesh( 1024 * 4 );
		}

		public void updateMesh()
		{
			// With no world, the mesh draws nothing but is still prepared, so an earlier frame's
			// geometry is not shown.
			if( world == null )
			{
				PrimitiveCount = 0;
				PrepareRender();
				return;
			}

			int it = 0;
			for( int x = 0; x < world.WorldSize.X && it + 6 <= 1024 * 4; x++ )
			{
				for( int y = 0; y < world.WorldSize.Y; y++ )
				{
					// The four corners of cell (x, y) are its integer grid corners scaled by
					// TileSize, so they line up with GetTileBounds.
					Vector2 bl = ( new Vector2( x, y ) + new Vector2( 0, 1 ) ) * world.TileSize;
					Vector2 tl = ( new Vector2( x, y ) + new Vector2( 1, 1 ) ) * world.TileSize;
					Vector2 tr = ( new Vector2( x, y ) + new Vector2( 1, 0 ) ) * world.TileSize;
					Vector2 br = ( new Vector2( x, y ) + new Vector2( 0, 0 ) ) * world.TileSize;

					Vector4 clr;
					switch( world.GetTileCollision( new Int2( x, y ) ) )
					{
						case TileCollision.Platform:
							clr = new Vector4( 1.0f, 0.5f, 0.5f, 1f );
							break;
						// Any collision kind other than Platform or Impassable is drawn with the
						// Passable grey.
						default:
						case TileCollision.Passable:
							clr = new Vector4( 0.8f, 0.8f, 0.8f, 1f );
							break;
						case TileCollision.Impassable:
							clr = new Vector4( 0.2f, 0.2f, 0.2f, 1f );
							break;
					}

					verticesBuffer[it + 0] = new VertexPositionColor( transformOp(bl), new Color( clr ) );
					verticesBuffer[it + 1] = new VertexPositionColor( transformOp(tl), new Color( clr ) );
					verticesBuffer[it + 2] = new VertexPositionColor( transformOp(tr), new Color( clr ) );

					// The second triangle is darkened to 80%, which makes the quad's diagonal
					// visible.
					verticesBuffer[it + 3] = new VertexPositionColor( transformOp(bl), new Color( clr * 0.8f ) );
					verticesBuffer[it + 4] = new VertexPositionColor( transformOp(tr), new Color( clr * 0.8f ) );
					verticesBuffer[it + 5] = new VertexPositionColor( transformOp(br), new Color( clr * 0.8f ) );

					it += 6;

					// This exits only the y loop; the x loop's own capacity test then ends tile
					// output.
					if( it + 6 > 1024 * 4 )
						break;
				}
			}

			int n = world.Bodies.Count;

			int i = 0;
			foreach( var b in world.Bodies )
			{
				// Bodies are only drawn while room remains after the tiles.
				if( it + 6 > 1024 * 4 )
					break;

				var bl = b.Position + new Vector2( -0.5f, 0.5f ) * b.Size;
				var tl = b.Position + new Vector2( 0.5f, 0.5f ) * b.Size;
				var tr = b.Position + new Vector2( 0.5f, -0.5f ) * b.Size;
				var br = b.Position + new Vector2( -0.5f, -0.5f ) * b.Size;


				// Hue is spread by index as i / n, so bodies get distinct colours. Disabled bodies
				// use half saturation, half value and half alpha.
				var rgb = GameMath.HSVtoRGB( new Vector3( (float)i / n, b.Enabled ? 1.0f : 0.5f, b.Enabled ? 1.0f : 0.5f ) );
				var clr = new Vector4( rgb, b.Enabled ? 1.0f : 0.5f );

				verticesBuffer[it + 0] = new VertexPositionColor( transformOp(bl), new Color( clr ) );
				verticesBuffer[it + 1] = new VertexPositionColor( transformOp(tl), new Color( clr ) );
				// Grounded bodies turn green at the two corners on the lower y side (tr and br),
				// giving a gradient across the quad.
				verticesBuffer[it + 2] = new VertexPositionColor( transformOp(tr), new Color( b.IsOnGround ? new Vector4( 0.0f, 1.0f, 0.0f, 1.0f ) : clr ) );

				verticesBuffer[it + 3] = new VertexPositionColor( transformOp(bl), new Color( clr ) );
				verticesBuffer[it + 4] = new VertexPositionColor( transformOp(tr), new Color( b.IsOnGround ? new Vector4( 0.0f, 1.0f, 0.0f, 1.0f ) : clr ) );
				verticesBuffer[it + 5] = new VertexPositionColor( transformOp(br), new Color( b.IsOnGround ? new Vector4( 0.0f, 1.0f, 0.0f, 1.0f ) : clr ) );

				it += 6;

				i++;
			}

			// it is always a multiple of 6, so it / 3 is the triangle count.
			PrimitiveCount = it / 3;
			PrepareRender();
		}
	}
}
