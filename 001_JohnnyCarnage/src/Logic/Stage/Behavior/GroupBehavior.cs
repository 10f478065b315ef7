/*
 * Combines an ordered list of child behaviors into one behavior that hands its work to whichever
 * child currently qualifies. The definition is filled by Parse from each child XML element, and
 * the constructor turns every child definition into a live behavior for the same enemy. Each
 * CheckPrerequisites call makes the first qualifying child the current one and fires OnEnabled
 * only when the selection changes. Animation, sound, action and collision calls are then forwarded
 * to that child, with fallbacks when no child qualifies.
 */
using System.Collections.Generic;
using System.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using System.Xml.Linq;
using Quasar.Global;
using TilePhysics;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class GroupBehavior : Behavior
    {
        private Enemy owner;
        private GroupBehaviorDefinition definition;

        /// <summary>
        /// Children in definition order; this order is the priority used by CheckPrerequisites, so
        /// earlier entries win.
        /// </summary>
        private List<Behavior> behaviors = new List<Behavior>();

        /// <summary>
        /// Starts null so that the first qualifying child counts as a change and receives
        /// OnEnabled.
        /// </summary>
        private Behavior currentBehavior;

        public GroupBehavior(Enemy owner, GroupBehaviorDefinition definition)
        {
            this.definition = definition;
            this.owner = owner;

            foreach (var behaviorDefinition in definition.Behaviors)
            {
                // Every child is built with the group's owner and the owner's room, so all
                // children drive the same enemy.
                var behavior = behaviorDefinition.CreateBehavior(owner, owner.Room);
                behaviors.Add(behavior);
            }

            currentBehavior = null;
        }

        #region Overrides of Behavior

        /// <summary>
        /// Returns the currently played animation
        /// </summary>
        public override string GetAnimationName()
        {
            if (currentBehavior != null)
                return currentBehavior.GetAnimationName();

            // An empty name is returned while no child is active.
            return "";
        }

        /// <summary>
        /// Returns the currently played sound
        /// </summary>
        public override string GetSoundName()
        {
            if (currentBehavior != null)
                return currentBehavior.GetSoundName();

            return "";
        }

        /// <summary>
        /// Has to be checked if an item should be removed from queue
        /// </summary>
        public override bool CheckPrerequisites()
        {
            Behavior newBehavior = null;

            // Scans in order and stops at the first match; e.g. with children [A, B] that both
            // qualify, A is chosen even if B was current before.
            foreach(var subBehavior in behaviors)
            {
                if(subBehavior.CheckPrerequisites())
                {
                    newBehavior = subBehavior;
                    break;
                }
            }

            // OnEnabled runs only on a switch, so a child that stays selected across ticks keeps
            // its state instead of being re-initialised every frame.
            if(currentBehavior != newBehavior)
            {
                currentBehavior = newBehavior;

                // When no child qualifies, current becomes null and the previously active child
                // gets no further call.
                if (currentBehavior != null)
                    currentBehavior.OnEnabled();
            }

            // True whenever any child qualifies, so the group looks eligible to its own caller
            // exactly when one of its children is.
            return currentBehavior != null;
        }

        /// <summary>
        /// Does what should happen after a behavior change
        /// </summary>
        public override void PerformAction()
        {
            if(currentBehavior != null)
            {
                currentBehavior.PerformAction();
                return;
            }
            else
            {
                // With no active child the owner is stopped by requesting zero speed.
                owner.SetDesiredSpeed(Vector2.Zero);
            }
        }

        /// <summary>
        /// The group needs no setup of its own; children are enabled when CheckPrerequisites
        /// selects them.
        /// </summary>
        public override void OnEnabled()
        {
            // Do nothing...
        }

        public override void OnCollision(TileSide side)
        {
            // Base handling runs first, then the active child sees the same side.
            base.OnCollision(side);

            if (currentBehavior != null)
                currentBehavior.OnCollision(side);
        }

        #endregion
    }

    class GroupBehaviorDefinition : BehaviorDefinition
    {
        /// <summary>
        /// Child definitions in document order, which becomes the priority order of the built
        /// group.
        /// </summary>
        private List<BehaviorDefinition> behaviors = new List<Logic.Stage.Definition.BehaviorDefinition>();

        public List<BehaviorDefinition> Behaviors { get { return behaviors; } }

        #region Overrides of BehaviorDefinition

        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            // Each call builds a new group with fresh child behaviors that share this definition.
            return new GroupBehavior(owner, this);
        }

        public override void Parse(XElement xe)
        {
             // Every child element is parsed through ParseXml whatever its name; a second Parse
             // call appends rather than replaces.
             foreach (var sub in xe.Elements())
            {
                var behaviorDefinition = ParseXml(sub);
                behaviors.Add(behaviorDefinition);
            }
        }

        #endregion
    }
}
