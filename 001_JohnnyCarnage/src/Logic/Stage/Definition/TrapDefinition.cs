using System.Linq;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Global;

using Qx = Quasar.Global.XDocHelper;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    /// <summary>
    /// Defines the properties of a Trap.
    /// </summary>
    internal class TrapDefinition : RoomContentDefinition
    {
        /// <summary>
        /// The type of the Trap.
        /// </summary>
        TrapTypes trapType;

        /// <summary>
        /// The type of the Trap.
        /// </summary>
        public TrapTypes TrapType { get { return trapType; } }

        /// <summary>
        /// Creates a new TrapDefinition instance.
        /// </summary>
        public TrapDefinition() { }

        /// <summary>
        /// Creates a new Trap instance.
        /// </summary>
        /// <param name="room">The room the Trap is spawned in.</param>
        /// <param name="position">The position of the Trap.</param>
        protected override void CreateInstance(Room.Room room, Int2 position)
        {
            // Add the trap.
            room.AddContent(new Trap(room, GameGlobals.TilePosition(position), this));
        }

        /// <summary>
        /// Parses the data from an xml element.
        /// </summary>
        /// <param name="xe">The element to parse.</param>
        protected override void Parse(XElement xe)
        {
            // Call the base parse method.
            base.Parse(xe);

            // Obtain the trap type.
            trapType = Parsing.ParseTrapType(Qx.GetAttribute(xe, "type"));
        }
    }
}
