/*
 * Loads the Weapons content file once, when the class is first used, into a name-keyed dictionary.
 * The weapon marked default is also kept apart, and every other weapon goes into the pool that
 * GetRandomWeapon draws from.
 */
using System;
using System.Collections.Generic;
using Quasar.Global;
using Quasar.ContentPipeline;
using System.Xml.Linq;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    static class WeaponDefinitionManager
    {
        private const string WEAPONS_FILE = "Weapons";
        private static Dictionary<String, WeaponDefinition> weapons = new Dictionary<string,WeaponDefinition>();
        public static Dictionary<String, WeaponDefinition> Weapons
        {
            get { return weapons; }
        }
        private static WeaponDefinition defaultWeapon;
        public static WeaponDefinition DefaultWeapon
        {
            get { return defaultWeapon; }
        }
        private static List<WeaponDefinition> randomWeaponList = new List<WeaponDefinition>();
        
        /// <summary>
        /// An unknown name returns the out parameter's default value instead of throwing.
        /// </summary>
        public static WeaponDefinition GetWeapon(string name)
        {
            WeaponDefinition def;
            weapons.TryGetValue(name, out def);
            return def;
        }

        public static WeaponDefinition GetRandomWeapon()
        {
            return GameMath.Random.PickOne(randomWeaponList);
        }

        static WeaponDefinitionManager()
        {
            LoadWeapons();
        }

        private static void LoadWeapons()
        {
            string path = WEAPONS_FILE;
            XmlSource xmlCode = Engine.ContentManager.Load<XmlSource>(path);
            XDocument doc = XDocument.Parse(xmlCode.XmlCode);

            foreach (XElement xe in doc.Root.Elements())
            {
                WeaponDefinition weapon = WeaponDefinition.ParseXml(xe);
                // If several weapons are marked default, the last one read wins; all of them stay
                // in the dictionary, but none of them enter the random pool.
                if (weapon.IsDefault)
                {
                    defaultWeapon = weapon;
                }
                else
                {
                    randomWeaponList.Add(weapon);
                }

                // Dictionary.Add throws on a repeated weapon name.
                weapons.Add(weapon.Name, weapon);
            }
        }
    }
}
