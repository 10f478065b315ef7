/*
 * Parses the bands for DistanceBehavior. Each child element wraps one behavior definition as its
 * own first child, and is either the Default entry or a band carrying a distance attribute.
 */
using System.Collections.Generic;
using System.Linq;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    class DistanceBehaviorDefinition : BehaviorDefinition
    {
        List<KeyValuePair<float, BehaviorDefinition>> behaviors = new List<KeyValuePair<float, BehaviorDefinition>>();
        private BehaviorDefinition defaultBehavior;

        public List<KeyValuePair<float, BehaviorDefinition>> Behaviors { get { return behaviors; } }
        public BehaviorDefinition DefaultBehavior { get { return defaultBehavior; } }

        public override Behavior CreateBehavior(Enemy owner, Room.Room room)
        {
            return new DistanceBehavior(owner, this);
        }

        public override void Parse(System.Xml.Linq.XElement xe)
        {
            foreach (var element in xe.Elements())
            {
                // Every wrapper element must have a child, or First throws.
                BehaviorDefinition definition = BehaviorDefinition.ParseXml(element.Elements().First());

                if (element.Name.LocalName == "Default")
                {
                    // A second Default element replaces the first.
                    defaultBehavior = definition;
                }
                else
                {
                    // Bands keep document order, and DistanceBehavior gives later bands priority.
                    behaviors.Add(new KeyValuePair<float, BehaviorDefinition>(element.ParseFloatAttribute( "distance"),
                        definition));
                }
            }
        }

    }
}
