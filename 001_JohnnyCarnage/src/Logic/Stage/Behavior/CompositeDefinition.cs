/*
 * Base for behavior definitions that wrap exactly one inner behavior, taken from the first child
 * element of the node.
 */
using System.Linq;
using Quasar.Global;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Logic.Stage.Behavior
{
    abstract class CompositeDefinition : Definition.BehaviorDefinition
    {
        protected Definition.BehaviorDefinition behavior;

        public override void Parse(System.Xml.Linq.XElement xe)
        {
            // Extra children are ignored; with no children, First throws
            // InvalidOperationException.
            System.Xml.Linq.XElement element = xe.Elements().First();
            behavior = Definition.BehaviorDefinition.ParseXml(element);
        }
   }
}
