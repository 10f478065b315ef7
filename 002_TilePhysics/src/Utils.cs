/*
 * Maps a tile side to its outward unit normal, with y increasing upward. Top, and any value not
 * otherwise matched, gives (0, 1).
 */
using Microsoft.Xna.Framework;

namespace TilePhysics
{
	public static class Utils
	{
		public static Vector2 GetSideNormal( TileSide side )
		{
			switch( side )
			{
				case TileSide.Bottom:
					return new Vector2( 0.0f, -1.0f );
				case TileSide.Left:
					return new Vector2( -1.0f, 0.0f );
				case TileSide.Right:
					return new Vector2( 1.0f, 0.0f );
				case TileSide.Top:
				default:
					return new Vector2( 0.0f, 1.0f );
			}
		}
	}
}
