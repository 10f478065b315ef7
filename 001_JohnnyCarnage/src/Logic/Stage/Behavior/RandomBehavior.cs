/*
 * An enemy behavior that builds child behaviors from its definition and delegates to one of them
 * at a time. After a random duration it re-picks at random. OnEnabled starts the first timer.
 * PerformAction checks the timer, may swap the child, and then either runs the current child or
 * stops the enemy. The animation, sound, prerequisite and collision calls all forward to whichever
 * child is current. behaviorEnabled records whether the current child has received OnEnabled since
 * its prerequisites last held.
 */
using Microsoft.Xna.Framework;
using Quasar.Global;
using System;
using JohnnyCarnage.Logic.Stage.Definition;
using System.Collections.Generic;
using JohnnyCarnage.Logic.Stage.Room;

using TilePhysics;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class RandomBehavior : Behavior
    {
        #region Private Vars

        private Enemy owner;
        private RandomBehaviorDefinition definition;
        private List<Behavior> behaviors = new List<Behavior>();
        /// <summary>
        /// Null only when the definition lists no behaviors. In that case every method falls back
        /// to "", true, or a zero desired speed.
        /// </summary>
        private Behavior currentBehavior;

        /// <summary>
        /// enableTime is the stage timer's TotalTime when the current child was chosen. duration is
        /// the interval drawn from MinInterval and MaxInterval after which PerformAction tries
        /// another pick.
        /// </summary>
        private long enableTime;
        private int duration;
        private bool behaviorEnabled = false;

        #endregion

        public RandomBehavior(Enemy owner, RandomBehaviorDefinition definition)
        {
            this.definition = definition;
            this.owner = owner;

            // Create the behaviors
            foreach (BehaviorDefinition behaviorDef in definition.Behaviors)
            {
                Behavior behavior = behaviorDef.CreateBehavior(owner, owner.Room);
                behaviors.Add(behavior);
            }

            if (behaviors.Count > 0)
            {
                currentBehavior = GameMath.Random.PickOne(behaviors);
            }
        }

        /// <summary>
        /// Get the animation to play and the monster is moving
        /// </summary>
        /// <returns>An animation name</returns>
        public override string GetAnimationName()
        {
            return (currentBehavior != null) ? currentBehavior.GetAnimationName() : "";
        }

        public override string GetSoundName()
        {
            return (currentBehavior != null) ? currentBehavior.GetSoundName() : "";
        }

        /// <summary>
        /// Ensures the prerequisite before performing the behavior
        /// </summary>
        /// <returns>True if OK</returns>
        public override bool CheckPrerequisites()
        {
            if (currentBehavior != null)
            {
                bool enabled =  currentBehavior.CheckPrerequisites();

                // Calls OnEnabled only on a false-to-true change, so a child is not re-enabled on
                // every check. The method returns true regardless; a child that cannot act is
                // handled in PerformAction by zeroing the enemy's desired speed.
                if (enabled && !this.behaviorEnabled)
                {
                    behaviorEnabled = true;
                    currentBehavior.OnEnabled();
                }

                if (!enabled)
                {
                    behaviorEnabled = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Defines how the monster performs its behavior
        /// </summary>
        public override void PerformAction()
        {
            int diff = (int)owner.Room.Stage.Timer.TimeSince(enableTime);

            if (diff > duration && currentBehavior != null)
            {
                // PickOne can return the current child. Then nothing changes and the timer is not
                // reset, so the pick is retried on every later call until a different child comes
                // up. With a single child it is retried on every call.
                Behavior newBehavior = GameMath.Random.PickOne(behaviors);

                if (newBehavior != currentBehavior)
                {
                    currentBehavior = newBehavior;

                    behaviorEnabled = currentBehavior.CheckPrerequisites();
                    if (behaviorEnabled)
                    {
                        currentBehavior.OnEnabled();
                    }

                    enableTime = owner.Room.Stage.Timer.TotalTime;
                    duration = GameMath.Random.Next(definition.MinInterval, definition.MaxInterval);
                }
            }

            if (currentBehavior != null && behaviorEnabled)
            {
                currentBehavior.PerformAction();
            }
            else
            {
                // When no child can act, the enemy is told to stand still.
                owner.SetDesiredSpeed(Vector2.Zero);
            }
        }

        /// <summary>
        /// Called when this behavior is selected
        /// </summary>
        public override void OnEnabled()
        {
            if (currentBehavior != null && currentBehavior.CheckPrerequisites())
            {
                currentBehavior.OnEnabled();
                behaviorEnabled = true;
            }

            // The timer restarts here even when the child's prerequisites fail and it is not
            // enabled.
            enableTime = owner.Room.Stage.Timer.TotalTime;
            duration = GameMath.Random.Next(definition.MinInterval, definition.MaxInterval);
        }

        /// <summary>
        /// Respond to collisions
        /// </summary>
        /// <param name="side">The side of the solid tile where the collision has occured</param>
        public override void OnCollision(TileSide side)
        {
            // Runs the base response first, then the current child's.
            base.OnCollision(side);

            if (currentBehavior != null)
            {
                currentBehavior.OnCollision(side);
            }
        }
    }
}
