/*
 * Builds behavior definitions from XML. The static ParseXml picks a concrete definition type from
 * the element's local name, then has that new instance read its own settings through Parse.
 * CreateBehavior is the step that turns a parsed definition into a runtime Behavior for a given
 * enemy and room.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Behavior;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Definition;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    /// <summary>
    /// Contains definitions for behaviors.
    /// </summary>
    abstract class BehaviorDefinition
    {

        /// <summary>
        /// (Abstract Method) Parse xml
        /// </summary>
        /// <param name="xe"></param>
        public abstract void Parse(XElement xe);

        /// <summary>
        /// Create a behavior.
        /// </summary>
        /// <returns></returns>
        public abstract Behavior.Behavior CreateBehavior(Enemy owner, Room.Room room);

        /// <summary>
        /// Parse xml and create a BehaviorDefinition from it.
        /// </summary>
        /// <param name="xe"></param>
        /// <returns></returns>
        public static BehaviorDefinition ParseXml(XElement xe)
        {
            // Stays null unless one of the cases below matches.
            BehaviorDefinition behavior = null;
            // LocalName ignores any XML namespace on the element. Matching is case-sensitive, so
            // "attack" or "ATTACK" fall through every case.
            switch (xe.Name.LocalName)
            {
                // Each case maps one element name to one definition type. A new behavior kind
                // needs a case here, or its elements never get a definition.
                case "Attack":
                    behavior = new AttackBehaviorDefinition();
                    break;
                case "MoveNear":
                    behavior = new MoveNearBehaviorDefinition();
                    break;
                case "Random":
                    behavior = new RandomBehaviorDefinition();
                    break;
                case "MoveRandom":
                    behavior = new MoveRandomBehaviorDefinition();
                    break;
                case "Idle":
                    behavior = new IdleBehaviorDefinition();
                    break;
                case "Timed":
                    behavior = new TimedCompositeDefinition();
                    break;
                case "Distance":
                    behavior = new DistanceBehaviorDefinition();
                    break;
                
                case "Group":
                    behavior = new GroupBehaviorDefinition();
                    break;
                case "Assault":
                    behavior = new AssaultBehaviorDefinition();
                    break;
                case "FlyNear":
                    behavior = new FlyNearBehaviorDefinition();
                    break;
                case "AttackRow":
                    behavior = new AttackRowBehaviorDefinition();
                    break;
                // DistanceY and DistanceX are distinct element names with their own definition
                // types; they are not variants of "Distance".
                case "DistanceY":
                    behavior = new DistanceYBehaviorDefinition();
                    break;
                case "DistanceX":
                    behavior = new DistanceXBehaviorDefinition();
                    break;
                case "LineOfSight":
                    behavior = new LineOfSightBehaviorDefinition();
                    break;
                case "TargetAngle":
                    behavior = new TargetAngleBehaviorDefinition();
                    break;
            }
            // An unknown element name leaves behavior null, which the callers skip.
            if (behavior != null)
                behavior.Parse(xe);
            // Parse has already run on any non-null result, so callers get a populated definition
            // or nothing.
            return behavior;
        }
    }
}
