/*
 * Finds overlapping pairs of enabled bodies with a uniform grid hash whose cells are one tile in
 * size. CheckBodyCollisions first refills the buckets from the world's body list, then tests each
 * pair that shares a bucket. A pair seen in several cells is tested once per pass. PairID packs
 * two ints into one long key for both cells and pairs, and RectangleF is a centre-and-size box
 * whose overlap tests drive the collision calls.
 */
using System;
using System.Collections.Generic;
using Quasar;
using Quasar.Global;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TilePhysics
{
	class EntityHash
	{
		/// <summary>
		/// Buckets persist across passes and are emptied rather than removed, so their lists are
		/// reused.
		/// </summary>
		private Dictionary<long, List<Body>> hash;
		private Vector2 CellSize;
		private Vector2 CellSizeInv;

		/// <summary>
		/// Pair keys already tested during the current pass.
		/// </summary>
		private Dictionary<long, bool> checkedCollisions = new Dictionary<long, bool>();

		private World world;

		public EntityHash( World world )
		{
			CellSize = world.TileSize;
			CellSizeInv = Vector2.One / world.TileSize;
			hash = new Dictionary<long, List<Body>>( 1024 );
			this.world = world;
		}

		public void CheckBodyCollisions()
		{
			FillHash();
			CheckCollisions();
		}

		private void CheckCollisions()
		{
			checkedCollisions.Clear();

			foreach( var bodies in hash.Values )
			{
				int n = bodies.Count;
				for( int i = 0; i < n - 1; i++ )
				{
					Body b1 = bodies[i];
					for( int j = i + 1; j < n; j++ )
					{
						Body b2 = bodies[j];

						// The key does not depend on order, so (b1, b2) and (b2, a) pairs match.
						long pairId = PairID.GetId( b1.Id, b2.Id );

						if( !checkedCollisions.ContainsKey( pairId ) )
						{
							checkedCollisions.Add( pairId, true );
							CheckBodyCollision( b1, b2 );
						}
					}
				}
			}
		}

		private void CheckBodyCollision( Body body1, Body body2 )
		{
			if( body1.CanCollide( body2 ) )
			{
				var rect1 = body1.ShiftBoundingRectangle;
				var rect2 = body2.ShiftBoundingRectangle;
				// The comparisons are strict, so boxes whose edges merely touch count as
				// intersecting.
				if( rect1.Intersects( ref rect2 ) )
				{
					// Each body is told about the other, so both can respond.
					body1.Collide( body2 );
					body2.Collide( body1 );
				}
			}
		}

		private void AddBody( Body body )
		{
			var bRect = body.ShiftBoundingRectangle;
			// The float-to-int cast truncates. Example: with tile size 16, Left = 20 and Right =
			// 40 give x0 = 1 and x1 = 2, so the body goes into two columns.
			int x0 = (int)(bRect.Left * CellSizeInv.X);
			int x1 = (int)(bRect.Right * CellSizeInv.X);
			int y0 = (int)(bRect.Bottom * CellSizeInv.Y);
			int y1 = (int)(bRect.Top * CellSizeInv.Y);

			for( int i = x0; i <= x1; i++ )
				for( int j = y0; j <= y1; j++ )
				{
					long hashKey = PairID.GetHash( i, j );
					List<Body> bodiesInKey;
					if( !hash.TryGetValue( hashKey, out bodiesInKey ) )
					{
						bodiesInKey = new List<Body>( 4 );
						hash.Add( hashKey, bodiesInKey );
					}
					bodiesInKey.Add( body);
				}
		}

		private void FillHash()
		{
			// Empty buckets stay in the dictionary. CheckCollisions skips them because its loop
			// needs at least two bodies.
			foreach( var hashKeyValue in hash.Values )
			{
				hashKeyValue.Clear();
			}

			foreach( var b in world.Bodies )
			{
				// Disabled bodies never enter the hash, so they never collide.
				if( b.Enabled )
				{
					AddBody( b );
				}
			}
		}
	}


	/// <summary>
	/// ID shares its eight bytes with lowID and highID, so writing the two ints and reading ID
	/// packs them into one long.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Explicit )]
	public struct PairID
	{
		[System.Runtime.InteropServices.FieldOffset( 0 )]
		long ID;

		[System.Runtime.InteropServices.FieldOffset( 0 )]
		int lowID;

		[System.Runtime.InteropServices.FieldOffset( 4 )]
		int highID;

		public static long GetId( int id1, int id2 )
		{
			PairID cid;
			// ID is assigned so the compiler treats it as definitely assigned before it is read.
			// The two int writes then overwrite it.
			cid.ID = 0L;
			// The smaller id always goes into lowID, so both argument orders give the same key.
			if( id1 > id2 )
			{
				cid.lowID = id2;
				cid.highID = id1;
			}
			else
			{
				cid.lowID = id1;
				cid.highID = id2;
			}
			return cid.ID;
		}

		/// <summary>
		/// Unlike GetId this does not sort, so cell (1, 2) and cell (2, 1) get different keys.
		/// </summary>
		public static long GetHash( int value1, int value2)
		{
			PairID cid;
			cid.ID = 0L;
			cid.lowID = value1;
			cid.highID = value2;
			return cid.ID;
		}

		/// <summary>
		/// Reverses the packing. For a GetId key, id1 is the smaller id.
		/// </summary>
		public static void GetIds( long id, out int id1, out int id2 )
		{
			PairID cid;
			cid.lowID = 0;
			cid.highID = 0;
			cid.ID = id;
			id1 = cid.lowID;
			id2 = cid.highID;
		}
	}


	/// <summary>
	/// Position is the centre, not a corner; the edge properties add or subtract half of Size.
	/// </summary>
	public struct RectangleF
	{
		public Vector2 Position;
		public Vector2 Size;

		public float X
		{
			get
			{
				return Position.X;
			}
		}
		public float Y
		{
			get
			{
				return Position.Y;
			}
		}

		public float Width
		{
			get
			{
				return Size.X;
			}
		}
		public float Height
		{
			get
			{
				return Size.Y;
			}
		}

		public float Left
		{
			get
			{
				return Position.X - Size.X * 0.5f;
			}
		}
		public float Right
		{
			get
			{
				return Position.X + Size.X * 0.5f;
			}
		}
		public float Bottom
		{
			get
			{
				return Position.Y - Size.Y * 0.5f;
			}
		}
		public float Top
		{
			get
			{
				return Position.Y + Size.Y * 0.5f;
			}
		}

		public RectangleF( Vector2 center, Vector2 Size )
		{
			Position = center;
			this.Size = Size;
		}

		/// <summary>
		/// Same test as the by-value overload; passing by ref avoids copying the struct.
		/// </summary>
		public bool Intersects( ref RectangleF b )
		{
			var thisTR = Position + Size * 0.5f;
			var thisBL = Position - Size * 0.5f;

			var otherTR = b.Position + b.Size * 0.5f;
			var otherBL = b.Position - b.Size * 0.5f;

			if( thisTR.X < otherBL.X || thisTR.Y < otherBL.Y || thisBL.X > otherTR.X || thisBL.Y > otherTR.Y )
			{
				return false;
			}
			return true;
		}

		public bool Intersects( RectangleF b )
		{
			var thisTR = Position + Size * 0.5f;
			var thisBL = Position - Size * 0.5f;

			var otherTR = b.Position + b.Size * 0.5f;
			var otherBL = b.Position - b.Size * 0.5f;

			if( thisTR.X < otherBL.X || thisTR.Y < otherBL.Y || thisBL.X > otherTR.X || thisBL.Y > otherTR.Y )
			{
				return false;
			}
			return true;
		}

		public static bool operator ==( RectangleF a, RectangleF b )
		{
			if( a.Position == b.Position && a.Size == b.Size )
				return true;
			else
				return false;
		}

		public static bool operator !=( RectangleF a, RectangleF b )
		{
			if( a.Position != b.Position || a.Size != b.Size )
				return true;
			else
				return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals( object obj )
		{
			return base.Equals( obj );
		}
	}

	public static class RectangleExtensions
	{
		/// <summary>
		/// Returns the signed overlap needed to push A out of B, or zero when they only touch or
		/// are apart. Example: A at (0,0) and B at (1.5,0), both of size (2,2): distanceX = -1.5,
		/// so depthX = -2 + 1.5 = -0.5; distanceY = 0, so depthY = -2.
		/// </summary>
		public static Vector2 GetIntersectionDepth( this RectangleF rectA, RectangleF rectB )
		{
			// Calculate half sizes.
			float halfWidthA = rectA.Width / 2.0f;
			float halfHeightA = rectA.Height / 2.0f;
			float halfWidthB = rectB.Width / 2.0f;
			float halfHeightB = rectB.Height / 2.0f;
			
			var cA = rectA.Position;
			var cB = rectB.Position;

			float distanceX = (cA.X - cB.X);
			float distanceY = (cA.Y - cB.Y);

			float minDistanceX = halfWidthA + halfWidthB;
			float minDistanceY = halfHeightA + halfHeightB;

			if( System.Math.Abs( distanceX ) >= minDistanceX ||
			   System.Math.Abs( distanceY ) >= minDistanceY )
			{
				return Vector2.Zero;
			}

			float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
			float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;

			return new Vector2( depthX, depthY );
		}

		/// <summary>
		/// The centre point of the lower-y edge.
		/// </summary>
		public static Vector2 GetBottomCenter( this RectangleF rect )
		{
			return new Vector2( rect.X, rect.Bottom );
		}
	}
}
