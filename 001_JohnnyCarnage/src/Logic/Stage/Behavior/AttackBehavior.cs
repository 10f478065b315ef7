/*
 * Runs one enemy attack as a small timed state machine. It starts with an optional spawn delay;
 * then, whenever the attack group allows, it goes through a prepare phase, the hit itself and an
 * attack phase, holding the enemy still throughout. CheckPrerequisites both advances the state and
 * reports whether the behavior wants control this update: true while preparing or attacking, false
 * once the attack phase ends or nothing can start. Attack fires the group in the owner's facing
 * and opens the attack phase when AttackTime is non-zero.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class AttackBehavior : Behavior
    {
        protected Enemy owner;
        AttackGroup ag;
        protected AttackBehaviorDefinition definition;

        protected bool attacking;
        protected bool preparing;
        protected bool spawning;
        int spawnTime;
        
        long attackTime;
        long prepareTime;

        public AttackBehavior(Enemy owner, AttackBehaviorDefinition definition)
        {
            this.owner = owner;
            // The attack group is looked up by the definition's id. The definition is shared,
            // while the flags and times below belong to this enemy.
            this.ag = owner.GetAttack(definition.Id);
            this.definition = definition;

            // With no positive delay the behavior can act on its very first check.
            if (definition.SpawnDelay > 0)
            {
                spawning = true;
                spawnTime = definition.SpawnDelay;
            }
        }

        public override string GetSoundName()
        {
            return definition.GetSoundString(preparing);
        }

        public override String GetAnimationName()
        {
            return definition.GetAnimationString(owner.Orientation, preparing);
        }

        public override bool CheckPrerequisites()
        {
            // Is spawning?
            if (spawning)
            {
                // Counts down by the last frame interval and clamps at zero. A delay of 300 with
                // intervals of 16 therefore ends on the nineteenth check, and the check that
                // reaches zero falls through and may start an attack at once.
                spawnTime = Math.Max(0, spawnTime - owner.Room.Stage.Timer.LastInterval);

                if (spawnTime == 0)
                {
                    spawning = false;
                }
                else
                {
                    return false;
                }
            }

            // Is attacking?
            if (attacking)
            {
                // The update that ends the attack phase also returns false, handing control to
                // other behaviors.
                if (owner.Room.Stage.Timer.TimeSince(attackTime) >= definition.AttackTime)
                {
                    attacking = false;
                    return false;
                }
                else
                {
                    owner.SetDesiredSpeed(Vector2.Zero);
                }

                return true;
            }

            // Is preparing?
            if (preparing)
            {
                // The hit lands on the first check at or after PrepareTime. If AttackTime is
                // non-zero, Attack opens the attack phase, which later checks then hold.
                if (owner.Room.Stage.Timer.TimeSince(prepareTime) >= definition.PrepareTime)
                {
                    Attack();
                    preparing = false;
                }
                
                owner.SetDesiredSpeed(Vector2.Zero);

                return true;
            }

            if (ag.CanAttack())
            {
                // Instant attack
                if (definition.PrepareTime == 0 && definition.AttackTime == 0)
                {
                    Attack();
                    return false;
                }
                else if (definition.PrepareTime != 0)
                {
                    preparing = true;
                    prepareTime = owner.Room.Stage.Timer.TotalTime;

                    // Facing is set when preparing starts and set again in Attack, so the final
                    // facing follows where the target is when the hit lands.
                    if (definition.AimPlayer)
                    {
                        // The sign of the horizontal gap (-1, 0 or 1) is cast straight to
                        // EntityOrientation.
                        owner.SetOrientation((EntityOrientation)Math.Sign(owner.Room.EnemyTarget.Position.X - owner.Position.X));
                    }
                }
                else
                {
                    Attack();
                    attacking = true;
                    attackTime = owner.Room.Stage.Timer.TotalTime;
                }

                owner.SetDesiredSpeed(Vector2.Zero);

                return true;
            }

            return false;
        }          

        void Attack()
        {
            if (definition.AimPlayer)
            {
                Vector2 p = owner.Room.EnemyTarget.Position;
                owner.SetOrientation((EntityOrientation)Math.Sign(p.X - owner.Position.X));
            }

            ag.Attack(owner.Orientation);

            if (definition.AttackTime != 0)
            {
                attacking = true;
                attackTime = owner.Room.Stage.Timer.TotalTime;
            }
        }

        public override void OnEnabled()
        {
        }

        public override void PerformAction()
        {
        }
    }
}
