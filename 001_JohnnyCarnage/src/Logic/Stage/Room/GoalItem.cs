/*
 * A pickup the player collects by touching it. Its body collides only with category 2. The first
 * contact from a body tagged with a Player calls PickGoalItem and records the time, and 2000 timer
 * units later the item removes itself from the room.
 */
using System;
using JohnnyCarnage.Logic.Stage;
using TilePhysics;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class GoalItem : RoomContent
    {
        bool picked;
        long pickTime;
        int variation;

        public bool Picked { get { return picked; } }
        public long PickTime { get { return pickTime; } }
        public int Variation { get { return variation; } }

        public GoalItem(Room room, Vector2 position)
            : base(room, position, GameGlobals.GoalItemSize)
        {
            // The upper bound is exclusive, so the variation is 1, 2 or 3.
            variation = GameMath.Random.Next(1, 4);
       
        }

        protected override void InitPhysics(World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);

            // Runs from the Entity constructor, before this class's constructor body.
            entityBody.OnBodyCollision += new Func<Body, Body, bool>(entityBody_OnBodyCollision);
            entityBody.CollisionCategories = Category.Cat5;
            entityBody.CollideWith = Category.Cat2;

        }

        bool entityBody_OnBodyCollision(Body arg1, Body arg2)
        {
            // Once the item is picked, every contact returns false and no second pick happens.
            if (picked)
            {
                return false;
            }
            
            if (!picked)
            {
                // Only the second body's Tag is checked for the player.
                Player player = arg2.Tag as Player;

                if (player != null)
                {
                    player.PickGoalItem();
                    picked = true; 
                    pickTime = Room.Stage.Timer.TotalTime;
                }
            }
            

            return true;
        }

        #region IUpdateable Members

        public override void Update()
        {
            // Removal is requested on every update once 2000 have passed since the pick.
            if (picked && Room.Stage.Timer.TimeSince(pickTime) >= 2000)
            {
                Room.RemoveContent(this);
            }

            base.Update();
        }
        #endregion
    }
}
