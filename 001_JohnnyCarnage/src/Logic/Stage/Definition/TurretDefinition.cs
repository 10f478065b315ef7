/*
 * Holds one turret type read from XML. ParseXml takes the name from the element, numbers and flags
 * from its attributes, bullet spawn parameters from the same element and the attack group from its
 * Attack child, and the properties expose the result.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Definition;
using Quasar.Audios;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class TurretDefinition
    {
        private string name;
        public string Name
        {
            get { return name; }
        }
        
        private Definition.AttackGroupDefinition attackGroupDefinition;
        public AttackGroupDefinition AttackGroupDefinition
        {
            get { return attackGroupDefinition; }
        }

        /// <summary>
        /// A shared fallback colour; because Vector3 is a struct, each turret's BulletCaseColor
        /// holds its own copy taken at parse time.
        /// </summary>
        private static Vector3 defaultBulletCaseColor = new Vector3(1, 0.8f, 0.3f);
        private Bullet.BulletSpawnParameters bulletParameters;
        public Bullet.BulletSpawnParameters BulletParameters
        {
            get { return bulletParameters; }
        }

        private bool bulletCase = false;
        public bool HasBulletCase
        {
            get { return bulletCase; }
        }
        
        public static Vector3 DefaultBulletCaseColor
        {
            get { return defaultBulletCaseColor; }
        }

        private bool muzzle = false;
        public bool Muzzle
        {
            get { return muzzle; }
        }

        private Vector3 bulletCaseColor;
        public Vector3 BulletCaseColor
        {
            get { return bulletCaseColor; }
        }

        private int tile;
        public int Tile
        {
            get { return tile; }
        }

        private int ammo;
        public int Ammo
        {
            get { return ammo; }
        }

        private float range;
        public float Range
        {
            get { return range; }
        }
        
        private List<string> tags = new List<string>();
        public List<string> Tags
        {
            get { return tags; }
        }

        public TurretDefinition()
        {
            
        }

        public static TurretDefinition ParseXml(XElement xe)
        {
            TurretDefinition res = new TurretDefinition();
            res.name = xe.Name.LocalName;

            res.ammo = XDocHelper.ParseIntAttribute(xe, "ammo");
            res.tile = XDocHelper.ParseIntAttribute(xe, "tile");
            res.muzzle = XDocHelper.ParseBoolAttribute(xe, "muzzle");
            res.range = XDocHelper.ParseFloatAttribute(xe, "range");

            res.bulletCase = XDocHelper.ParseBoolAttribute(xe, "bulletCase");
            // The custom colour is read only when bulletCase is true and the attribute exists.
            // Otherwise, including for turrets with no bullet case, the default is stored.
            if (res.bulletCase && xe.HasAttribute("bulletCaseColor"))
            {
                res.bulletCaseColor = XDocHelper.ParseColor3Attribute(xe, "bulletCaseColor");
            }
            else
            {
                res.bulletCaseColor = defaultBulletCaseColor;
            }
            // Bullet parameters come from the turret element itself, so its attributes serve both
            // this class and BulletSpawnParameters.
            res.bulletParameters = Bullet.BulletSpawnParameters.ParseParameters(xe);
            
            res.attackGroupDefinition = AttackGroupDefinition.ParseXml(xe.Element("Attack"));
           

            // Split keeps empty and untrimmed pieces, so "a,,b" yields an empty middle tag.
            string[] tags = xe.GetAttribute("tags").Split(',');
            for (int i = 0; i < tags.Length; i++)
            {
                res.tags.Add(tags[i]);
            }

            return res;
        }
    }
}
