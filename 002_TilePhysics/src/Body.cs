/*
 * Moves an axis-aligned box body through a tile grid, resolving tile contacts one axis at a time
 * and tracking which tiles and bodies it touches from step to step. Each UpdatePhysics call
 * rotates the body-contact lists and then runs CheckCollisions. CheckCollisions moves along X
 * first, then along Y from the X-corrected bounds, clamping the leading edge against solid tiles.
 * Tile contacts are kept in current and previous lists so OnTileCollision fires only for a
 * tile-side pair that was not touched in the step before, and Collide does the same for bodies
 * with OnBodyCollision. Collision categories are bit masks that CanCollide checks in both
 * directions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Microsoft.Xna.Framework.Graphics;

namespace TilePhysics
{
    public class Body
    {
        /// <summary>
        /// Identifies one contact by the tile and the face of that tile that was hit; equality
        /// compares both fields.
        /// </summary>
        public struct TileCollisionPair
        {
            public Tile Tile;
            public TileSide Side;

            public TileCollisionPair(Tile tile, TileSide side)
            {
                this.Tile = tile;
                Side = side;
            }

            public static bool operator ==(TileCollisionPair left, TileCollisionPair right)
            {
                return left.Tile == right.Tile && left.Side == right.Side;
            }

            public static bool operator !=(TileCollisionPair left, TileCollisionPair right)
            {
                return left.Tile != right.Tile || left.Side != right.Side;
            }
        }

        private bool enabled = true;
        private World world;
        /// <summary>
        /// Distance actually travelled on each axis in the last CheckCollisions, after clamping
        /// against tiles; zero before the first step.
        /// </summary>
        private Vector2 lastShift = Vector2.Zero;
        private object tag;
        /// <summary>
        /// Bodies accepted by Collide since the last UpdatePhysics, and the set from the step
        /// before; UpdatePhysics swaps the two so neither list is reallocated.
        /// </summary>
        private List<Body> collidingBodies = new List<Body>(2);
        private List<Body> previouslyCollidingBodies = new List<Body>(2);
        /// <summary>
        /// Tile contacts found by the latest CheckCollisions and by the one before it, compared so
        /// that OnTileCollision fires only on new contacts.
        /// </summary>
        private List<TileCollisionPair> collidingTiles = new List<TileCollisionPair>();
        private List<TileCollisionPair> previouslyCollidingTiles = new List<TileCollisionPair>();
        private bool ignoreTileCollisions;
        private int id;
        private Vector2 position;
        private Vector2 linearVelocity;
        private Vector2 size;
        private bool isOnGround;
        
        public World World
        {
            get
            {
                return world;
            }
        }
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
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Only the change from disabled to enabled clears the contact lists, so every tile
                // and body touched after re-enabling counts as new and raises its event again.
                if (!enabled)
                {
                    if (value)
                        ClearCollisions();
                }
                enabled = value;
            }
        }
        public bool IgnoreTileCollisions
        {
            get
            {
                return ignoreTileCollisions;
            }
            set
            {
                ignoreTileCollisions = value;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// The id is taken from the world before the body is registered, and the position starts at
        /// zero.
        /// </summary>
        public Body(World world, Vector2 size)
        {
            this.world = world;
            id = world.GetNextBodyId();
            this.size = size;
            world.AddBody(this);
        }
        
        public Vector2 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        public Vector2 LinearVelocity
        {
            get
            {
                return linearVelocity;
            }
            set
            {
                linearVelocity = value;
            }
        }
        public Vector2 Size
        {
            get
            {
                return size;
            }
        }
        public bool IsOnGround
        {
            get
            {
                return isOnGround;
            }
        }
        /// <summary>
        /// Position is the centre of the box: position (10, 10) with size (4, 2) gives bounds from
        /// (8, 9) to (12, 11).
        /// </summary>
        public Vector2 MinBound
        {
            get
            {
                return new Vector2(position.X - size.X * 0.5f, position.Y - size.Y * 0.5f);
            }
        }
        public Vector2 MaxBound
        {
            get
            {
                return new Vector2(position.X + size.X * 0.5f, position.Y + size.Y * 0.5f);
            }
        }
        public Vector2 LastShift
        {
            get
            {
                return lastShift;
            }
        }
        public RectangleF BoundingRectangle
        {
            get
            {
                return new RectangleF(position, size);
            }
        }
        /// <summary>
        /// Area covering the box before and after the last move: the centre is moved back by half
        /// of LastShift and the size grows by its absolute value on each axis.
        /// </summary>
        public RectangleF ShiftBoundingRectangle
        {
            get
            {
                return new RectangleF(position - lastShift * 0.5f, size + GameMath.VectorAbs(ref lastShift));
            }
        }

        /// <summary>
        /// Raised by CheckCollisions with the body, the tile and the tile face hit, once for each
        /// contact that was absent in the previous step.
        /// </summary>
        public event Action<Body, Tile, TileSide> OnTileCollision;
        /// <summary>
        /// Asked by Collide about a body not touched in the previous step; returning false keeps
        /// that body out of the current contacts.
        /// </summary>
        public event Func<Body, Body, bool> OnBodyCollision;

        /// <summary>
        /// Internal physics update
        /// </summary>
        public void UpdatePhysics(float time)
        {
            // A disabled body neither moves nor updates its contact lists.
            if (!enabled)
                return;

            // The current list becomes the previous one, and the old previous list is emptied for
            // reuse as the new current list.
            List<Body> tmp = collidingBodies;
            collidingBodies = previouslyCollidingBodies;
            previouslyCollidingBodies = tmp;
            collidingBodies.Clear();

            CheckCollisions(time);
        }

        /// <summary>
        /// returns all the tiles which are on a given side
        /// </summary>
        public void GetCollidingTiles(TileSide side, List<Tile> tiles)
        {
            // The caller's list is cleared first, so it holds only matches from the latest
            // CheckCollisions.
            tiles.Clear();
            foreach (TileCollisionPair pair in collidingTiles)
            {
                if (pair.Side == side)
                    tiles.Add(pair.Tile);
            }
        }

        public bool DisablePlatformCollisions
        {
            get { return disablePlatformCollisions; }
            set { disablePlatformCollisions = value; }
        }

        private void ClearCollisions()
        {
            collidingTiles.Clear();
            previouslyCollidingTiles.Clear();
            collidingBodies.Clear();
            previouslyCollidingBodies.Clear();
        }

        /// <summary>
        /// Velocity times time is the wanted move; position changes only by what is left of it
        /// after clamping against tiles.
        /// </summary>
        private void CheckCollisions(float time)
        {
            // store previously colliding tiles
            previouslyCollidingTiles.Clear();
            // The pairs are copied into previouslyCollidingTiles, which then serves as the
            // reference for deciding which contacts are new this step.
            foreach (TileCollisionPair pair in collidingTiles)
                previouslyCollidingTiles.Add(pair);
            
            collidingTiles.Clear();

            RectangleF bounds = BoundingRectangle; 
            Vector2 tileSize = world.TileSize;
            // Reset every step; only a clipped downward move in the Y pass sets it again.
            isOnGround = false;


            #region x collisions
            

            // This determines if we're going left or right, so that we can check the correct tiles.
            int dir = linearVelocity.X > 0 ? 1 : -1;

            // Calculate and check the edge that is the direction of travel
            float side = linearVelocity.X > 0 ? bounds.Right : bounds.Left;
            // Example with tile width 16: a right edge at 30, an X velocity of 100 and a time of
            // 0.1 give newSide 40, so columns 1 and 2 are scanned. A zero velocity counts as
            // leftward, and the scan then covers only the column under the left edge.
            float newSide = side + linearVelocity.X * time;

            if (!ignoreTileCollisions)
            {
                // These are the columns holding the current and the target leading edge. The loop
                // below visits every column between them inclusive, stepping by dir.
                int tileWideX = (int)Math.Floor(side / tileSize.X); 
                int newTileWideX = (int)Math.Floor(newSide / tileSize.X); 
                // Calculate range of Ys in which to check for collisions
                int yTileStart = (int)Math.Floor(bounds.Bottom / tileSize.Y);
                // Rows overlapped by the box, treating Top as the larger Y edge; subtracting one
                // after Ceiling keeps a box whose top lies exactly on a tile boundary out of the
                // row above. Bottom 0 and top 32 with tile height 16 give rows 0 and 1.
                int yTileEnd = (int)Math.Ceiling(bounds.Top / tileSize.Y) - 1;


                for (int x = tileWideX; x != newTileWideX + dir; x += dir)
                {
                    // Snapshot of the target edge before this column, used after the inner loop to
                    // stop at the first column that clipped the move.
                    float oldNewSide = newSide;
                    for (int y = yTileStart; y <= yTileEnd; y++)
                    {
                        TileCollision tileCollision = world.GetTileCollision(new Int2(x, y));
                        // Platforms never block horizontal movement.
                        if (tileCollision == TileCollision.Passable || tileCollision == TileCollision.Platform)
                            continue;
                        RectangleF rec = world.GetTileBounds(new Int2(x,y));

                        // Determine how far the player can move in this
                        // direction.
                        float newPos = newSide;
                        // Limits the target edge by the tile's near face, its left face when
                        // moving right and its right face when moving left.
                        if (dir == 1)
                            newSide = GameMath.Clamp(side, newSide, rec.Left);
                        else
                            newSide = GameMath.Clamp(newSide, side, rec.Right);
                        // A contact is recorded only when this tile actually shortened the move.
                        bool col = newSide != newPos;
                        if (col) {
                            Tile t = world.GetTile(new Int2(x, y));
                            // A solid cell without a Tile object still stops the body but produces
                            // no contact or event.
                            if (t != null)
                            {
                                TileSide s = dir > 0 ? TileSide.Left : TileSide.Right;
                                TileCollisionPair pair = new TileCollisionPair(t, s);
                                // Keeps each pair once in the current list, and raises the event
                                // only for pairs that were not in the previous step's list.
                                if (!ContainsCollidingTile(collidingTiles, pair))
                                {
                                    collidingTiles.Add(pair);
                                    if (OnTileCollision != null && !ContainsCollidingTile(previouslyCollidingTiles, pair))
                                    {
                                        OnTileCollision(this, t, s);
                                    }
                                }
                            }
                        }
                    }
                    // if we've been shortened at all, we complete
                    if (oldNewSide != newSide)
                        break;
                }
            }
            // LastShift records the clamped move, and the centre is placed half a width behind the
            // new leading edge.
            lastShift.X = newSide - side;
            position.X = newSide - dir * size.X * 0.5f;


            #endregion

            // Bounds are refreshed so the Y pass starts from the X position just resolved.
            bounds = BoundingRectangle;
            // Perform the same calculations for the vertical edges
            dir = linearVelocity.Y > 0 ? 1 : -1;

            // Moving up (positive Y) leads with Top and stops at a tile's Bottom; moving down
            // leads with Bottom and stops at a tile's Top.
            side = linearVelocity.Y > 0 ? bounds.Top : bounds.Bottom;
            newSide = side + linearVelocity.Y * time;

            #region y collisions

            if (!ignoreTileCollisions)
            {
                int tileWideY = (int)Math.Floor(side / tileSize.Y); 
                int newTileWideY = (int)Math.Floor(newSide / tileSize.Y); 
                int xTileStart = (int)Math.Floor(bounds.Left / tileSize.X);
                int xTileEnd = (int)Math.Ceiling(bounds.Right / tileSize.X) - 1;

                // Target edge before any row is checked, compared at the end to detect whether the
                // vertical move was clipped at all.
                float oldNewSide = newSide;
                for (int y = tileWideY; y != newTileWideY + dir; y += dir)
                {
                    float oldNewY = newSide;
                    for (int x = xTileStart; x <= xTileEnd; x++)
                    {
                        TileCollision tileCollision = world.GetTileCollision(new Int2(x, y));
                        if (tileCollision == TileCollision.Passable)
                            continue;
                        // Platform tiles are skipped when platform collisions are disabled or when
                        // their top is above the body's bottom. A body below or inside a platform
                        // therefore passes through it, and only a body at or above its top is
                        // stopped.
                        RectangleF rec = world.GetTileBounds(new Int2(x, y));

                        // platform handling
                        if (tileCollision == TileCollision.Platform)
                        {
                            // disable platform collisions
                            if (disablePlatformCollisions)
                                continue;
                            // don't collide with platforms starting from getting under/in them
                            if (rec.Top > bounds.Bottom)
                                continue;
                        }
                        

                        // Determine how far the player can move in this direction.
                        float newPos = newSide;
                        // Same clamping as the X pass, against the tile's bottom face when rising
                        // and its top face when falling.
                        if (dir == 1)
                            newSide = GameMath.Clamp(side, newSide, rec.Bottom);
                        else
                            newSide = GameMath.Clamp(newSide, side, rec.Top);
                        bool col = newSide != newPos;
                        if (col) {
                            Tile t = world.GetTile(new Int2(x, y));
                            if (t != null)
                            {
                                TileSide s = dir > 0 ? TileSide.Bottom : TileSide.Top;

                                TileCollisionPair pair = new TileCollisionPair(t, s);
                                if (!ContainsCollidingTile(collidingTiles, pair))
                                {
                                    collidingTiles.Add(pair);
                                    if (OnTileCollision != null && !ContainsCollidingTile(previouslyCollidingTiles, pair))
                                    {
                                        OnTileCollision(this, t, dir > 0 ? TileSide.Bottom : TileSide.Top);
                                    }
                                }
                            }
                        }
                    }
                    // if we've been shortened at all, we complete
                    if (oldNewY != newSide)
                        break;
                }

                // The body is grounded only when a downward move was cut short by a tile; with
                // tile collisions ignored it stays false.
                if (oldNewSide != newSide && dir < 0)
                    isOnGround = true;
            }


            
            #endregion

            // As on X, the vertical position follows the clamped leading edge.
            lastShift.Y = newSide - side;
            position.Y = newSide - dir * size.Y * 0.5f;
        }



        /// <summary>
        /// Linear search using the pair's == operator, which matches on both tile and side.
        /// </summary>
        private static bool ContainsCollidingTile(List<TileCollisionPair> list, TileCollisionPair pair)
        {
            foreach (TileCollisionPair p in list)
            {
                if (p == pair)
                    return true;
            }
            return false;
        }


        private Category collisionCategories = Category.Cat1;
        private bool disablePlatformCollisions;
        private Category collideWith = Category.All;

        /// <summary>
        /// Determine what categories this Body belongs to.
        /// </summary>
        /// <value>The collision categories.</value>
        public Category CollisionCategories
        {
            get { return collisionCategories; }
            set
            {
                collisionCategories = value;
            }
        }

        /// <summary>
        /// Determine with what categories this Body can collide with.
        /// </summary>
        /// <value>The collide with.</value>
        public Category CollideWith
        {
            get
            {
                return collideWith;
            }
            set
            {
                collideWith = value;
            }
        }

        /// <summary>
        /// Both directions must agree: each body's collide-with mask has to share at least one bit
        /// with the other body's categories.
        /// </summary>
        public bool CanCollide(Body body)
        {
            return (collideWith & body.collisionCategories) != 0 && (collisionCategories & body.collideWith) != 0;
        }

        public bool Collide(Body body)
        {
            bool ret;
            // A body already touched in the previous step is accepted without asking
            // OnBodyCollision again; with no handler, every body is accepted.
            if (!previouslyCollidingBodies.Contains(body))
            {
                if (OnBodyCollision != null)
                    ret = OnBodyCollision(this, body);
                else
                    ret = true;
            }
            else
                ret = true;

            // Accepted bodies join the current list, which decides in the next step whether the
            // callback runs.
            if (ret)
                collidingBodies.Add(body);
            
            return ret;
        }
    }
}
