// Stand-in for the engine's GUI part (Quasar.GUI.Controls.GroupControls): a button, interacted
// with A while it has the focus.
using System;
using Microsoft.Xna.Framework;

namespace Quasar.GUI.Controls.GroupControls
{
    public class Button : GroupControl
    {
        internal Button(Group group, string text)
            : base(group, text)
        {
        }

        public override string ControlType
        {
            get { return "Button"; }
        }

        public event Action<Button, PlayerIndex> OnInteraction;

        internal void Interact(PlayerIndex who)
        {
            if (OnInteraction != null)
                OnInteraction(this, who);
        }
    }
}
