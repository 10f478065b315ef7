/*
 * Turns a parsed room-content entry into an ItemSpawn placed at the centre-based world position of
 * its tile, reusing the base parsing with no extra attributes.
 */
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Global;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class ItemSpawnDefinition : RoomContentDefinition
    {

        protected override void CreateInstance(Room.Room room, Int2 position)
        {
            // The grid position is converted to world coordinates here, so the ItemSpawn never
            // sees tile indices.
            room.AddItemSpawn(new ItemSpawn(room, GameGlobals.TilePosition(position), this));
        }

        protected override void Parse(System.Xml.Linq.XElement xe)
        {
            base.Parse(xe);
        }
    }
}
