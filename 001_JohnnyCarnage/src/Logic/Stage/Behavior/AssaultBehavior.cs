using Quasar.Global;
using Microsoft.Xna.Framework;
using Quasar.Render;
using TilePhysics;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using System.Xml.Linq;
using System;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class AssaultBehavior : Behavior
    {
        private enum AssaultState
        {
            RunningToPlayer,
            Jumping
        }

        private AssaultState state = AssaultState.RunningToPlayer;

        private Enemy owner;

        private AssaultBehaviorDefinition definition;


        private float currentSpeed;

        private float speed;

        /// <summary>
        /// Moment in logical timeline when this enemy last began to jump.
        /// </summary>
        private long jumpStartTime = 0;

        /// <summary>
        /// Moment in logical timeline when this enemy last ended a jump.
        /// </summary>
        private long jumpEndTime = 0;

        private int jumpTime;

        /// <summary>
        /// How much of the jump is already done.
        /// </summary>
        private float jumpProgress;

        /// <summary>
        /// How much aggro must build up before the enemy decides to jump towards the player.
        /// </summary>
        private int maxAggro;

        /// <summary>
        /// How angry is the enemy
        /// </summary>
        private int aggro;
        

        public AssaultBehavior(Enemy owner, AssaultBehaviorDefinition definition)
        {
            this.owner = owner;
            this.definition = definition;

            // Jump duration is spread evenly within plus or minus RandJumpTime around the base;
            // the +1 makes the upper bound inclusive.
            this.jumpTime = definition.JumpTime + GameMath.Random.Next(-definition.RandJumpTime, definition.RandJumpTime + 1);
            // Each enemy gets its own jump threshold from 50 to 149.
            this.maxAggro = GameMath.Random.Next(50, 150);

            if (definition.RandSpeed != 0)
            {
                this.speed = GameMath.Random.NextFloat(definition.Speed - definition.RandSpeed, definition.Speed + definition.RandSpeed);
            } else
            {
                this.speed = definition.Speed;
            }
        }

        /// <summary>
        /// Get animation to play
        /// </summary>
        public override string GetAnimationName()
        {
            // In the air, jumpProgress at or below 1.1 shows the jump animation and anything above
            // shows the fall; it is reset to 2 every action, so outside a jump it reads as
            // falling.
            if (owner.Body.IsOnGround)
            {
                if (Math.Abs(currentSpeed) > 1)
                {
                    return owner.Orientation == EntityOrientation.Left ? "run_left" : "run_right";
                } else
                {
                    return owner.Orientation == EntityOrientation.Left ? "idle_left" : "idle_right";
                }
            } else
            {
                if (jumpProgress <= 1.1)
                    return owner.Orientation == EntityOrientation.Left ? "jump_left" : "jump_right";
                else
                    return owner.Orientation == EntityOrientation.Left ? "fall_left" : "fall_right";
            }
        }

        public override string GetSoundName()
        {
            return "run";
        }

        /// <summary>
        /// Check if this rule should be applied
        /// </summary>
        public override bool CheckPrerequisites()
        {
            return true;
        }

        /// <summary>
        /// Perform the action defined by this rule.
        /// In this class, the action is to move towards the player and jump at him.
        /// </summary>
        public override void PerformAction()
        {
            Entity player = owner.Room.EnemyTarget;
            float jumpSpeed = 0;
            jumpProgress = 2.0f;
            switch (state)
            {
                case AssaultState.RunningToPlayer:
                    // check if should start charge
                    // - target position allows for a 1-tile jump in the direction of jump
                    // - we rest for a few milliseconds from last jump
                    // - there is a risk of jumping: based on how angy our dude is
                    if (player.Position.Y > owner.Position.Y + GameGlobals.TileSize.Y * 0.5f &&
                        owner.Room.Stage.Timer.TimeSince(jumpEndTime) >= 500 && owner.Body.IsOnGround)
                    {
                        // increase aggro of this dude:
                        aggro += owner.Room.Stage.Timer.LastInterval;
                        if (aggro >= maxAggro)
                        {
                            // IT'S TIME TO JUMP MOTHERFUCKER!
                            aggro = 0;
                            Jump();
                        }
                    }
                    break;
            }

            if (state == AssaultState.Jumping)
            {
                // jumping...
                jumpProgress = (float)owner.Room.Stage.Timer.TimeSince(jumpStartTime) / (float)jumpTime;
                // Upward speed falls linearly from 3 × height / seconds to zero at the end of the
                // jump and turns negative after that until the enemy hits a floor. For example,
                // height 64 and a 500 ms jump start at 384.
                jumpSpeed = definition.JumpHeight * 3 * (1 - jumpProgress) / ((float)jumpTime * 0.001f);
            }

            // while jumping enemy ignores gravity
            owner.SetIgnoreGravity(state == AssaultState.Jumping);

            if (state != AssaultState.Jumping)
            {
                // calculate running speed
                float speedToApply = 0;
                // Horizontal speed drops to zero within one player width of the player, so the
                // enemy does not jitter across them.
                if (Math.Abs(owner.Position.X - player.Position.X) < GameGlobals.PlayerSize.X) // stop if close to player
                {
                    speedToApply = 0; // no horizontal speed
                }
                else
                {
                    speedToApply = owner.Position.X > player.Position.X ? -speed : +speed;
                }
                // Horizontal speed eases toward the target by the inertia factor; it is kept
                // during a jump, so the enemy keeps its run momentum in the air.
                currentSpeed = currentSpeed.Damping(speedToApply, definition.Inertia);
            }

            owner.SetDesiredSpeed(new Vector2(currentSpeed, jumpSpeed));
            // Orientation comes from the sign of the speed, so a speed of exactly zero casts 0 to
            // the enum.
            owner.SetOrientation((EntityOrientation)Math.Sign(currentSpeed));
        }

        private void Jump()
        {
            this.jumpStartTime = owner.Room.Stage.Timer.TotalTime;
            this.state = AssaultState.Jumping;
        }

        /// <summary>
        /// Perform when this rule is activated.
        /// </summary>
        public override void OnEnabled()
        {
            // Enabling always restarts in the running state, even if it was disabled mid-jump.
            this.state = AssaultState.RunningToPlayer;
        }

        public override void OnCollision(TileSide side)
        {
            if (state == AssaultState.Jumping)
            {
                if (side == TileSide.Top)
                {
                    // continue to run
                    this.jumpEndTime = owner.Room.Stage.Timer.TotalTime;
                    // Only landing on a floor ends a jump; wall or ceiling hits while jumping are
                    // ignored.
                    this.state = AssaultState.RunningToPlayer;
                }
            }
            else if (state == AssaultState.RunningToPlayer)
            {
                // Running into a wall triggers an immediate jump, bypassing aggro and the rest
                // delay.
                if (side == TileSide.Left || side == TileSide.Right)
                {
                    // OH YEAH KUK LIFE!
                    Jump();
                }
            }
            base.OnCollision(side);
        }
    }
}
