// Stand-in for the engine's GUI part (Quasar.GUI.Controls.GroupControls): a control that lives
// in a group (button, selector) and can have the group's focus.
using Microsoft.Xna.Framework;

namespace Quasar.GUI.Controls.GroupControls
{
    public abstract class GroupControl : Control
    {
        internal GroupControl(Group group, string text)
            : base(group.Layout)
        {
            Group = group;
            Text = text;
        }

        internal Group Group { get; private set; }

        public string Text { get; private set; }

        /// <summary>The size the template gives it (GameTemplate.GetButtonSize).</summary>
        public Vector2 Size { get; internal set; }

        public bool Focused
        {
            get { return Group.ActiveControl == this; }
        }
    }
}
