/*
 * Spawns an enemy for a room content slot. Parse gathers the enemy definitions registered under
 * the element's "tag" attribute. CreateInstance picks one of them at random for each instance.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class EnemyRoomContentDefinition : RoomContentDefinition
    {
        private List<EnemyDefinition> definitions = new List<EnemyDefinition>();

        /// <summary>
        /// The list of content definitions.
        /// </summary>
        public List<EnemyDefinition> Definitions { get { return definitions; } }

        protected override void CreateInstance(Room.Room room, Int2 position)
        {
            EnemyDefinition def = GameMath.Random.PickOne(definitions);
            // Passing true gives the new enemy a random wait of 250 to 1000 ms before its
            // behaviors start.
            room.SpawnEnemy(def, GameGlobals.TilePosition(position), true);
        }

        protected override void Parse(XElement xe)
        {
            base.Parse(xe);

            List<EnemyDefinition> defs = EnemyDefinitionManager.GetDefinition(xe.GetAttribute("tag"));
            // An unknown tag returns null, which leaves the list empty.
            if (defs != null)
                foreach (EnemyDefinition def in defs)
                    definitions.Add(def);
        }
    }
}
