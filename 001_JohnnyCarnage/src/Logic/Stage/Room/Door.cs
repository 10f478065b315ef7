/*
 * Represents a room door that unlocks once enough items have been picked up, and works out where a
 * player passing through it should be placed.
 */
using JohnnyCarnage.Logic.Stage.Definition;
using TilePhysics;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class Door : RoomContent
    {
        private DoorDefinition definition;
        bool unlocked;

        public DoorDefinition Definition { get { return definition; } }
        public bool Unlocked { get { return unlocked; } }

        public void CheckUnlock(int pickedItems)
        {
            // The threshold is fixed at 5; once unlocked, a door never relocks, because nothing in
            // the class resets the flag.
            if (pickedItems >= 5)
            {
                Unlock();
            }
        }

        private void Unlock()
        {
            unlocked = true;
        }

        public Door(Room room, Vector2 position, DoorDefinition definition) : base(room, position, GameGlobals.DoorSize)
        {
            this.definition = definition;
        }

        /// <summary>
        /// The position at which the player is teleported when the door is trasversed.
        /// </summary>
        public Vector2 PlayerPosition
        {
            get
            {
                // Moves from the door centre down half the door height, then up half the player
                // height. With door Y 10, height 4 and player height 2 this gives 10 − 2 + 1 = 9.
                return Position - new Vector2(0, Size.Y * 0.5f) + new Vector2(0, GameGlobals.PlayerSize.Y * 0.5f);
            }
        }

        protected override void InitPhysics(World world, Vector2 radius)
        {
            base.InitPhysics(world, radius);
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
