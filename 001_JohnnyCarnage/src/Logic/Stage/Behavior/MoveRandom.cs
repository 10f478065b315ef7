/*
 * Moves a character horizontally at a fixed speed, choosing a random left or right direction each
 * time it is enabled and again whenever its switch timer runs out. The definition reads speed and
 * timing values from XML attributes, and the behavior derives its own speed once at construction
 * by adding a random offset within plus or minus RandSpeed. OnEnabled picks the direction and
 * resets the timer. PerformAction counts the timer down by the stage timer's last interval and
 * pushes speed and facing to the owner every tick. OnCollision reverses direction when the
 * character hits a wall in the direction it is moving.
 */
using System;
using System.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using TilePhysics;
using System.Xml.Linq;
using Quasar.Global;
using Quasar;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class MoveRandom : Behavior
    {
        private CharacterEntity owner;
        private MoveRandomBehaviorDefinition definition;

        /// <summary>
        /// Signed horizontal speed: +speed moves right, -speed moves left; it stays zero until
        /// OnEnabled runs.
        /// </summary>
        private float currentSpeed;

        /// <summary>
        /// Magnitude fixed per instance; e.g. Speed 3 with RandSpeed 0.5 adds NextFloat(-0.5, 0.5),
        /// giving about 2.5 to 3.5.
        /// </summary>
        private float speed;
        /// <summary>
        /// Time left until the direction is re-rolled, in the same units as the stage timer's
        /// LastInterval.
        /// </summary>
        private int switchTimeLeft;

        public MoveRandom(CharacterEntity owner, MoveRandomBehaviorDefinition definition)
        {
            this.owner = owner;
            this.definition = definition;

            // The random draw is skipped when RandSpeed is 0, which leaves exactly Speed.
            speed = definition.Speed + ((definition.RandSpeed != 0) ? GameMath.Random.NextFloat(-definition.RandSpeed, definition.RandSpeed) : 0);
        }


        #region Overrides of Behavior

        /// <summary>
        /// Returns the currently played animation
        /// </summary>
        public override string GetAnimationName()
        {
            // Run animations while grounded, fall animations while airborne, each mirrored by the
            // current orientation.
            if (owner.Body.IsOnGround)
            {
                if (owner.Orientation == EntityOrientation.Left)
                {
                    return "run_left";
                }
                else
                {
                    return "run_right";
                }
            }
            else
            {
                if (owner.Orientation == EntityOrientation.Left)
                {
                    return "fall_left";
                }
                else
                {
                    return "fall_right";
                }
            }
        }

        /// <summary>
        /// Returns the currently played sound
        /// </summary>
        public override string GetSoundName()
        {
            return "run";
        }

        /// <summary>
        /// Has to be checked if an item should be removed from queue
        /// </summary>
        public override bool CheckPrerequisites()
        {
            // Always eligible, so when listed after other children in a GroupBehavior it is chosen
            // whenever none of them qualifies.
            return true;
        }

        /// <summary>
        /// Does what should happen after a behavior change
        /// </summary>
        public override void PerformAction()
        {
            // A timer of exactly zero is treated as no timer: both the countdown and the re-roll
            // are skipped.
            if (switchTimeLeft != 0)
            {
                switchTimeLeft -= owner.Room.Stage.Timer.LastInterval;

                if (switchTimeLeft <= 0)
                {
                    // Re-running OnEnabled picks a fresh random direction, which may match the old
                    // one, and restarts the timer; e.g. 100 left with an interval of 120 reaches
                    // -20 and triggers it.
                    OnEnabled();
                }
            }

            owner.SetDesiredSpeed(new Vector2(currentSpeed, 0));
            // The sign of currentSpeed (-1, 0 or 1) is cast straight to EntityOrientation, so
            // facing follows the direction of travel.
            owner.SetOrientation((EntityOrientation)Math.Sign(currentSpeed));
        }

        public override void OnEnabled()
        {
            // Coin flip between the two directions at the fixed magnitude.
            currentSpeed = (GameMath.Random.NextBool()) ? speed : -speed;

            if (definition.SwitchTimeRandValue != 0)
            {
                // E.g. SwitchTime 2000 with a random value of 500 draws from Next(1500, 2500).
                switchTimeLeft = GameMath.Random.Next(definition.SwitchTime - definition.SwitchTimeRandValue, definition.SwitchTime + definition.SwitchTimeRandValue);
            }
            else
            {
                switchTimeLeft = definition.SwitchTime;
            }
        }

        public override void OnCollision(TileSide side)
        {
            // Flips only when moving into the blocking side, so a hit on the side behind the
            // character does not turn it around again.
            if (side == TileSide.Right && currentSpeed > 0.0f)
                currentSpeed *= -1;

            if (side == TileSide.Left && currentSpeed < 0.0f)
                currentSpeed *= -1;

            base.OnCollision(side);
        }

        #endregion
    }

    /// <summary>
    /// Holds the tuning values that every MoveRandom built from it shares; Parse reads them from
    /// the speed, rand_speed, switch_time and rand_switch_time attributes.
    /// </summary>
    class MoveRandomBehaviorDefinition : BehaviorDefinition
    {
        private float speed;
        private float randSpeed;
        private int switchTime;
        private int switchTimeRnd;

        public float Speed { get { return speed; } }
        public float RandSpeed { get { return randSpeed; } }
        public int SwitchTime { get { return switchTime; } }
        public int SwitchTimeRandValue { get { return switchTimeRnd; } }

        #region Overrides of BehaviorDefinition

        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            return new MoveRandom(owner, this);
        }

        public override void Parse(XElement xe)
        {
            speed = xe.ParseFloatAttribute("speed");
            randSpeed = xe.ParseFloatAttribute("rand_speed");
            switchTime = xe.ParseIntAttribute("switch_time");
            switchTimeRnd = xe.ParseIntAttribute("rand_switch_time");
        }

        #endregion
    }
}
