/*
 * A room item that the player picks up by touching it: its body collides only with category 2, and
 * a successful Player.PickItem removes it from the room.
 */
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Definition;
using TilePhysics;
using JohnnyCarnage.Logic.Stage;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class Pickable : RoomContent
    {
        private PickItemType itemType;
        public PickItemType ItemType
        {
            get { return itemType; }
        }

        public Pickable(JohnnyCarnage.Logic.Stage.Room.Room room, Vector2 position, PickItemType itemType)
            : base(room, position, GameGlobals.PickItemSize)
        {
            this.itemType = itemType;
        }
        private bool pickable = true;

        protected override void InitPhysics(World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);
            entityBody.OnBodyCollision += entityBody_OnBodyCollision;
            entityBody.CollisionCategories = Category.Cat5;
            // Category 5 for this body; only category-2 bodies produce collisions with it.
            entityBody.CollideWith = Category.Cat2;
        }

        bool entityBody_OnBodyCollision(Body arg1, Body arg2)
        {
            if (!pickable)
            {
                // After a pick the handler returns false at once, so later contacts give no second
                // pick.
                return false;
            }
            if (pickable)
            {
                Player p = arg2.Tag as Player;
                if (p != null)
                {
                    // If PickItem refuses the item, it stays pickable; bodies that are not a
                    // Player are ignored, but the handler still returns true.
                    if (p.PickItem(itemType))
                    {
                        pickable = false; Room.RemoveContent(this);
                    }
                }
            }
            return true;
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
