/*
 * Base for attack definitions. ParseXml picks the concrete type by element name, where only
 * "Bullet" is recognised, and parses it. Any other name returns null, which callers have to
 * handle.
 */
using System.Xml.Linq;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    abstract class AttackDefinition
    {
        public abstract void Parse(XElement xe);

        public abstract JohnnyCarnage.Logic.Stage.Attack.Attack CreateAttack(AttackGroup group);

        public static AttackDefinition ParseXml(XElement xe)
        {
            AttackDefinition d = null;
            switch (xe.Name.LocalName)
            {
                case "Bullet":
                    d = new JohnnyCarnage.Logic.Stage.Attack.BulletAttackDefinition();
                    break;
            }

            if (d != null)
            {
                d.Parse(xe);
            }
            return d;
        }
    }
}
