/*
 * Holds one enemy type read from XML. ParseXml fills a fresh instance from an element's attributes
 * and from its Sounds, Attacks, DieAttack, DeathSpawn, Spawn and Behaviors children, and read-only
 * properties expose the results. The element's own name becomes the enemy name. Collection
 * properties return the stored list or dictionary itself, so a caller that changes one changes the
 * definition for every user of it.
 */
using System;
using System.Collections.Generic;
using Quasar.Textures;
using Quasar.Meshes;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Logic.Stage.Behavior;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class EnemyDefinition
    {
        private string name;
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Used when the element has no spritesheet attribute.
        /// </summary>
        private string spritesheet = "SoulHard";
        public string SpriteSheet
        {
            get { return spritesheet; }
        }

        private List<string> tags = new List<string>();
        public List<string> Tags
        {
            get { return tags; }
        }

        private int health;
        public int Health
        {
            get { return health; }
        }

        /// <summary>
        /// Stays 1 unless an aspectRatio attribute is present.
        /// </summary>
        private float aspectRatio = 1;
        public float AspectRatio
        {
            get { return aspectRatio; }
        }
        private Vector2 size;
        public Vector2 Size
        {
            get { return size; }
        }

        private int hitDamage;
        public int HitDamage
        {
            get { return hitDamage; }
        }

        private bool fly;
        public bool Fly
        {
            get { return fly; }
        }

        private float dropChance;
        public float DropChance
        {
            get { return dropChance; }
        }

        private float mass;
        public float Mass
        {
            get { return mass; }
        }

        private int headTile;
        public int HeadTile
        {
            get { return headTile; }
        }

        /// <summary>
        /// Stays null when the element has no Sounds child, so readers have to check it first.
        /// </summary>
        private Dictionary<string, string> soundList = null;
        public Dictionary<string, string> SoundList
        {
            get { return soundList; }
        }

        private List<BehaviorDefinition> behaviors = new List<BehaviorDefinition>();
        public List<BehaviorDefinition> Behaviors
        {
            get { return behaviors; }
        }

        /// <summary>
        /// Keyed by each attack group's Id; Dictionary.Add throws if two groups share one.
        /// </summary>
        private Dictionary<int, AttackGroupDefinition> attacks = new Dictionary<int,AttackGroupDefinition>();
        public Dictionary<int, AttackGroupDefinition> Attacks
        {
            get { return attacks; }
        }

        private AttackGroupDefinition dieAttack;
        public AttackGroupDefinition DieAttack
        {
            get { return dieAttack; }
        }

        /// <summary>
        /// Each entry pairs a tag with a radius from one DeathSpawn element, in document order;
        /// repeated entries are kept.
        /// </summary>
        private List<KeyValuePair<string, float>> deathSpawns = new List<KeyValuePair<string,float>>();
        public List<KeyValuePair<string,float>> DeathSpawns
        {
            get { return deathSpawns; }
        }

        private int spawnMaxAlive;
        public int SpawnMaxAlive
        {
            get { return spawnMaxAlive; }
        }

        /// <summary>
        /// Spawn timing values. SpawnGenerator adds the stage timer's interval to its counters and
        /// divides by 1000 for seconds, so it treats these as milliseconds.
        /// </summary>
        private int spawnInterval;
        public int SpawnInterval
        {
            get { return spawnInterval; }
        }

        private int spawnDeathDelay;
        public int SpawnDeathDelay
        {
            get { return spawnDeathDelay; }
        }

        private int score;
        public int Score
        {
            get { return score; }
        }

        public EnemyDefinition()
        {
        }

        public static EnemyDefinition ParseXml(XElement xe)
        {
            EnemyDefinition res = new EnemyDefinition();
            // The element name, not an attribute, names the enemy.
            res.name = xe.Name.LocalName;
            
            if (XDocHelper.HasAttribute(xe, "spritesheet"))
                res.spritesheet = XDocHelper.GetAttribute(xe, "spritesheet");

            // Split keeps empty and untrimmed pieces: "a,,b" gives three tags with an empty middle
            // one, and "a, b" gives " b".
            string[] tags = XDocHelper.GetAttribute(xe, "tags").Split(',');
            for (int i = 0; i < tags.Length; i++)
            {
                res.tags.Add(tags[i]);
            }

            if (XDocHelper.HasAttribute(xe, "aspectRatio"))
                res.aspectRatio = XDocHelper.ParseFloatAttribute(xe, "aspectRatio");

            res.dropChance = XDocHelper.ParseFloatAttribute(xe, "drop_chance");
            res.score = XDocHelper.ParseIntAttribute(xe, "score");
            res.headTile = XDocHelper.ParseIntAttribute(xe, "headTile", 0);
            
            XElement element = xe.Element("Sounds");
            if (element != null)
            {
                res.soundList = new Dictionary<string, string>();
                foreach (XElement xsound in element.Elements())
                {
                    // Sounds without a src are skipped. The key is the child's element name and
                    // the path gets an Enemies/ prefix, so src boom becomes Enemies/boom; a
                    // repeated name throws.
                    if (XDocHelper.HasAttribute(xsound, "src"))
                        res.SoundList.Add(xsound.Name.LocalName, "Enemies/" + XDocHelper.GetAttribute(xsound, "src"));
                }
            }

            element = xe.Element("Attacks");
            if (element != null)
            {
                foreach (XElement xattacks in element.Elements())
                {
                    AttackGroupDefinition attack = AttackGroupDefinition.ParseXml(xattacks);
                    res.attacks.Add(attack.Id, attack);
                }
            }
            
            // Uses the same parser as Attacks but is kept apart and not added to the dictionary;
            // it is null when absent.
            element = xe.Element("DieAttack");
            if (element != null)
            {
                AttackGroupDefinition attack = AttackGroupDefinition.ParseXml(element);
                res.dieAttack = attack;
            }

            // DeathSpawn elements are read directly under the enemy element, not inside a wrapper
            // element.
            foreach (XElement xdeath in xe.Elements("DeathSpawn"))
            {
                string dtag = XDocHelper.GetAttribute(xdeath, "tag");
                float dradius = XDocHelper.ParseFloatAttribute(xdeath, "radius");

                res.deathSpawns.Add(new KeyValuePair<string, float>(dtag, dradius));
            }

            res.fly = XDocHelper.ParseBoolAttribute(xe, "fly");
            res.health = XDocHelper.ParseIntAttribute(xe, "health");
            res.size = XDocHelper.ParseVector2Attribute(xe, "size");
            res.hitDamage = XDocHelper.ParseIntAttribute(xe, "hit_damage");
            res.mass = XDocHelper.ParseFloatAttribute(xe, "mass");

            element = xe.Element("Spawn");
            res.spawnDeathDelay = XDocHelper.ParseIntAttribute(element, "death_delay");
            res.spawnMaxAlive = XDocHelper.ParseIntAttribute(element, "max_alive");
            res.spawnInterval = XDocHelper.ParseIntAttribute(element, "interval");

            element = xe.Element("Behaviors");
            if (element != null)
            {
                foreach (XElement behaviorElement in element.Elements())
                {
                    BehaviorDefinition b = BehaviorDefinition.ParseXml(behaviorElement);
                    // Behavior definitions that parse to null are dropped, and the rest keep their
                    // order.
                    if (b != null)
                    {
                        res.behaviors.Add(b);
                    }
                }
            }
            

            return res;
        }

    }
}
