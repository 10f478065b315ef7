using System;
using System.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using System.Xml.Linq;

using Qx = Quasar.Global.XDocHelper;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    /// <summary>
    /// Activates the wrapped behavior when the distance between the owner and the target are close enough on the X.
    /// </summary>
    internal class DistanceX : Composite
    {
        /// <summary>
        /// The owner of this instance.
        /// </summary>
        Entity owner;

        /// <summary>
        /// The definition of this behavior.
        /// </summary>
        DistanceXBehaviorDefinition definition;

        /// <summary>
        /// If the wrapped behavior should be enabled when the two are closer. Else it's disabled.
        /// </summary>
        public bool ActiveWhenCloser = true;

        /// <summary>
        /// Creates a new DistanceX instance.
        /// </summary>
        /// <param name="behavior">The wrapped behavior.</param>
        /// <param name="owner">The owner of the behavior.</param>
        public DistanceX(Behavior behavior, Entity owner, DistanceXBehaviorDefinition definition)
            : base(behavior)
        {
            // On each check the owner and Room.EnemyTarget are compared on X only, so vertical
            // distance is ignored. For example, owner X 100, target X 160 and Distance 64 give a
            // gap of 60, which is within range and forwards the check to the wrapped behaviour.
            // Out of range, the wrapped behaviour is Reset on every check.
            this.owner = owner;
            // The definition is shared by every DistanceX it creates. Distance is read from it on
            // each check rather than copied.
            this.definition = definition;
        }

        /// <summary>
        /// Checks whether the behavior's prerequisites have been met.
        /// </summary>
        /// <returns></returns>
        public override bool CheckPrerequisites()
        {
            // Get the target.
            CharacterEntity target = owner.Room.EnemyTarget;

            // Get the distance between the owner and the target.
            float distance = Math.Abs(target.Position.X - owner.Position.X);

            // Check if their distance is within the definition's distance.
            if (distance <= definition.Distance)
                return behavior.CheckPrerequisites();
            else
                // The two are too far away to activate.
                behavior.Reset();

            // Behavior is not active.
            return false;
        }
    }

    /// <summary>
    /// Defines an DistanceX instance.
    /// </summary>
    internal class DistanceXBehaviorDefinition : CompositeDefinition
    {
        /// <summary>
        /// The X distance between the owner's ray of attack and the target before it attack.
        /// </summary>
        float distance;

        /// <summary>
        /// The X distance between the ownre's ray of attack and the target before it attacks.
        /// </summary>
        public float Distance { get { return distance; } }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="owner">The owner of the behavior.</param>
        /// <param name="room">The room the entity exists in.</param>
        /// <returns></returns>
        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            // Create the behavior.
            Behavior wrapped = behavior.CreateBehavior(owner, room);

            // Build and return.
            return new DistanceX(wrapped, owner, this);
        }

        /// <summary>
        /// Parses the data from an xml element.
        /// </summary>
        /// <param name="xe">The element to parse.</param>
        public override void Parse(XElement xe)
        {
            // The comparison is inclusive and in the same units as Position.X, so a distance of 64
            // still activates at a gap of exactly 64.
            this.distance = Qx.ParseFloatAttribute(xe, "distance");
            base.Parse(xe);
        }
    }
}
