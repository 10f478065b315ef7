/*
 * Owns the tile grid, the bodies and the spatial hash. Step applies queued body removals, then
 * queued additions, updates each body's physics, and finally resolves collisions between bodies.
 */
using Quasar.GameUtils.Logic;
using Quasar.Global;


using Microsoft.Xna.Framework;

namespace TilePhysics
{
	public class World
	{
		private Tile[,] tiles;
		private Int2 worldSize;
		private Vector2 tileSize;

		private EntityHash entityHash;

		public Int2 WorldSize
		{
			get{
				return worldSize;
			}
		}
		
		public Vector2 TileSize
		{
			get
			{
				return tileSize;
			}
		}

		private LazyList<Body> bodies = new LazyList<Body>();
		public LazyList<Body> Bodies
		{
			get
			{
				return bodies;
			}
		}

		/// <summary>
		/// Ids start at 1 and increase by one per call.
		/// </summary>
		private int nextBodyId = 1;

		public int GetNextBodyId()
		{
			return nextBodyId++;
		}

		public World( Int2 worldSize, Vector2 tileSize )
		{
			this.worldSize = worldSize;
			this.tileSize = tileSize;

			tiles = new Tile[worldSize.X, worldSize.Y];
			for( int i = 0; i < worldSize.X; i++ )
			{
				for( int j = 0; j < worldSize.Y; j++ )
				{
					tiles[i, j] = new Tile();
				}
			}

			entityHash = new EntityHash( this );
		}

		public Tile GetTile( Int2 tile )
		{
			if( !GameMath.Between( 0, worldSize.X - 1, tile.X ) || !GameMath.Between( 0, worldSize.Y - 1, tile.Y ))
			{
				return null;
			}

			return tiles[tile.X, tile.Y];
		}

		public RectangleF GetTileBounds( Int2 tile )
		{
			// Tile (2, 3) with tileSize 16 gives centre (40, 56) and size 16.
			return new RectangleF( ((Vector2)tile + new Vector2( 0.5f )) * tileSize, tileSize );
		}

		public TileCollision GetTileCollision( Int2 tile )
		{
			// Coordinates outside the grid report Impassable, so the world's edges act as solid
			// walls.
			if( tile.X < 0 || tile.X >= worldSize.X )
			{
				return TileCollision.Impassable;
			}
			if( tile.Y < 0 || tile.Y >= worldSize.Y )
			{
				return TileCollision.Impassable;
			}

			return tiles[tile.X, tile.Y].Collision;
		}

		public void Step( float time )
		{
			// Queued changes are applied only here, so the list stays unchanged while the loop
			// below runs.
			bodies.RemovePending();
			bodies.AddPending();

			foreach( var b in bodies )
			{
				b.UpdatePhysics( time );
			}

			entityHash.CheckBodyCollisions();
		}

		public void RemoveBody( Body b )
		{
			bodies.RemoveLater( b );
		}

		public void AddBody( Body b )
		{
			bodies.AddLater( b );
		}
	}
}
