using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Definition
{

    class WeaponDefinition
    {

        public static WeaponDefinition ParseXml(XElement xe)
        {
            WeaponDefinition def = new WeaponDefinition();
            // The weapon takes its name from the XML element name, not from an attribute.
            def.name = xe.Name.LocalName;
            def.isDefault = XDocHelper.ParseBoolAttribute(xe, "default");
            def.isAutomatic = XDocHelper.ParseBoolAttribute(xe, "automatic");
            def.kickback = XDocHelper.ParseFloatAttribute(xe, "kickback");
            def.ammo = XDocHelper.ParseIntAttribute(xe, "ammo");
            def.tile = XDocHelper.ParseIntAttribute(xe, "tile");

            // Muzzle flash and bullet case are on unless the XML turns them off; the back hand
            // tile defaults to 9 and the front hand tile to 0.
            def.muzzle = XDocHelper.ParseBoolAttribute(xe, "muzzle", true);

            def.frontHand = XDocHelper.ParseIntAttribute(xe, "frontHand", 0);
            def.backHand = XDocHelper.ParseIntAttribute(xe, "backHand", 9);

            def.bulletCase = XDocHelper.ParseBoolAttribute(xe, "bulletCase", true);
            // When bulletCase is false, bulletCaseColor is left at Vector3.Zero rather than the
            // default color.
            if (def.bulletCase)
                def.bulletCaseColor = XDocHelper.ParseColor3Attribute(xe, "bulletCaseColor", defaultBulletCaseColor);

            def.bulletParameters = Logic.Stage.Bullet.BulletSpawnParameters.ParseParameters(xe);
            // The weapon's attacks come from its child element named "Attack".
            def.attackGroupDefinition = AttackGroupDefinition.ParseXml(xe.Element("Attack"));

            // tags
            string[] tags = XDocHelper.GetAttribute(xe, "tags").Split(',');
            for(int i=0; i<tags.Length; i++)
            {
                def.tags.Add(tags[i]);
            }

            return def;
        }

        /// <summary>
        /// (Property) Name of the weapon.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// (Property) Determine if this is a default weapon.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
        }

        /// <summary>
        /// (Property) AttackGroupDefinition of the weapon
        /// </summary>
        public AttackGroupDefinition AttackGroupDefinition
        {
            get { return attackGroupDefinition; }
        }

        /// <summary>
        /// (Property) BulletParameters of this weapon
        /// </summary>
        public Logic.Stage.Bullet.BulletSpawnParameters BulletParameters
        {
            get { return bulletParameters; }
        }

        /// <summary>
        /// (Property) Determine if a bullet case can appear when shooting this weapon
        /// </summary>
        public bool HasBulletCase
        {
            get { return bulletCase; }
        }

        /// <summary>
        /// (Property) getter of the defaultBulletCaseColor member
        /// </summary>
        public static Vector3 DefaultBulletCaseColor
        {
            get { return defaultBulletCaseColor; }
        }

        /// <summary>
        /// (Property) The bullet case color of the weapon's ammunition
        /// </summary>
        public Vector3 BulletCaseColor
        {
            get { return bulletCaseColor; }
        }

        /// <summary>
        /// (Property) Weapon's sprite tile id
        /// </summary>
        public int Tile
        {
            get { return tile; }
        }

        /// <summary>
        /// (Property) Front hand sprite tile id
        /// </summary>
        public int FrontHandTile
        {
            get { return frontHand; }
        }

        /// <summary>
        /// (Property) Back hand sprite tile id
        /// </summary>
        public int BackHandTile
        {
            get { return backHand; }
        }

        /// <summary>
        /// (Property) Kickback of weapon
        /// </summary>
        public float Kickback
        {
            get { return kickback; }
        }

        /// <summary>
        /// (Property) Determine if this weapon is an automatic kind
        /// </summary>
        public bool IsAutomatic
        {
            get { return isAutomatic; }
        }

        /// <summary>
        /// (Property) Amount of ammunition for weapon.
        /// </summary>
        public int Ammo
        {
            get { return ammo; }
        }

        /// <summary>
        /// (Property) Determine if the muzzle flash should appear when using this weapon
        /// </summary>
        public bool Muzzle
        {
            get { return muzzle; }
        }

        /// <summary>
        /// Tags of this weapon
        /// </summary>
        public List<string> Tags
        {
            get { return tags; }
        }



        private string name;
        private bool isDefault;
        private AttackGroupDefinition attackGroupDefinition;
        private Bullet.BulletSpawnParameters bulletParameters;
        private bool bulletCase;
        private Vector3 bulletCaseColor;
        private int tile;
        private int frontHand;
        private int backHand;
        private float kickback;
        private bool isAutomatic;
        private int ammo;
        /// <summary>
        /// Initialised to true to match the default used when parsing.
        /// </summary>
        private bool muzzle = true;
        private List<string> tags = new List<string>();

        //
        private static Vector3 defaultBulletCaseColor = new Vector3(1f, 0.8f, 0.3f);

    }
}
