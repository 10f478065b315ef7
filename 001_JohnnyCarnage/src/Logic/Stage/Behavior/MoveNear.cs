/*
 * Walks a character toward the room's enemy target along X only, with a per-instance speed and
 * inertia read from XML. MoveNearBehaviorDefinition parses speed, rand_speed and inertia and
 * builds a MoveNear for each owner. While the behavior runs, CheckPrerequisites keeps it active
 * until the owner is within 0.1 units of the target. PerformAction eases the current speed toward
 * the target direction, and OnEnabled seeds that speed so movement starts at full pace in the
 * facing direction.
 */
using System;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar.Global;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using TilePhysics;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class MoveNear : Behavior
    {

        CharacterEntity owner;
        float currentSpeed;

        MoveNearBehaviorDefinition definition;

        float speed;

        public MoveNear(CharacterEntity owner, MoveNearBehaviorDefinition definition)
        {
            this.owner = owner;
            this.definition = definition;

            // Randomised once per instance, so enemies sharing one definition run at different
            // speeds, e.g. speed 4 with rand_speed 1 gives a value in 3–5.
            speed = definition.Speed + (definition.RandSpeed != 0 ? GameMath.Random.NextFloat(-definition.RandSpeed, definition.RandSpeed) : 0);
        }

        public override string GetAnimationName()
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

        public override string GetSoundName()
        {
            return "run";
        }

        public override bool CheckPrerequisites()
        {
            var p = owner.Room.EnemyTarget;

            var d = p.Position - owner.Position;

            // Compared as a squared length, 0.01 means a distance of 0.1 world units.
            if (d.LengthSquared() > 0.01f)
                return true;
            else
                return false;
        }

        public override void PerformAction()
        {
            var p = owner.Room.EnemyTarget;

            Vector2 d = p.Position - owner.Position;

            // The sign of the horizontal gap picks the direction; when X is exactly aligned the
            // desired speed is 0.
            float desired = Math.Sign(d.X) * speed;

            // The current speed is damped toward the desired one using the inertia, so direction
            // changes happen over several updates instead of instantly.
            currentSpeed = GameMath.Damping(currentSpeed, desired, definition.Inertia);

            owner.SetDesiredSpeed(new Vector2(currentSpeed, 0));
            // Orientation follows the damped speed, not the target, so the character keeps facing
            // its old way until the speed crosses zero.
            owner.SetOrientation((EntityOrientation)Math.Sign(currentSpeed));
        }

        public override void OnEnabled()
        {
            var p = owner.Room.EnemyTarget;

            Vector2 d = p.Position - owner.Position;

            // The orientation's integer value is used as the direction multiplier, so the behavior
            // starts at full speed in the facing direction with no ramp-up.
            currentSpeed = ((int)owner.Orientation) * speed;
        }

        public override void OnCollision(TileSide side)
        {
            base.OnCollision(side);
        }
    }

    class MoveNearBehaviorDefinition : BehaviorDefinition
    {
        float speed;
        float randSpeed;
        float inertia;
        
        public float Speed { get { return speed; } }
        public float RandSpeed { get { return randSpeed; } }
        public float Inertia { get { return inertia; } }

        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            return new MoveNear(owner, this);
        }

        public override void Parse(XElement xe)
        {
            speed = XDocHelper.ParseFloatAttribute(xe, "speed");
            inertia = XDocHelper.ParseFloatAttribute(xe, "inertia");
            randSpeed = XDocHelper.ParseFloatAttribute(xe, "rand_speed");
        }
    }
}
