/*
 * Loads every room layout file in the Rooms content folder once, on first use of the class, and
 * groups the parsed layouts by room type. GetLayouts then hands out the layouts whose level range
 * covers a given level.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Quasar.Global;
using Quasar.ContentPipeline;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    static class RoomLayoutDefinitionManager
    {
        /// <summary>
        /// Appends to result without clearing it, and an unknown room type adds nothing. Bounds are
        /// inclusive: a layout with MinLevel 2 and MaxLevel 4 matches levels 2, 3 and 4.
        /// </summary>
        public static void GetLayouts(RoomTypes roomType, int level, List<RoomLayoutDefinition> result)
        {
            List<RoomLayoutDefinition> tempList;
            if (!layouts.TryGetValue(roomType, out tempList)) return;

            foreach (RoomLayoutDefinition layout in tempList)
            {
                if (layout.MinLevel <= level && layout.MaxLevel >= level)
                {
                    result.Add(layout);
                }
            }
        }


        static RoomLayoutDefinitionManager()
        {
            LoadLayouts();
        }

        private const string LAYOUT_FOLDER = "Rooms";
        /// <summary>
        /// Initialized before the static constructor body runs, so LoadLayouts can fill it even
        /// though it is declared after the constructor.
        /// </summary>
        private static Dictionary<RoomTypes, List<RoomLayoutDefinition>> layouts = new Dictionary<RoomTypes, List<RoomLayoutDefinition>>();
        private static List<RoomLayoutDefinition> tempList = new List<RoomLayoutDefinition>();
        private static void LoadLayouts()
        {

            DirectoryManager.DirectoryInfo directoryContent = DirectoryManager.GetDirectory(LAYOUT_FOLDER);
            directoryContent.GetFiles();

            foreach (DirectoryManager.FileInfo file in directoryContent.GetFiles())
            {
                XmlSource xmlCode = Quasar.Global.Engine.ContentManager.Load<XmlSource>(file.FullPath);
                XDocument doc = XDocument.Parse(xmlCode.XmlCode);
                foreach (XElement xe in doc.Root.Elements())
                {
                    // Each root child's element name picks its room type. Layouts of one type from
                    // different files share one list, in file order and then element order.
                    RoomTypes type = Parsing.ParseRoomType(xe.Name.LocalName);

                    List<RoomLayoutDefinition> typeLayouts;
                    if (!layouts.TryGetValue(type, out typeLayouts))
                    {
                        typeLayouts = new List<RoomLayoutDefinition>();
                        layouts.Add(type, typeLayouts);
                    }

                    RoomLayoutDefinition layout = RoomLayoutDefinition.ParseXml(xe);
                    typeLayouts.Add(layout);
                }
            }
        }
    }
}
