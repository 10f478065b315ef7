/*
 * Wraps another behavior and lets its prerequisites be checked only while the room's enemy target
 * lies within max_angle of angle 0 or π, as GameMath.VectorAngle measures it. Otherwise the
 * wrapped behavior is reset and the check fails.
 */
using System;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Room;
using JohnnyCarnage.Logic.Stage.Definition;
using System.Xml.Linq;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    /// <summary>
    /// checks then if the target is inside a given angle tolerance
    /// </summary>
    class TargetAngle : Composite
    {
        private Entity owner;
        private TargetAngleBehaviorDefinition definition;

        public TargetAngle(Behavior behavior, Entity owner, TargetAngleBehaviorDefinition definition)
            :base(behavior)
        {
            this.definition = definition;
            this.owner = owner;
        }

        public override bool CheckPrerequisites()
        {
            CharacterEntity target = owner.Room.EnemyTarget;
            float angle = GameMath.VectorAngle(target.Position - owner.Position);
            // |sin| is the same for an angle and its mirror, so with max_angle 30 (sin 0.5) both
            // 20° and 160° pass (0.34) while 45° fails (0.71); the default of 0 never passes.
            if (Math.Abs((float)Math.Sin(angle)) < definition.MaxAngleSin)
            {
                return behavior.CheckPrerequisites();
            }
            // Resets on failure so the wrapped behavior starts fresh the next time the angle check
            // passes.
            behavior.Reset();

            return false;
        }
    }

    class TargetAngleBehaviorDefinition : CompositeDefinition
    {
        private float maxAngle;
        private float maxAngleSin; public float MaxAngleSin { get { return maxAngleSin; } }
        
        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            Behavior b = behavior.CreateBehavior(owner, room);
            return new TargetAngle(b, owner, this);
        }

        public override void Parse(System.Xml.Linq.XElement xe)
        {
            // Read in degrees; only its sine is used by the check.
            maxAngle = MathHelper.ToRadians(xe.ParseFloatAttribute("max_angle", 0));
            maxAngleSin = (float)Math.Sin(maxAngle);
            base.Parse(xe);
        }
    }
}
