// Stand-in for the engine's GUI part (Quasar.GUI): a screen of controls with a title. Once a
// frame (Update) it reads the menu input: the open dialog takes it first, then the focused group
// (focus moves, selector changes, interaction), then cancel goes to the group and the layout.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.GameUtils.Template;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Global;
using Quasar.Input;

namespace Quasar.GUI
{
    public class Layout
    {
        private readonly List<Control> controls = new List<Control>();
        private readonly List<Dialog> dialogs = new List<Dialog>();
        private long lastUpdateFrame = -1;

        /// <param name="id">The layout's name.</param>
        /// <param name="title">The text shown as its title.</param>
        /// <param name="template">The name of the template (TemplateManager) that makes its elements.</param>
        public Layout(string id, string title, string template)
        {
            Title = title;
            Template = TemplateManager.Templates.Get(template);
        }

        public string Title { get; private set; }

        internal GameTemplate Template { get; private set; }

        internal IList<Control> Controls
        {
            get { return controls; }
        }

        /// <summary>The dialog that is shown (the first of those waiting), or null.</summary>
        internal Dialog CurrentDialog
        {
            get { return dialogs.Count > 0 ? dialogs[0] : null; }
        }

        /// <summary>Raised when the shown dialog changes (opened, closed or replaced by the next).</summary>
        internal event Action DialogChanged;

        public bool IsDialogShown
        {
            get { return dialogs.Count > 0; }
        }

        /// <summary>The group that takes the menu input: the first group of the layout.</summary>
        internal Group FocusedGroup
        {
            get
            {
                foreach (Control control in controls)
                {
                    Group group = control as Group;
                    if (group != null)
                        return group;
                }
                return null;
            }
        }

        /// <summary>"group id/control id" of the focus, "Dialog/option" while a dialog is shown, "-" for none.</summary>
        public string FocusDescription
        {
            get
            {
                if (dialogs.Count > 0)
                    return Dialog.DialogId + "/" + dialogs[0].FocusedOption;
                Group group = FocusedGroup;
                if (group == null || group.ActiveControl == null)
                    return "-";
                return group.Id + "/" + group.ActiveControl.Id;
            }
        }

        /// <summary>Cancel (B) that no group handled; return true when handled.</summary>
        public event Func<Layout, PlayerIndex, bool> OnCancel;

        public Button AddButton(Group group, string id, string text, Action<Button, PlayerIndex> onInteraction)
        {
            Button button = new Button(group, text);
            button.OnInteraction += onInteraction;
            AddToGroup(group, button, id);
            return button;
        }

        /// <param name="loop">Whether the options wrap around at both ends.</param>
        public Selector AddSelector(Group group, string id, string text, bool loop)
        {
            Selector selector = new Selector(group, text, loop);
            AddToGroup(group, selector, id);
            return selector;
        }

        private void AddToGroup(Group group, Button button, string id)
        {
            button.SetId(id);
            button.Size = Template.GetButtonSize(button);
            group.AddControl(button);
        }

        public void AddControl(Control control)
        {
            controls.Add(control);
        }

        /// <summary>The control at "id" or "group id/control id", or null.</summary>
        public Control GetControl(string path)
        {
            string[] names = path.Split('/');
            Control control = controls.Find(c => c.Id == names[0]);
            if (names.Length > 1)
            {
                Group group = control as Group;
                control = group != null ? group.FindControl(names[1]) : null;
            }
            return control;
        }

        public void Remove(string path)
        {
            Control control = GetControl(path);
            if (control == null)
                return;
            GroupControl groupControl = control as GroupControl;
            if (groupControl != null)
                groupControl.Group.RemoveControl(groupControl);
            else
                controls.Remove(control);
            control.RaiseRemoved();
        }

        public void ShowDialog(string title, string text, DialogOptions options, Action<DialogResult, PlayerIndex> callback)
        {
            ShowDialog(title, text, options, 0, callback);
        }

        /// <summary>Shows a dialog (after any already shown) that takes input from the next frame and
        /// once inputDelay milliseconds of game time have passed; the callback gets the picked option,
        /// or Cancel for B.</summary>
        public void ShowDialog(string title, string text, DialogOptions options, int inputDelay, Action<DialogResult, PlayerIndex> callback)
        {
            dialogs.Add(new Dialog(title, text, options, Timer.DefaultTimer.TotalTime + inputDelay, InputManager.Frame, callback));
            if (dialogs.Count == 1)
                RaiseDialogChanged();
        }

        /// <summary>Runs the layout once per input frame: at most one input is acted on.</summary>
        public void Update()
        {
            if (lastUpdateFrame == InputManager.Frame)
                return;
            lastUpdateFrame = InputManager.Frame;

            if (dialogs.Count > 0)
            {
                UpdateDialog(dialogs[0]);
                return;
            }

            foreach (Control control in controls.ToArray())
                control.Update();
            if (dialogs.Count > 0)
                return;

            Group group = FocusedGroup;
            if (group != null && group.HandleInput())
                return;

            PlayerIndex who;
            if (InputManager.MenuPressed(Buttons.B, out who))
            {
                Template.PlayCancel();
                if ((group == null || !group.Cancel(who)) && OnCancel != null)
                    OnCancel(this, who);
            }
        }

        private void UpdateDialog(Dialog dialog)
        {
            if (InputManager.Frame == dialog.ShownFrame || Timer.DefaultTimer.TotalTime < dialog.AcceptTime)
                return;

            PlayerIndex who;
            if (InputManager.MenuPressed(Buttons.DPadUp, out who) || InputManager.MenuPressed(Buttons.DPadLeft, out who))
            {
                MoveDialogFocus(dialog, -1);
            }
            else if (InputManager.MenuPressed(Buttons.DPadDown, out who) || InputManager.MenuPressed(Buttons.DPadRight, out who))
            {
                MoveDialogFocus(dialog, 1);
            }
            else if (InputManager.MenuPressed(Buttons.A, out who))
            {
                CloseDialog(dialog, dialog.FocusedOption, who);
            }
            else if (InputManager.MenuPressed(Buttons.B, out who))
            {
                Template.PlayCancel();
                CloseDialog(dialog, DialogResult.Cancel, who);
            }
        }

        private void MoveDialogFocus(Dialog dialog, int step)
        {
            int index = MathHelper.Clamp(dialog.FocusedIndex + step, 0, dialog.Options.Count - 1);
            if (index != dialog.FocusedIndex)
            {
                dialog.FocusedIndex = index;
                Template.PlayMove();
            }
        }

        private void CloseDialog(Dialog dialog, DialogResult result, PlayerIndex who)
        {
            dialogs.Remove(dialog);
            RaiseDialogChanged();
            if (dialog.Callback != null)
                dialog.Callback(result, who);
        }

        private void RaiseDialogChanged()
        {
            if (DialogChanged != null)
                DialogChanged();
        }
    }
}
