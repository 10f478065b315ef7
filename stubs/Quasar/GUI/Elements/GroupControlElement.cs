// Stand-in for the engine's GUI part (Quasar.GUI.Elements): the element that shows a group
// control; it leaves its parent when the control is removed from the layout.
using Quasar.Global;
using Quasar.GUI.Controls.GroupControls;

namespace Quasar.GUI.Elements
{
    public class GroupControlElement : Element
    {
        private GroupControl control;

        public GroupControlElement(GroupControl control)
        {
            this.control = control;
            control.OnRemoved += OnControlRemoved;
        }

        private void OnControlRemoved(Control removed)
        {
            if (Parent != null)
                Parent.removeChild(this);
        }

        public override void Dispose()
        {
            if (control != null)
                control.OnRemoved -= OnControlRemoved;
            control = null;
            base.Dispose();
        }
    }
}
