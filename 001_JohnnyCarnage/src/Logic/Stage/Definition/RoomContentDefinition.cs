/*
 * Base for the kinds of room content read from stage XML. ParseXml picks a subclass from the
 * element name, and Parse reads the element's char attribute. Positions are added through
 * AddPosition, and CreateInstances then asks the subclass to build one object for each stored
 * position in the given room.
 */
using System;
using System.Collections.Generic;
using Quasar.Global;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    internal abstract class RoomContentDefinition
    {
        private char charId;

        /// <summary>
        /// Positions keep their insertion order and are not checked for duplicates, so a repeated
        /// position yields two instances.
        /// </summary>
        private List<Int2> positions = new List<Int2>();

        public List<Int2> Positions
        {
            get { return positions; }
        }

        public char Char
        {
            get { return charId; }
        }

        public void AddPosition(Int2 position)
        {
            positions.Add(position);
        }

        protected RoomContentDefinition()
        {

        }

        public void CreateInstances(Room.Room room)
        {
            foreach (var position in positions)
                CreateInstance(room, position);
        }

        protected abstract void CreateInstance(Room.Room room, Int2 position);

        public static RoomContentDefinition ParseXml(XElement xe)
        {
            RoomContentDefinition definition = null;

            // Only the element's local name chooses the type, so any namespace is ignored. For
            // example, an element named Door yields a DoorDefinition.
            switch (xe.Name.LocalName)
            {
                case "Spawn":
                    definition = new SpawnGeneratorDefinition();
                    break;
                case "Enemy":
                    definition = new EnemyRoomContentDefinition();
                    break;
                case "VendingMachine":
                    definition = new VendingMachineDefinition();
                    break;
                case "Trap":
                    definition = new TrapDefinition();
                    break;
                case "Door":
                    definition = new DoorDefinition();
                    break;
                case "ItemSpawn":
                    definition = new ItemSpawnDefinition();
                    break;
                case "Turret":
                    definition = new TurretRoomContentDefinition();
                    break;
                default:
                    break;
            }

            definition.Parse(xe);

            return definition;
        }

        protected virtual void Parse(XElement xe)
        {
            // Only the first character of the attribute value is kept as the identifier.
            this.charId = xe.GetAttribute("char", "1")[0];
        }
    }
}
