/*
 * Loads all turret definitions once, from the Turrets XML asset, the first time the class is used.
 * It then serves them by name or at random. Each child of the root element is parsed into a
 * TurretDefinition and stored in both the name dictionary and the list used for random picks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Quasar.Global;
using Quasar.ContentPipeline;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    internal static class TurretDefinitionManager
    {
        const string TURRETS_FILE = "Turrets";

        static Dictionary<string, TurretDefinition> weapons;

        static List<TurretDefinition> randomTurretList;

        public static Dictionary<string, TurretDefinition> Weapons
        {
            get { return weapons; }
        }

        static TurretDefinitionManager()
        {
            weapons = new Dictionary<string, TurretDefinition>();
            randomTurretList = new List<TurretDefinition>();
            
            LoadWeapons();
        }

        private static void LoadWeapons()
        {
            string assetName = TURRETS_FILE;
            var xmlSource = Engine.ContentManager.Load<XmlSource>(assetName);
            var doc = XDocument.Parse(xmlSource.XmlCode);

            TurretDefinition turret;
            foreach (XElement xe in doc.Root.Elements())
            {
                turret = TurretDefinition.ParseXml(xe);
                randomTurretList.Add(turret);
                // Dictionary.Add throws on a repeated name, which fails the static constructor and
                // leaves the class unusable.
                weapons.Add(turret.Name, turret);
            }
        }

        public static TurretDefinition GetTurret(string name)
        {
            TurretDefinition result;
            // An unknown name leaves result null, so callers get null instead of an exception.
            weapons.TryGetValue(name, out result);

            return result;
        }

        public static TurretDefinition GetRandomTurret()
        {
            return Quasar.Global.GameMath.Random.PickOne(randomTurretList);
        }
    }
}
