// Stand-in for the engine's GUI part (Quasar.GUI.Controls.GroupControls): a list of buttons and
// selectors with one focused control; up and down move the focus, left and right change a selector.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.Input;

namespace Quasar.GUI.Controls.GroupControls
{
    public class Group : Control
    {
        private readonly List<GroupControl> controls = new List<GroupControl>();
        private GroupControl activeControl;

        public Group(Layout layout)
            : base(layout)
        {
        }

        public override string ControlType
        {
            get { return "Group"; }
        }

        internal IList<GroupControl> Controls
        {
            get { return controls; }
        }

        /// <summary>The configuration registered under the group's id (or the default one).</summary>
        internal GroupConfiguration Configuration
        {
            get { return GroupConfigurationManager.Config.GetConfig(Id); }
        }

        /// <summary>The focused control (at first the first one added).</summary>
        public Control ActiveControl
        {
            get { return activeControl; }
            set { activeControl = (GroupControl)value; }
        }

        /// <summary>Cancel (B) while the group has the focus; return true when handled.</summary>
        public event Func<Group, PlayerIndex, bool> OnCancel;

        internal void AddControl(GroupControl control)
        {
            controls.Add(control);
            if (activeControl == null)
                activeControl = control;
        }

        internal GroupControl FindControl(string id)
        {
            return controls.Find(c => c.Id == id);
        }

        internal void RemoveControl(GroupControl control)
        {
            int index = controls.IndexOf(control);
            if (index < 0)
                return;
            controls.RemoveAt(index);
            if (activeControl == control)
                activeControl = controls.Count > 0 ? controls[Math.Min(index, controls.Count - 1)] : null;
        }

        /// <summary>Acts on this frame's menu input: focus moves, selector changes, interaction.
        /// Returns whether an input was acted on.</summary>
        internal bool HandleInput()
        {
            PlayerIndex who;
            if (InputManager.MenuPressed(Buttons.DPadUp, out who))
            {
                MoveFocus(-1);
                return true;
            }
            if (InputManager.MenuPressed(Buttons.DPadDown, out who))
            {
                MoveFocus(1);
                return true;
            }

            Selector selector = activeControl as Selector;
            if (selector != null)
            {
                if (InputManager.MenuPressed(Buttons.DPadLeft, out who))
                {
                    selector.SelectPrevious();
                    return true;
                }
                if (InputManager.MenuPressed(Buttons.DPadRight, out who))
                {
                    selector.SelectNext();
                    return true;
                }
            }

            Button button = activeControl as Button;
            if (button != null && InputManager.MenuPressed(Buttons.A, out who))
            {
                button.Interact(who);
                return true;
            }
            return false;
        }

        /// <summary>Moves the focus by step, wrapping around when the configuration loops.</summary>
        private void MoveFocus(int step)
        {
            if (controls.Count == 0)
                return;
            int index = controls.IndexOf(activeControl) + step;
            if (Configuration.Loop)
                index = (index + controls.Count) % controls.Count;
            else
                index = MathHelper.Clamp(index, 0, controls.Count - 1);
            if (controls[index] != activeControl)
            {
                activeControl = controls[index];
                Layout.Template.PlayMove();
            }
        }

        /// <summary>Runs the cancel handlers; true when one of them handled it.</summary>
        internal bool Cancel(PlayerIndex who)
        {
            bool handled = false;
            if (OnCancel != null)
            {
                foreach (Func<Group, PlayerIndex, bool> handler in OnCancel.GetInvocationList())
                    handled |= handler(this, who);
            }
            return handled;
        }
    }
}
