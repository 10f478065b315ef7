/*
 * Holds one grid cell's collision kind, which starts as Impassable, and a tag object for caller
 * data.
 */
namespace TilePhysics
{
	public class Tile
	{
		private TileCollision collision = TileCollision.Impassable;
		public TileCollision Collision
		{
			get
			{
				return collision;
			}
			set
			{
				collision = value;
			}
		}

		private object tag;
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
	}
}
