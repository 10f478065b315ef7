/*
 * Describes a vending machine placed in a room: Parse reads the base fields and then the type
 * attribute, and CreateInstance adds a VendingMachine at the tile's world position.
 */
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class VendingMachineDefinition : RoomContentDefinition
    {
        private VendingType vendingType;
        public VendingType VendingType
        {
            get { return vendingType; }
        }

        public VendingMachineDefinition()
        {
        }

        /// <summary>
        /// The grid position is converted with GameGlobals.TilePosition before the machine is
        /// built.
        /// </summary>
        protected override void CreateInstance(JohnnyCarnage.Logic.Stage.Room.Room room, Int2 position)
        {
            room.AddContent(new Room.VendingMachine(room, GameGlobals.TilePosition(position), this));
        }

        protected override void Parse(System.Xml.Linq.XElement xe)
        {
            base.Parse(xe);
            vendingType = Parsing.ParseVendingType(xe.GetAttribute("type"));
        }
    }
}
