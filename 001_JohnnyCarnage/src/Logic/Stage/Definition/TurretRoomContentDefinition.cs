/*
 * Room content that adds a turret at a tile position, converted to world coordinates, using a
 * randomly chosen turret definition; parsing adds nothing to the base behaviour.
 */
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class TurretRoomContentDefinition : RoomContentDefinition
    {
        public TurretRoomContentDefinition()
        {

        }

        protected override void CreateInstance(Room.Room room, Int2 position)
        {
            // A new random pick is made for each instance, so turrets created from one definition
            // can differ.
            TurretDefinition turretDef = TurretDefinitionManager.GetRandomTurret();
            room.AddContent(
                new Turret(room, GameGlobals.TilePosition(position), turretDef));
        }

        protected override void Parse(System.Xml.Linq.XElement xe)
        {
            base.Parse(xe);
        }
    }
}
