/*
 * Steers a flying enemy toward the room's enemy target. Each action blends the current velocity
 * toward a fixed-length vector aimed at the target, and inertia sets how much of the old velocity
 * is kept. Enabling snaps the velocity straight onto that vector, and a tile collision bounces it.
 */
using System;
using System.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;
using TilePhysics;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
	class FlyNear : Behavior
	{
		private CharacterEntity owner;
		FlyNearBehaviorDefinition definition;
		Vector2 currentSpeed;
		float speed;

		public FlyNear(CharacterEntity owner, FlyNearBehaviorDefinition definition)
		{ 
			this.owner = owner;
			this.definition = definition;
			// Speed is randomized once per instance within plus or minus RandSpeed, and a spread
			// of zero skips the random call.
			this.speed = definition.Speed + (definition.RandSpeed != 0 ? GameMath.Random.NextFloat(-definition.RandSpeed, definition.RandSpeed) : 0);
		}

		public override string GetAnimationName()
		{
			if (owner.Orientation == EntityOrientation.Left)
				return "run_left";
			return "run_right";
		}

		public override string GetSoundName()
		{
			return "run";
		}

		public override bool CheckPrerequisites()
		{
			CharacterEntity target = owner.Room.EnemyTarget;
			// The behavior stays eligible unless the owner is within 0.1 units of the target (0.01
			// squared).
			if ((target.Position - owner.Position).LengthSquared() > 0.01f)
				return true;
			return false;
		}

		public override void PerformAction()
		{
			CharacterEntity target = owner.Room.EnemyTarget;
			Vector2 force = target.Position - owner.Position;
			// The lerp weight is 1 - Inertia, so inertia 0 points straight at the target and
			// inertia 1 keeps the old velocity. Example: with inertia .75, each call moves the
			// velocity 25% of the way toward the target vector.
			currentSpeed = Vector2.Lerp(currentSpeed, GameMath.VectorSetLength(force, speed), 1 - definition.Inertia);
			owner.SetDesiredSpeed(currentSpeed);
			// Orientation is the sign of the X velocity cast directly to the enum.
			owner.SetOrientation((EntityOrientation)Math.Sign(currentSpeed.X));
		}

		public override void OnEnabled()
		{
			CharacterEntity target = owner.Room.EnemyTarget;
			Vector2 force = target.Position - owner.Position;
			// On enable, the velocity starts at full speed toward the target without any blending.
			currentSpeed = GameMath.VectorSetLength(force, speed);
		}

		public override void OnCollision(TileSide side)
		{
			// The velocity is reflected about the normal of the hit side, grown by 25%, and capped
			// at length 1000. Example: 900 becomes 1125 and is then cut to 1000.
			currentSpeed = Vector2.Reflect(currentSpeed, Utils.GetSideNormal(side)) * 1.25f;
			currentSpeed = GameMath.VectorSetLength(currentSpeed, Math.Min(currentSpeed.Length(), 1000));
			base.OnCollision(side);
		}
	}
}
