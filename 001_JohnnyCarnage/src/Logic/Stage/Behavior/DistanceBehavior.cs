/*
 * Chooses among child behaviors by the owner's distance to the room's enemy target, falling back
 * to a default outside every band. Each check selects a behavior and asks whether it can act. Only
 * if it can does it become current, and its OnEnabled is called when it becomes current after not
 * being so. Animation, sound, action and collisions go to the current behavior; with none, the
 * enemy stops.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class DistanceBehavior : Behavior
    {
        // Entity
        Enemy owner;
        // Behavior selection:
        DistanceBehaviorDefinition definition;
        Behavior defaultBehavior;
        Behavior currentBehavior;
        List<KeyValuePair<float, Behavior>> behaviors = new List<KeyValuePair<float, Behavior>>();
        
        public DistanceBehavior(Enemy owner, DistanceBehaviorDefinition definition)
        {
            this.definition = definition;
            this.owner = owner;

            if (definition.DefaultBehavior != null)
            {
                defaultBehavior = definition.DefaultBehavior.CreateBehavior(owner, owner.Room);
            }

            // Children are built in definition order, and CheckPrerequisites relies on that order.
            foreach (var kvp in definition.Behaviors)
            {
                Behavior behavior = kvp.Value.CreateBehavior(owner, owner.Room);
                behaviors.Add(new KeyValuePair<float, Behavior>(kvp.Key, behavior));
            }

            currentBehavior = null;
        }

        public override string GetAnimationName()
        {
            if (currentBehavior != null)
            {
                return currentBehavior.GetAnimationName();
            }

            return "";
        }

        public override string GetSoundName()
        {
            if (currentBehavior != null)
            {
                return currentBehavior.GetSoundName();
            }

            return "";
        }

        public override bool CheckPrerequisites()
        {
            float distance = Vector2.Distance(owner.Room.EnemyTarget.Position, owner.Position);

            // Select current behavior
            Behavior selected = null;

            // Scans from the end and takes the first band whose limit covers the distance, so
            // later entries win. With bands (100 chase, 30 attack), a distance of 20 picks attack,
            // 50 picks chase and 150 falls to the default.
            for (int i = behaviors.Count - 1; i >= 0; --i)
            {
                if (distance <= behaviors[i].Key)
                {
                    selected = behaviors[i].Value;
                    break;
                }
            }

            if (selected == null)
            {
                selected = defaultBehavior;
            }

            if (selected == null)
            {
                currentBehavior = null;
                return false;
            }

            // The selected behavior is different than the current one, 
            // so make it enabled
            bool result = selected.CheckPrerequisites();

            // A failing check clears the current behavior, so a later success of that same
            // behavior calls OnEnabled again.
            if (result)
            {
                if (currentBehavior != selected)
                {
                    currentBehavior = selected;
                    currentBehavior.OnEnabled();
                }
            }
            else
            {
                currentBehavior = null;
            }

            return result;
        }

        public override void PerformAction()
        {
            if (currentBehavior != null)
            {
                currentBehavior.PerformAction();
            }
            else
            {
                // With no current behavior the enemy is brought to a stop.
                owner.SetDesiredSpeed(Vector2.Zero);
            }
        }

        public override void OnEnabled()
        {

        }

        public override void OnCollision(TilePhysics.TileSide side)
        {
            base.OnCollision(side);

            if (currentBehavior != null)
            {
                currentBehavior.OnCollision(side);
            }
        }
    }
}
