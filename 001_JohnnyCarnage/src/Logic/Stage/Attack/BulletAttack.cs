/*
 * Fires one attack's bullets from its group's owner. The base angle comes from aiming at the
 * room's enemy target, either straight left or right or directly at it. Without aiming, it comes
 * from the owner's facing, or is 0 when the definition is absolute. The definition's direction is
 * added to that angle. Each of the Amount bullets then gets its own random deviation and spawns at
 * the owner's position plus an offset mirrored to the bullet's side.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Attack
{
    class BulletAttack : Attack
    {
        private BulletAttackDefinition definition;
        public BulletAttack(AttackGroup group, BulletAttackDefinition definition)
            : base(group)
        {
            this.definition = definition;
        }

        public override void DoAttack(EntityOrientation directionVector)
        {
            float baseAngle;
            if (definition.AimPlayer)
            {
                CharacterEntity target = group.Owner.Room.EnemyTarget;

                if (definition.HorizontalOnly)
                {
                    // Horizontal aim is 0 radians, to the right, when the target is further right,
                    // and pi otherwise.
                    baseAngle = (Group.Owner.Position.X < target.Position.X ? 0.0f : MathHelper.Pi);
                }
                else
                {
                    baseAngle = GameMath.VectorAngle(target.Position - Group.Owner.Position);
                }
            }
            else
            {
                // The orientation's integer value is used as the x of a horizontal vector, so its
                // sign picks the starting angle; Absolute ignores facing and starts from 0.
                baseAngle = (definition.Absolute ? 0.0f : GameMath.VectorAngle(new Vector2((int)directionVector, 0.0f)));
            }

            baseAngle += definition.Direction;

            for (int i = 0; i < definition.Amount; i++)
            {
                // Each bullet in a burst deviates from the base angle on its own.
                Vector2 direction = GameMath.VectorFromAngle(baseAngle + GameMath.Random.NextFloat(-definition.Deviation, definition.Deviation));

                // The offset's X is mirrored by the sign of the direction, so bullets fired left
                // start on the left side; a direction with x exactly 0 gets no horizontal offset.
                Vector2 offset = new Vector2(definition.Offset.X * Math.Sign(direction.X), definition.Offset.Y);

                Group.Owner.Room.SpawnBullet(Group.Owner, Group.Owner.Position + offset, direction, definition.BulletParameters);
            }
        }
    }
}
