using System.Collections.Generic;
using Quasar;
using Quasar.ContentPipeline;
using System.Xml.Linq;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    /// <summary>
    /// Holds the enemy definitions, grouped by name and tag.
    /// </summary>
    static class EnemyDefinitionManager
    {

        #region Constants
        private const string ENEMIES_FILE = "Enemies";
        #endregion

        /// <summary>
        /// Maps a name or a tag to every definition that carries it; one definition can appear
        /// under several keys.
        /// </summary>
        static Dictionary<string, List<EnemyDefinition>> definitions;

        /// <summary>
        /// Gets the enemy definitions for the given name or tag.
        /// </summary>
        /// <param name="tag">The name or tag of the enemies.</param>
        /// <returns>The matching definitions, or null if none exist.</returns>
        public static List<EnemyDefinition> GetDefinition(string tag)
        {
            List<EnemyDefinition> result;
            if (!definitions.TryGetValue(tag, out result))
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Static constructor of the manager.
        /// </summary>
        static EnemyDefinitionManager()
        {
            definitions = new Dictionary<string, List<EnemyDefinition>>();

            // The XML is loaded on first access of the class, so the content manager must already
            // be ready.
            LoadEnemies();
        }

        /// <summary>
        /// Loads the enemies file and adds all the enemy definitions.
        /// </summary>
        private static void LoadEnemies()
        {
            string file = ENEMIES_FILE;
            XmlSource source = Engine.ContentManager.Load<XmlSource>(file);

            XDocument doc = XDocument.Parse(source.XmlCode);

            foreach (var xe in doc.Root.Elements())
            {
                var def = EnemyDefinition.ParseXml(xe);

                // Registered under its own name and each tag, so lookups work by either; duplicate
                // names add to the same list.
                AddDefinition(def.Name, def);

                foreach (string tag in def.Tags)
                {
                    AddDefinition(tag, def);
                }
            }
        }

        private static void AddDefinition(string tag, EnemyDefinition definition)
        {
            List<EnemyDefinition> list;
            if (!definitions.TryGetValue(tag, out list))
            {
                list = new List<EnemyDefinition>();
                definitions.Add(tag, list);
            }
            list.Add(definition);
        }
    }
}
