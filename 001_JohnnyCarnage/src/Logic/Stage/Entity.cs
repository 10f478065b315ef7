/*
 * Base for anything in a room that has a physics body, and owner of that body's lifetime. The body
 * is made in InitPhysics when a room is given, replaced by ChangeRoom and removed from the world
 * by Dispose. Members that check for a null body cope with its absence; the others do not. Each
 * Update rebuilds the body's velocity from the desired speed set by behaviors, a fall speed that
 * grows while off the ground, and a decaying impulse speed when impulses are accepted.
 */
using System;
using System.Collections.Generic;
using Quasar;
using Quasar.Global;
using Microsoft.Xna.Framework;
using TilePhysics;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage
{
    abstract class Entity : IDisposable
    {
        /// <summary>
        /// Shared counter: ids start at 1 and rise by one for each entity created.
        /// </summary>
        private static int NextId = 1;

        private Vector2 size;

        private int id;
        private bool isFlying;
        protected bool affectedByGravity = true;
        protected Body entityBody;
        private Room.Room room;

        /// <summary>
        /// Target velocity set through SetDesiredSpeed; for entities affected by gravity, Update
        /// overwrites its Y part.
        /// </summary>
        protected Vector2 desiredSpeed;
        /// <summary>
        /// Accumulated knockback velocity, added on top of desiredSpeed and decayed on each update.
        /// </summary>
        protected Vector2 impulseSpeed;

        protected bool receiveImpulses = false;

        private List<TilePhysics.Tile> tempTileList = new List<TilePhysics.Tile>();
        private float mass;

        /// <summary>
        /// Current fall speed and the time the entity left the ground; a leaveGroundTime of 0 means
        /// grounded or not yet counted.
        /// </summary>
        protected float gravitySpeed;
        protected long leaveGroundTime;

        /// <summary>
        /// Creates a new entity
        /// </summary>
        /// <param name="room">Room</param>
        /// <param name="size">Size</param>
        /// <param name="mass">Mass</param>
        public Entity(Room.Room room, Vector2 size, float mass)
        {
            id = NextId++;
            this.room = room;
            this.size = size;
            this.mass = mass;

            // Without a room no body is created. Position then returns zero and Enabled false, but
            // members that use the body directly throw.
            if (room != null)
            {
                InitPhysics(room.World, size);
            }
        }

        public bool IsTouching(Entity entity)
        {
            return this.Body.BoundingRectangle.Intersects(entity.Body.BoundingRectangle);
        }

        public Vector2 Size { get { return size; } }

  
        /// <summary>
        /// The id of entity
        /// </summary>
        public int Id
        {
            get 
            {
                return id;
            }
        }

        public bool IsFlying
        {
            get
            {
                return isFlying;
            }
            protected set
            {
                isFlying = value;
                // The flag is mirrored onto the body as DisablePlatformCollisions.
                entityBody.DisablePlatformCollisions = isFlying;
            }
        }

        /// <summary>
        /// Creates the entity physics body
        /// </summary>
        /// <param name="radius">Entity radius</param>
        protected virtual void InitPhysics(World world, Vector2 radius)
        {
            // Virtual and called from the constructor, so an override runs before the derived
            // constructor body; GoalItem relies on this to subscribe to collisions.
            entityBody = new Body(world, radius);
            entityBody.Tag = this;
            leaveGroundTime = 0;
            gravitySpeed = 10;
            // Gravity state restarts as if the entity had just landed, with a downward start
            // velocity of 10 (negative Y is down).
            entityBody.LinearVelocity = new Vector2(0, -10.0f);
        }

        /// <summary>
        /// Is the entity standing on a platform. If it is not touching 
        /// any tile, it will return false.
        /// </summary>
        public bool IsStandingOnPlatform
        {
            get
            {
                // tempTileList is reused across calls and is filled here with the tiles touched on
                // the top side.
                entityBody.GetCollidingTiles(TileSide.Top, tempTileList);

                // No touched tile means nothing is stood on. A mix of platform and other tiles
                // also gives false.
                if (tempTileList.Count == 0)
                {
                    return false;
                }


                foreach (TilePhysics.Tile tile in tempTileList)
                {
                    if (tile.Collision != TileCollision.Platform)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Entity physics body
        /// </summary>
        public Body Body { get { return entityBody; } }

        /// <summary>
        /// Gets or sets if the body is enabled or not
        /// </summary>
        public bool Enabled
        {
            get
            {
                return entityBody != null && entityBody.Enabled;
            }
            set
            {
                SetEnabled(value);
            }
        }

        public Room.Room Room { get { return room; } }

        protected void ChangeRoom(Room.Room room)
        {
            if (this.room != null)
            {
                // The old body is removed from the old world and a new one is made in the new room
                // with InitPhysics defaults, so position is not carried over. room must not be
                // null.
                this.room.World.RemoveBody(entityBody);
                entityBody = null;
            }

            this.room = room;
            InitPhysics(room.World, size);
        }
        /// <summary>
        /// Gets the current speed of the entity
        /// </summary>
        public Vector2 Speed
        {
            // Read from the body, not from desiredSpeed.
            get { return entityBody.LinearVelocity; }
        }

        /// <summary>
        /// Is it moving?
        /// </summary>
        public bool Moving
        {
            get
            {
                return !GameMath.ZeroLength( entityBody.LinearVelocity);
            }
        }

        /// <summary>
        /// Gets the entity position
        /// </summary>
        public Vector2 Position
        {
            get
            {
                if (entityBody == null)
                {
                    return Vector2.Zero;
                }
                return entityBody.Position;
            }
        }

        public void SetPosition(Vector2 position)
        {
            entityBody.Position = position;
        }

        /// <summary>
        /// Applies an impulse to the entity, that it can affect the direction 
        /// and speed of the entity (for example, to simulate that the
        /// entity is punched)
        /// </summary>
        /// <param name="impulse">Impulse vector</param>
        public void ApplyImpulse(Vector2 impulse)
        {
            // Ignored unless receiveImpulses is set. The impulse is divided by mass, so (20, 0) on
            // a mass of 2 adds (10, 0) to impulseSpeed.
            if (receiveImpulses)
            {
                impulseSpeed += impulse / mass;
            }
        }

        /// <summary>
        /// Enables or disables the entity
        /// </summary>
        /// <param name="value">Enabled value</param>
        protected virtual void SetEnabled(bool value)
        {
            // No-op without a body or when the state already matches.
            if (entityBody == null)
            {
                return;
            }

            if (Enabled == value)
            {
                return;
            }

            entityBody.Enabled = value;
        }

        public Vector3 WorldPosition
        {
            get { return GameGlobals.WorldPosition(Position); }
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
            // The body reference is cleared even when no removal happened, so Position reads zero
            // afterwards.
            if (room != null && entityBody != null)
            {
                room.World.RemoveBody(entityBody);

            }

            entityBody = null;
        }

        #endregion

        public void SetDesiredSpeed(Vector2 speed)
        {
            desiredSpeed = speed;
        }

        #region IUpdateable Members
     
        /// <summary>
        /// Updates the entity
        /// </summary>
        public virtual void Update()
        {
            if (affectedByGravity)
            {
                // On the ground the fall ramp resets, and a constant downward speed of 10 keeps
                // pushing against the floor.
                if (entityBody.IsOnGround)
                {
                    leaveGroundTime = 0;
                    gravitySpeed = 10;
                    desiredSpeed.Y = -10;
                }
                else
                {
                    // The first airborne update stamps the leave time; later updates measure from
                    // it.
                    if (leaveGroundTime == 0)
                    {
                        leaveGroundTime = room.Stage.Timer.TotalTime;
                    }
                    // Fall speed is interpolated between 0 and 80 by the time since leaving the
                    // ground divided by 500; 250 after leaving gives a factor of 0.5.
                    gravitySpeed = GameMath.InterpolateClamp(0, 80, room.Stage.Timer.TimeSince(leaveGroundTime) / 500.0f);
                    desiredSpeed.Y = -gravitySpeed;
                }
            }
            else
            {
                // Entities not affected by gravity keep their own Y speed and only clear the
                // airborne timer.
                leaveGroundTime = 0;
            }

            // Update physics 
            Vector2 speed;

            if (receiveImpulses)
            {
                speed = desiredSpeed + impulseSpeed;
                // The impulse decays 8% toward zero per update: 10 becomes 9.2, then about 8.46.
                impulseSpeed = Vector2.Lerp(impulseSpeed, Vector2.Zero, 0.08f);
            }
            else
            {
                speed = desiredSpeed;
            }
            
            // Velocity is replaced outright, so any speed not routed through desiredSpeed or
            // impulseSpeed does not last past this update.
            entityBody.LinearVelocity = speed;
        }
        #endregion
    }
}
