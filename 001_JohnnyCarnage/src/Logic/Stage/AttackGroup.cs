/*
 * Fires a list of attacks together under one shared cooldown. The constructor builds one attack
 * per definition entry, passing itself as their group, and picks a randomised interval. Attack
 * fires every attack in order once enough stage time has passed, then restarts the cooldown with a
 * new random interval. FireRateFactor scales the elapsed time, so values above 1 shorten the wait
 * and values below 1 lengthen it.
 */
using System;
using System.Collections.Generic;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Attack;
using JohnnyCarnage.Logic.Stage.Definition;

namespace JohnnyCarnage.Logic.Stage
{
    class AttackGroup
    {
        private CharacterEntity owner;

        public CharacterEntity Owner
        {
            get { return owner; }
        }

        private AttackGroupDefinition definition;
        private List<Attack.Attack> attacks = new List<Attack.Attack>();
        private long lastShot;
        private int nextInterval;
        private float fireRateFactor = 1;
        public float FireRateFactor
        {
            get { return fireRateFactor; }
            set { fireRateFactor = value; }
        }
        
        public AttackGroup(CharacterEntity owner, AttackGroupDefinition definition)
        {
            this.owner = owner;
            this.definition = definition;

            foreach (AttackDefinition ad in definition.Attacks)
            {
                Attack.Attack a = ad.CreateAttack(this);
                attacks.Add(a);
            }

            // Starts lastShot far enough in the past that, with a factor of 1, the largest
            // possible interval has already elapsed at stage time 0.
            lastShot = -definition.FireInterval - definition.RandFireInterval;
            // The upper bound of Next is exclusive, so the interval falls within FireInterval ±
            // RandFireInterval inclusive; 500 and 100 give 400 to 600.
            nextInterval = definition.FireInterval + GameMath.Random.Next(-definition.RandFireInterval, definition.RandFireInterval + 1);
        }

        public bool CanAttack()
        {
            // The same test that Attack uses, but without resetting the cooldown.
            return owner.Room.Stage.Timer.TimeSince(lastShot) * fireRateFactor >= nextInterval;
        }

        public bool Attack(EntityOrientation orientation)
        {
            if (owner.Room.Stage.Timer.TimeSince(lastShot) * fireRateFactor >= nextInterval)
            {
                // The cooldown is restarted before any attack runs, so every attack in the group
                // shares a single shot time.
                lastShot = owner.Room.Stage.Timer.TotalTime;
                nextInterval = definition.FireInterval + GameMath.Random.Next(-definition.RandFireInterval, definition.RandFireInterval + 1);
                foreach (Attack.Attack a in attacks)
                {
                    a.DoAttack(orientation);
                }
                return true;
            }

            return false;
        }
    }
}
