/*
 * Implements a pooled projectile that deals direct damage on contact and optional splash damage,
 * then removes itself through the room. BulletSpawnParameters is parsed once from XML and shared
 * by every bullet fired with it; Init copies it in and resets all per-shot state, so Init must run
 * before each reuse. Tile and body collision handlers both funnel into Hit, which the hit flag
 * guards so that explosion and removal happen at most once per shot. Update ages the bullet,
 * removes it at the end of its lifespan and adds acceleration along the firing direction.
 */
using System;
using TilePhysics;
using Microsoft.Xna.Framework;
using Quasar.Global;
using System.Xml.Linq;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage
{
    class Bullet : ReusableEntity
    {

        #region Fields
        /// <summary>
        /// Set by the first Hit and cleared only by Init; it blocks repeated explosions and
        /// removals.
        /// </summary>
        bool hit;
        CharacterEntity attacker;
        Sides side;
        Vector2 startPosition;
        int lifetime;
        /// <summary>
        /// The character that took the direct hit; excluded from splash damage so it is not damaged
        /// twice.
        /// </summary>
        CharacterEntity hitEntity;

        /// <summary>
        /// Immutable-looking spawn settings for one kind of bullet, shared by reference among all
        /// bullets fired with it, so they must not be changed per shot.
        /// </summary>
        public class BulletSpawnParameters
        {
            /// <summary>
            /// Bullet's lifespan in milliseconds.
            /// </summary>
            int lifespan;

            /// <summary>
            /// Bullet's speed in world units per second.
            /// </summary>
            float speed;

            public float acceleration;

            public int damage;

            public float explosionRadius;
            public int explosionDamage;

            public bool affectedByGravity;

            public bool ignorePlatforms;

            public bool piercing;

            public Vector3 color = new Vector3(1,1,0.5f);
            public bool hasTrail = true;
            public float trailScale = 0.6f;

            public int Lifespan { get { return lifespan; } }

            public float Speed { get { return speed; } }

            public static BulletSpawnParameters ParseParameters(XElement xe)
            {
                BulletSpawnParameters result = new BulletSpawnParameters();

                result.speed = XDocHelper.ParseFloatAttribute(xe, "speed");
                result.acceleration = XDocHelper.ParseFloatAttribute(xe, "acceleration");

                result.damage = XDocHelper.ParseIntAttribute(xe, "damage");

                float range = XDocHelper.ParseFloatAttribute(xe, "range");
                // Lifespan is derived from range and speed, e.g. range 10 at speed 20 gives 10 /
                // 20 × 1000 = 500 ms.
                result.lifespan = (int)(range / result.speed * 1000);

                // The attribute is inverted and defaults to true, so a bullet without
                // ignore_gravity is not affected by gravity.
                result.affectedByGravity = !XDocHelper.ParseBoolAttribute(xe, "ignore_gravity", true);

                result.explosionDamage = XDocHelper.ParseIntAttribute(xe, "explosion_damage");
                result.explosionRadius = XDocHelper.ParseFloatAttribute(xe, "explosion_radius");

                result.ignorePlatforms = XDocHelper.ParseBoolAttribute(xe, "ignore_platforms");
                result.hitImpulse = XDocHelper.ParseFloatAttribute(xe, "impulse");
                result.piercing = XDocHelper.ParseBoolAttribute(xe, "piercing");
                if (XDocHelper.HasAttribute(xe, "tile"))
                    result.tile = Math.Abs(XDocHelper.ParseIntAttribute(xe, "tile"));
                
                // Without finalTile the bullet keeps the same tile from start to end.
                if(XDocHelper.HasAttribute(xe, "finalTile"))
                    result.finalTile = Math.Abs(XDocHelper.ParseIntAttribute(xe, "finalTile"));
                else
                    result.finalTile = result.tile;

                if (XDocHelper.HasAttribute(xe, "color"))
                {
                    result.color = XDocHelper.ParseColor3Attribute(xe, "color");
                }
                if (XDocHelper.HasAttribute(xe, "hasTrail"))
                {
                    result.hasTrail = XDocHelper.ParseBoolAttribute(xe, "hasTrail");
                }
                // trailScale is only read when a trail is enabled; otherwise the 0.6 default
                // stays.
                if (result.hasTrail && XDocHelper.HasAttribute(xe, "trailScale"))
                {
                    result.trailScale = Math.Abs(XDocHelper.ParseFloatAttribute(xe, "trailScale"));
                }

                return result;
            }

            public int tile;
            public int finalTile;
            float hitImpulse;
            public float HitImpulse
            {
                get
                {
                    return hitImpulse;
                }
            }
        }

        BulletSpawnParameters bulletParameters;
        public BulletSpawnParameters BulletParameters { get { return bulletParameters; } }

        /// <summary>
        /// Initial direction of the bullet.
        /// </summary>
        private Vector2 initialDirection;
        #endregion

        #region Constructors
        public Bullet(Room.Room room) : base(room, GameGlobals.BulletSize, 1)
        {
        }

        protected override void InitPhysics(World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);

            // The handlers are attached once per physics body, not in Init, so reusing a bullet
            // does not stack subscriptions.
            entityBody.OnTileCollision += entityBody_OnTileCollision;
            entityBody.OnBodyCollision += entityBody_OnBodyCollision;
            entityBody.CollisionCategories = (Category)CollisionCategories.Bullets;
            // Bullets collide only with enemy and player bodies; the side check in the body
            // handler filters out friendly fire.
            entityBody.CollideWith = (Category)(CollisionCategories.Enemies | CollisionCategories.Player);
        }

        bool hitWall;
        #endregion

        #region Properties

        /// <summary>
        /// The type of attacker which spawned this bullet.
        /// </summary>
        public Sides Side
        {
            get { return side; }
        }

        public Vector2 StartPosition
        {
            get { return startPosition; }
        }

        public int Lifetime
        {
            get
            {
                return lifetime;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes or reinitilizes the bullet.
        /// </summary>
        public void Init(CharacterEntity attacker, Vector2 position, Vector2 direction, BulletSpawnParameters bulletParameters)
        {
            // The base Init places the pooled entity before the per-shot fields below are reset.
            Init(position);

            //
            // Set the player.
            //
            this.attacker = attacker;

            this.side = attacker.Side;

            this.bulletParameters = bulletParameters;

            this.affectedByGravity = bulletParameters.affectedByGravity;

            entityBody.DisablePlatformCollisions = bulletParameters.ignorePlatforms;

            //
            //  Initialize the attributes.
            //
            lifetime = 0;
            startPosition = position;

            // All three hit flags are cleared so that state from the previous shot cannot suppress
            // damage or removal on this one.
            hit = false;
            hitEntity = null;
            hitWall = false;

            initialDirection = direction;

            SetDesiredSpeed(direction * bulletParameters.Speed);

            // Velocity is set directly so the bullet moves at full speed on its first step instead
            // of accelerating up to it.
            entityBody.LinearVelocity = desiredSpeed;
        }

        private void Hit()
        {
            // Prevents double explosions when both tile and body collisions report in the same
            // step.
            if (hit)
                return;

            hit = true;

            if (bulletParameters.explosionRadius > 0)
            {
                switch (side)
                {
                    case Sides.Enemies:
                        // Squared distances avoid a square root, e.g. a radius of 2 includes
                        // anything within squared distance 4. The knockback points from the
                        // explosion centre toward the victim, scaled to HitImpulse.
                        if (Room.Stage.Player != hitEntity && Vector2.DistanceSquared(Position, Room.Stage.Player.Position) <= bulletParameters.explosionRadius * bulletParameters.explosionRadius)
                        {
                            Room.Stage.Player.Hit(bulletParameters.explosionDamage, attacker, GameMath.VectorSetLength(Room.Stage.Player.Position - Position, bulletParameters.HitImpulse));
                        }
                        break;
                    case Sides.Player:
                        foreach (var enemy in Room.Enemies)
                        {
                            if (hitEntity != enemy && Vector2.DistanceSquared(Position, enemy.Position) <= bulletParameters.explosionRadius * bulletParameters.explosionRadius)
                            {
                                enemy.Hit(bulletParameters.explosionDamage, attacker, GameMath.VectorSetLength(enemy.Position - Position, bulletParameters.HitImpulse));
                            }
                        }
                        break;
                }
                // Called only for explosive bullets, after all splash damage has been applied.
                Room.BulletExplosion(this);
            }

            // Every hit removes the bullet, whether or not it explodes.
            Room.RemoveBullet(this);
        }

        void entityBody_OnTileCollision(Body arg1, TilePhysics.Tile arg2, TileSide arg3)
        {
            if (hit)
                return;

            hitWall = true;
            Hit();
        }

        /// <summary>
        /// Returning true for every case lets the physics step continue treating the contact
        /// normally.
        /// </summary>
        bool entityBody_OnBodyCollision(Body arg1, Body arg2)
        {
            // A bullet already spent on a body ignores further contacts, but one that has just hit
            // a wall may still damage a character touched in the same step.
            if (hit && !hitWall)
            {
                //Already expired
                return true;
            }

            CharacterEntity charEntity = arg2.Tag as CharacterEntity;

            if (charEntity != null)
            {
                if (charEntity.Side == side)
                {
                    //Allies.
                    return true;
                }

                // Dead characters neither take damage nor stop the bullet.
                if (!charEntity.Alive)
                {
                    return true;
                }

                // Knockback follows the bullet's current velocity, rescaled to the configured
                // impulse.
                charEntity.Hit(bulletParameters.damage, attacker, GameMath.VectorSetLength(Speed, bulletParameters.HitImpulse));

                hitEntity = charEntity;
            }

            // Piercing bullets deal damage and keep flying; only lifespan or a wall ends them.
            if (!bulletParameters.piercing)
            {
                if (hitWall)
                {
                    hitWall = false;
                }

                if(!hit)
                    Hit();
            }

            return true;
        }

        public override void Update()
        {

           
            // Lifetime accumulates the stage timer's last interval, compared in milliseconds
            // against Lifespan.
            lifetime += Room.Stage.Timer.LastInterval;

            if (lifetime >= bulletParameters.Lifespan)
            {
                Room.RemoveBullet(this);
            }

            // Acceleration is applied along the original firing direction, scaled by frame
            // seconds, e.g. acceleration 5 at 0.016 s adds 0.08 to the speed each frame.
            SetDesiredSpeed(desiredSpeed + initialDirection * bulletParameters.acceleration * Room.Stage.Timer.LastIntervalSeconds);

            base.Update();
        }
        #endregion
    }
}
