/*
 * Door room content: for each stored tile position, it builds a Door at the position
 * GameGlobals.TilePosition returns and adds that Door to the room.
 */
using System.Xml.Linq;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    internal class DoorDefinition : RoomContentDefinition
    {
        public DoorDefinition()
        {
            
        }

        protected override void CreateInstance(Room.Room room, Quasar.Global.Int2 position)
        {
            Room.Door door = new Room.Door(room, GameGlobals.TilePosition(position), this);

            room.AddContent(door);
        }

        protected override void Parse(XElement xe)
        {
            base.Parse(xe);
        }
    }
}
