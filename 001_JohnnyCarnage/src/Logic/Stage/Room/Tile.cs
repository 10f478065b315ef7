/*
 * Links a room tile to its cell in the physics world. The constructor fetches the world tile, tags
 * it with this object, and sets its collision mode from the tile type.
 */
using Microsoft.Xna.Framework;
using TilePhysics;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Room
{
	class Tile
	{
		private TileTypes tileType;
		private Int2 tile;
		private Room room;
		private TilePhysics.Tile worldTile;

		public TileTypes TileType
		{
			get { return tileType; }
		}

		public Int2 Cell
		{
			get { return tile; }
		}

		public Tile(Room room, TileTypes tileType, Int2 tile)
		{
			this.room = room;
			this.tileType = tileType;
			this.tile = tile;

			this.worldTile = room.World.GetTile(tile);
			// The Tag lets code holding a physics tile get back to this room tile.
			worldTile.Tag = this;
			// Any tile type other than these three leaves the world tile's collision unchanged.
			switch (tileType)
			{
				case TileTypes.Platform:
					worldTile.Collision = TileCollision.Platform;
					break;
				case TileTypes.Block:
					worldTile.Collision = TileCollision.Impassable;
					break;
				case TileTypes.Empty:
					worldTile.Collision = TileCollision.Passable;
					break;
			}
		}
	}
}
