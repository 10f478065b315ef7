/*
 * Holds one attack group's configuration: its id, base fire interval, random spread, and one
 * AttackDefinition per child element. ParseXml reads the three integer attributes and then parses
 * the children in document order, which is the order in which AttackGroup creates and fires them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage.Definition
{
    class AttackGroupDefinition
    {
        private List<AttackDefinition> attacks = new List<AttackDefinition>();
        public List<AttackDefinition> Attacks { get { return attacks; } }

        private int id;

        public int Id
        {
            get { return id; }
        }

        private int fireInterval;

        public int FireInterval
        {
            get { return fireInterval; }
        }
        
        private int randFireInterval;

        public int RandFireInterval
        {
            get { return randFireInterval; }
        }

        public static AttackGroupDefinition ParseXml(XElement xe)
        {
            AttackGroupDefinition gd = new AttackGroupDefinition();
            gd.id = XDocHelper.ParseIntAttribute(xe, "id");
            gd.fireInterval = XDocHelper.ParseIntAttribute(xe, "fireInterval");
            gd.randFireInterval = XDocHelper.ParseIntAttribute(xe, "randFireInterval");

            // Every child element is parsed as an attack, whatever its name.
            foreach(XElement attackNode in xe.Elements()){
                AttackDefinition ad = AttackDefinition.ParseXml(attackNode);
                gd.attacks.Add(ad);
            }

            return gd;
        }
    }
}
