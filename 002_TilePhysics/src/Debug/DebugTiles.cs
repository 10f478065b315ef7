/*
 * Wraps a DebugTilesMesh in a render item. Each constructor builds the mesh for the given world
 * and registers it, the World setter retargets that mesh, and every update rebuilds it before the
 * base update runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace TilePhysics.Debug
{
	public class DebugTiles : Quasar.RenderItem
	{
		private DebugTilesMesh debug;

		public DebugTiles( World world )
		{
			debug = new DebugTilesMesh( world );
			addMesh( debug );
		}

		public World World
		{
			set
			{
				debug.World = value;
			}
		}

		public DebugTiles( World world, System.Func <Vector2, Vector3> transformOp )
		{
			debug = new DebugTilesMesh( world, transformOp );
			addMesh( debug );
		}

		protected override void DoUpdate()
		{
			debug.updateMesh();
			base.DoUpdate();
		}
	}
}
