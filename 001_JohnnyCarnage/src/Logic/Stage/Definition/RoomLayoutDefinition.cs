/*
 * Parses a room layout from XML: a level range, a table of content definitions keyed by character,
 * and a text grid of tiles. ParseXml loads the content table before the grid because each unknown
 * grid character is looked up there, and its position is recorded on the matching content
 * definition. The grid is stored bottom-up, so row 0 is the last line of text.
 */
using System;
using System.Collections.Generic;
using Quasar.Global;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class RoomLayoutDefinition
    {
        /// <summary>
        /// Keyed by each content's character; Dictionary.Add throws if two entries use the same
        /// character.
        /// </summary>
        private Dictionary<char, RoomContentDefinition> roomData = new Dictionary<char, RoomContentDefinition>();
        /// <summary>
        /// Same entries as the dictionary, kept in file order.
        /// </summary>
        private List<RoomContentDefinition> roomDataList = new List<RoomContentDefinition>();

        private TileTypes[,] tiles;
        private Int2 roomSize;

        private int minLevel;
        private int maxLevel;

        public TileTypes[,] Tiles { get { return tiles; } }
        public Int2 RoomSize { get { return roomSize; } }
        public List<RoomContentDefinition> RoomDataList { get { return roomDataList; } }

        public int MinLevel { get { return minLevel; } }
        public int MaxLevel { get { return maxLevel; } }

        public static RoomLayoutDefinition ParseXml(XElement xe)
        {
            RoomLayoutDefinition rld = new RoomLayoutDefinition();
            rld.minLevel = xe.ParseIntAttribute("minLevel");
            rld.maxLevel = xe.ParseIntAttribute("maxLevel");
            // Required: if the element is missing, reading its Value below throws.
            XElement tilesElement = xe.Element("RoomLayout");
            XElement roomDataElement = xe.Element("TileData");
            if (roomDataElement != null)
            {
                foreach (XElement c in roomDataElement.Elements())
                {
                    RoomContentDefinition r = RoomContentDefinition.ParseXml(c);
                    rld.roomData.Add(r.Char, r);
                    rld.roomDataList.Add(r);
                }
            }
            ParseTiles(rld, tilesElement.Value);
            return rld;
        }

        private static void ParseTiles(RoomLayoutDefinition rld, string text)
        {
            // The grid text has to start and end with a line break, so the first and last entries
            // are blank; "\nX.X\n...\n" splits into 4 entries, giving width 3 and height 2.
            string[] lines = text.Split('\n');
            int width = lines[1].Length;
            int height = lines.Length - 2; // Two jump lines!
            rld.roomSize = new Int2(width, height);
            rld.tiles = new TileTypes[width, height];
            for (int y = 0; y < height; y++)
            {
                // Rows are read in reverse: with height 2, y 0 reads lines[2] and y 1 reads
                // lines[1], so the bottom text row becomes y 0.
                string line = lines[height - y];
                // A line shorter than the width stops parsing, and that row and every row above it
                // keep the array's default value.
                if(line.Length < width) {
                    return;
                }
                for (int x = 0; x < width; x++)
                {
                    rld.tiles[x, y] = ParseTile(rld, line[x], new Int2(x, y));
                }
            }
        }

        private static TileTypes ParseTile(RoomLayoutDefinition rld, char value, Int2 pos)
        {
            switch (value)
            {
                case '.':
                    return TileTypes.Empty;
                case 'X':
                    return TileTypes.Block;
                case '=':
                    return TileTypes.Platform;
                // Any other character gives an empty tile; if it names a content definition its
                // position is recorded there, and unknown characters are ignored.
                default:
                    RoomContentDefinition rcd;
                    if (rld.roomData.TryGetValue(value, out rcd))
                    {
                        rcd.AddPosition(pos);
                    }
                    return TileTypes.Empty;
            }
        }
    }
}
