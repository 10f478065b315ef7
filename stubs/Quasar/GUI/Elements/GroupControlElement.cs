// Stand-in for the engine's GUI part (Quasar.GUI.Elements): the base of the element that shows a
// group control (a template makes one per button or selector).
using Quasar.Global;
using Quasar.GUI.Controls.GroupControls;

namespace Quasar.GUI.Elements
{
    public class GroupControlElement : Element
    {
        public GroupControlElement(GroupControl control)
        {
        }
    }
}
