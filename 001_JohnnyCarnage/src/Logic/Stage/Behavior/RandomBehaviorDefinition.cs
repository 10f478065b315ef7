/*
 * Holds the parsed settings for RandomBehavior: the interval bounds from the min_duration and
 * max_duration attributes, and one child definition per XML child element. CreateBehavior hands
 * this definition object to the new behavior, which reads the bounds and children from it when it
 * is built and whenever it re-times.
 */
using System.Xml.Linq;
using Quasar.Global;
using System.Collections.Generic;
using JohnnyCarnage.Logic.Stage.Definition;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class RandomBehaviorDefinition : BehaviorDefinition
    {
        private int minInterval;
        private int maxInterval;

        public int MinInterval
        {
            get { return minInterval; }
        }
        public int MaxInterval
        {
            get { return maxInterval; }
        }

        private List<BehaviorDefinition> behaviors = new List<BehaviorDefinition>();
        public List<BehaviorDefinition> Behaviors
        {
            get { return behaviors; }
        }

        public override JohnnyCarnage.Logic.Stage.Behavior.Behavior CreateBehavior(JohnnyCarnage.Logic.Stage.Enemy owner, JohnnyCarnage.Logic.Stage.Room.Room room)
        {
            return new RandomBehavior(owner, this);
        }

        public override void Parse(XElement xe)
        {
            minInterval = XDocHelper.ParseIntAttribute(xe, "min_duration");
            maxInterval = XDocHelper.ParseIntAttribute(xe, "max_duration");

            // Every child element is tried as a behavior definition. Those for which ParseXml
            // returns null are dropped, so the list can end up empty.
            foreach (XElement behaviorXe in xe.Elements())
            {
                BehaviorDefinition behaviorDef = BehaviorDefinition.ParseXml(behaviorXe);
                if (behaviorDef != null)
                {
                    behaviors.Add(behaviorDef);
                }
            }
        }
    }
}
