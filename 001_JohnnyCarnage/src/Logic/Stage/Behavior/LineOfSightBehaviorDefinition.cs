/*
 * Wraps its single inner behavior definition in a LineOfSight gate, so the inner behavior acts
 * only while the owner can see the player.
 */
using Quasar.Global;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage.Definition;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class LineOfSightBehaviorDefinition : CompositeDefinition
    {
        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            // A new inner behavior is created on each call, so enemies do not share its state.
            Behavior behavior = this.behavior.CreateBehavior(owner, room);
            return new JohnnyCarnage.Logic.Stage.LineOfSight(behavior, owner);
        }

        public override void Parse(System.Xml.Linq.XElement xe)
        {
            base.Parse(xe);
        }

    }
}
