/*
 * Enemy behaviour that holds its owner still: each action sets the desired speed to zero. It can
 * always be chosen because its prerequisites are always met. Its animation is picked from the
 * owner's current facing. The definition reads nothing from XML and creates an Idle bound to the
 * given enemy.
 */
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JohnnyCarnage.Logic.Stage.Attack;
using System.Xml.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class Idle : Behavior
    {
        private CharacterEntity owner;
        private IdleBehaviorDefinition definition;

        public Idle(CharacterEntity owner, IdleBehaviorDefinition definition)
        {
            this.owner = owner;
            this.definition = definition;
        }

        public override string GetAnimationName()
        {
            // Any orientation other than Left falls through to the right-facing animation.
            if (owner.Orientation == EntityOrientation.Left)
                return "idle_left";
            else
                return "idle_right";
        }

        public override string GetSoundName()
        {
            return "";
        }


        public override bool CheckPrerequisites()
        {
            return true;
        }

        public override void PerformAction()
        {
            // Applied on every action call, so any earlier speed is cancelled each time.
            owner.SetDesiredSpeed(Vector2.Zero);
        }

        public override void OnEnabled()
        {
        }

        /// <summary>
        /// Adds nothing to the base collision handling.
        /// </summary>
        public override void OnCollision(TilePhysics.TileSide side)
        {
            base.OnCollision(side);
        }
    }

    class IdleBehaviorDefinition : BehaviorDefinition
    {
        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            // The room argument is not passed on; only the owner and this definition are.
            return new Idle(owner, this);
        }

        public override void  Parse(XElement xe)
        {

        }
    }
}
