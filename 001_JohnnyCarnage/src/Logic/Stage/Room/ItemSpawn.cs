/*
 * Records one item spawn point in a room: the position and ItemSpawnDefinition are fixed in the
 * constructor and exposed read-only.
 */
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Definition;

namespace JohnnyCarnage.Logic.Stage.Room
{
    class ItemSpawn
    {
        private ItemSpawnDefinition definition;
        public ItemSpawnDefinition Definition
        {
            get { return definition; }
        }

        private Room room;
        private Vector2 position;

        public Vector2 Position
        {
            get { return position; }
        }

        public ItemSpawn(Room room, Vector2 position, ItemSpawnDefinition definition)
        {
            this.room = room;
            this.position = position;
            this.definition = definition;
        }
    }
}
