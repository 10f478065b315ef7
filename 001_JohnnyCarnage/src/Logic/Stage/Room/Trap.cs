/*
 * A room hazard that has to be armed before it can hurt anything. ArmTrap starts a 2000-unit
 * countdown and loads the type's charges, and Update counts it down and arms the trap at zero.
 * While armed and outside the type's cooldown, a collision with a character activates it. Every
 * enemy touching the trap takes damage, as does the player if overlapping, and one charge is
 * spent. The trap disarms when no charges remain. Lightning traps are sized to span the open tiles
 * from their own tile towards higher y, and the other types use the standard trap size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TilePhysics;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class Trap : RoomContent
    {
        private TrapDefinition definition;

        private bool trapArmed;
        private int armTimeLeft;

        /// <summary>
        /// Timer TotalTime of the last activation, checked with TimeSince against the type's
        /// cooldown.
        /// </summary>
        private long lastActivation;

        /// <summary>
        /// Stays 0 until ArmTrap loads the type's charge count.
        /// </summary>
        private int chargesLeft;

        public TrapDefinition Definition { get { return definition; } }

        public TrapTypes TrapType { get { return definition.TrapType; } }

        public bool Armed { get { return trapArmed; } }
        public bool IsArming { get { return armTimeLeft > 0; } }

        private static Vector2 GetTrapSize(Room room, Vector2 position, TrapTypes trapType)
        {
            switch (trapType)
            {
                case TrapTypes.Fire:
                default:
                    return GameGlobals.TrapSize;
                case TrapTypes.Lightning:
                    Int2 tilePosition = GameGlobals.PositionTile(position);
                    int step = tilePosition.Y;
                    // Walks tiles of increasing y from the trap's own tile until it meets a block,
                    // a missing tile or the room edge; step keeps the last open tile.
                    for (int i = tilePosition.Y; i < room.LayoutDefinition.RoomSize.Y; i++)
                    {
                        Tile t = room.GetTile(new Int2(tilePosition.X, i));
                        if (t == null || t.TileType == TileTypes.Block)
                            break;
                        step = i;
                    }
                    // For a trap at y 2 with open tiles 2 to 4 and a block at 5, step is 4 and the
                    // height is 3 tiles; if the trap's own tile is a block, the height is one
                    // tile.
                    return new Vector2(GameGlobals.TrapSize.X, (step - tilePosition.Y + 1) * GameGlobals.TileSize.Y);
                case TrapTypes.Freeze:
                    return GameGlobals.TrapSize;
            }
        }

        /// <summary>
        /// Reused by each activation and cleared first, so a new list is not built per hit.
        /// </summary>
        private List<Enemy> tempEnemyList = new List<Enemy>();

        public Trap(Room room, Vector2 position, TrapDefinition definition)
            : base(room, position, GetTrapSize(room, position, definition.TrapType))
        {
            this.definition = definition;
        }

        protected override void InitPhysics(World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);

            entityBody.OnBodyCollision += entityBody_OnBodyCollision;
            entityBody.CollisionCategories = PhysicsConstants.DangerCategory;
            entityBody.CollideWith = PhysicsConstants.EnemyCategory | PhysicsConstants.PlayerCategory;
        }

        bool entityBody_OnBodyCollision(Body arg1, Body arg2)
        {
            // Returns false while disarmed or cooling down; otherwise true, even when the other
            // body is not a character.
            if (!trapArmed)
                return false;
            if (Room.Stage.Timer.TimeSince(lastActivation) < GameGlobals.TrapCooldown(TrapType))
                return false;
            CharacterEntity c = arg2.Tag as CharacterEntity;
            if (c != null)
            {
                Activate();
            }

            return true;
        }

        private void Activate()
        {
            // Recorded before any damage is dealt, so the cooldown counts from this activation.
            lastActivation = Room.Stage.Timer.TotalTime;

            tempEnemyList.Clear();
            Room.GetTouchingEnemies(this, tempEnemyList);
            foreach (Enemy e in tempEnemyList)
            {
                e.Hit(GameGlobals.TrapEnemyDamage(TrapType), null, Vector2.Zero);
            }

            // The player is tested separately by bounding rectangle overlap, so the player is hit
            // even when the colliding body was an enemy.
            if (Room.Stage.Player.Body.BoundingRectangle.Intersects(this.Body.BoundingRectangle))
                Room.Stage.Player.Hit(GameGlobals.TrapPlayerDamage(TrapType), null, Vector2.Zero);

            chargesLeft = Math.Max(0, chargesLeft - 1);
            // When the charges run out the trap disarms and needs ArmTrap before it can hit again.
            if (chargesLeft == 0)
            {
                trapArmed = false;
            }
        }

        public void ArmTrap()
        {
            // Arming takes 2000 units of the stage timer's interval measure, counted down only
            // while the trap is not armed.
            armTimeLeft = 2000;
            chargesLeft = GameGlobals.TrapCharges(TrapType);
        }

        public override void Update()
        {
            if (!trapArmed && armTimeLeft > 0)
            {
                armTimeLeft = Math.Max(0, armTimeLeft - Room.Stage.Timer.LastInterval);
                if (armTimeLeft == 0)
                {
                    trapArmed = true;
                }
            }
            base.Update();
        }
    }
}
