/*
 * Holds a bullet attack's settings read from an XML element and creates BulletAttack instances,
 * which read the settings back through its properties. Parse converts direction and deviation from
 * degrees to radians, defaults amount to 1 and deviation to 0, and replaces the spawn parameters
 * with ones parsed from the same element.
 */
using System.Xml.Linq;
using Quasar.Global;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Stage.Attack
{
    class BulletAttackDefinition : Definition.AttackDefinition
    {
        /// <summary>
        /// Starts with default parameters, so BulletParameters returns an object even before Parse
        /// runs.
        /// </summary>
        private Bullet.BulletSpawnParameters bulletParameters = new Bullet.BulletSpawnParameters();

        private bool absolute;
        private bool aimPlayer;
        private float direction;
        private bool horizontalOnly;

        private float deviation;
        private int amount;

        private Vector2 offset;


        public bool Absolute { get { return absolute; } }
        public bool AimPlayer { get { return aimPlayer; } }
        public float Direction { get { return direction; } }
        public bool HorizontalOnly { get { return horizontalOnly; } }
        public float Deviation { get { return deviation; } }
        public int Amount { get { return amount; } }
        public Vector2 Offset { get { return offset; } }
        public Bullet.BulletSpawnParameters BulletParameters { get { return bulletParameters; } }

        public override Attack CreateAttack(AttackGroup group)
        {
            return new BulletAttack(group, this);
        }

        public override void Parse(XElement xe)
        {
            absolute = xe.ParseBoolAttribute("absolute");
            // Degrees to radians: 90 in the XML becomes pi/2, which is the value added to the base
            // angle in BulletAttack.
            direction = (MathHelper.Pi / 180.0f) * xe.ParseFloatAttribute("direction");
            bulletParameters = Bullet.BulletSpawnParameters.ParseParameters(xe);
            deviation = (MathHelper.Pi / 180.0f) * xe.ParseFloatAttribute("deviation", 0.0f);
            // An amount of 0 or less makes DoAttack spawn no bullets.
            amount = xe.ParseIntAttribute("amount", 1);
            aimPlayer = xe.ParseBoolAttribute("aimPlayer");
            // The X part is mirrored per bullet by BulletAttack; Y is used as given.
            offset = xe.ParseVector2Attribute("offset");
            horizontalOnly = xe.ParseBoolAttribute("horizontalOnly");
        }
    }
}
