/*
 * Wraps another behavior and lets it run only while the room's enemy target is within the defined
 * vertical distance of the owner. Outside that band the inner behavior is reset and the check
 * fails.
 */
using System;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
	class DistanceY : Composite
	{
		private Entity owner;
		DistanceYBehaviorDefinition definition;

		public bool ActiveWhenCloser = true;

		public DistanceY(Behavior behavior, Entity owner, DistanceYBehaviorDefinition definition)
			: base(behavior)
		{
			this.owner = owner;
			this.definition = definition;
		}

		public override bool CheckPrerequisites()
		{
			CharacterEntity target = owner.Room.EnemyTarget;

			// Only the Y difference counts, so horizontal separation is ignored, and a distance
			// exactly equal to Distance still passes.
			float distance = Math.Abs(target.Position.Y - owner.Position.Y);
			if (distance <= definition.Distance)
				return behavior.CheckPrerequisites();
			// Resetting here means the inner behavior starts fresh when the target comes back into
			// range.
			behavior.Reset();
			return false;
		}
	}
}
