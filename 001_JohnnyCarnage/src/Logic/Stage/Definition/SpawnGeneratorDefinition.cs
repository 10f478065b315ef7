/*
 * Describes a spawn generator in room data: it reads a "tag" attribute on top of the base fields
 * and, when instantiated, adds a SpawnGenerator at the tile's world position.
 */
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Global;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class SpawnGeneratorDefinition : RoomContentDefinition
    {

        private string tag;

        public string Tag { get { return tag; } }

        protected override void CreateInstance(Room.Room room, Int2 position)
        {
            room.AddContent(new SpawnGenerator(room, GameGlobals.TilePosition(position), this));
        }

        protected override void Parse(System.Xml.Linq.XElement xe)
        {
            base.Parse(xe);

            // The tag is kept as raw text; it is up to the generator how it is used.
            tag = XDocHelper.GetAttribute(xe, "tag");
        }
    }
}
