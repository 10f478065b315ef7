/*
 * Holds XML-parsed settings for two enemy behaviors and builds their runtime objects. The fly-near
 * definition reads a speed, a random speed spread and an inertia. The vertical-distance definition
 * reads a distance, creates the inner behavior from the composite's child definition, and wraps it
 * in DistanceY.
 */
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage.Definition;
using System.Xml.Linq;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
	class FlyNearBehaviorDefinition : BehaviorDefinition
	{
		private float speed, randSpeed, inertia;
		public float Speed { get { return speed; } }
		public float RandSpeed { get { return randSpeed; } }
		public float Inertia { get { return inertia; } }

		public override Behavior CreateBehavior(Enemy owner, Room.Room room)
		{
			return new FlyNear(owner, this);
		}

		public override void Parse(System.Xml.Linq.XElement xe)
		{
			speed = XDocHelper.ParseFloatAttribute(xe, "speed");
			randSpeed = XDocHelper.ParseFloatAttribute(xe, "rand_speed");
			inertia = XDocHelper.ParseFloatAttribute(xe, "inertia");
		}
	}

	class DistanceYBehaviorDefinition : CompositeDefinition
	{
		private float distance;

		public float Distance
		{
			get { return distance; }
		}

		public override Behavior CreateBehavior(Enemy owner, Room.Room room)
		{
			// The child behavior is built first so that DistanceY has something to wrap.
			Behavior behavior = this.behavior.CreateBehavior(owner, room);
			return new DistanceY(behavior, owner, this);
		}

		public override void Parse(XElement xe)
		{
			distance = XDocHelper.ParseFloatAttribute(xe, "distance");
			base.Parse(xe);
		}
	}
}
