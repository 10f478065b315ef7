/*
 * Picks one active behavior per update from an ordered list. The first behavior whose Update
 * returns true becomes current, and every behavior after it is reset; earlier ones that returned
 * false are not reset. Collisions go only to the behavior chosen by the latest Update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Behavior;

namespace JohnnyCarnage.Logic.Stage
{
    class BehaviorGroup
    {
        List<Behavior.Behavior> behaviorList;
        Behavior.Behavior current;

        public Behavior.Behavior Current { get { return current; } }

        public BehaviorGroup()
        {
            behaviorList = new List<Behavior.Behavior>();
        }

        public void AddBehavior(Behavior.Behavior b)
        {
            behaviorList.Add(b);
        }

        public Behavior.Behavior Update()
        {
            // Cleared on each update, so Current and Collided see null when no behavior wins.
            current = null;

            foreach (Behavior.Behavior b in behaviorList)
            {
                if (current == null)
                {
                    if (b.Update())
                    {
                        current = b;
                    }
                }
                else
                {
                    b.Reset();
                }
            }

            return current;
        }

        public void Collided(TilePhysics.TileSide side)
        {
            if (current != null)
            {
                current.OnCollision(side);
            }
        }
    }
}
