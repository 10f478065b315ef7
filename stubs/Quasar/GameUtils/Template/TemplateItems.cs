// Stand-in for the engine's GUI template part (Quasar.GameUtils.Template): the plain elements the
// base template makes: a text per button or selector, the instructions line and the dialog box.
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Language;
using Quasar.Meshes.Text;

namespace Quasar.GameUtils.Template
{
    /// <summary>A button's text, or a selector's "text: option"; red while focused. It leaves its
    /// parent when the control is removed from the layout.</summary>
    internal class GroupControlItem : GroupControlElement
    {
        private readonly GroupControl control;
        private readonly TextMesh text;

        public GroupControlItem(GroupControl control)
            : base(control)
        {
            this.control = control;
            text = GameTemplate.CreateText(GameTemplate.StandardFont, Describe(), new Vector2(-control.Size.X * 0.5f, 0), HorizontalAlignment.Left);
            addChild(new RenderItem(text));
            control.OnRemoved += OnControlRemoved;
        }

        private void OnControlRemoved(Control removed)
        {
            if (Parent != null)
                Parent.removeChild(this);
        }

        private string Describe()
        {
            Selector selector = control as Selector;
            return selector != null ? selector.Text + ": " + selector.CurrentOptionValue : control.Text;
        }

        protected override void DoUpdate()
        {
            text.Text = Describe();
            text.FirstMaterial.Diffuse = control.Focused ? Vector3.UnitX : Vector3.One;
        }

        public override void Dispose()
        {
            control.OnRemoved -= OnControlRemoved;
            base.Dispose();
        }
    }

    /// <summary>The instructions of a ButtonInstructions in one line at the bottom left.</summary>
    internal class InstructionsItem : RenderItem
    {
        public InstructionsItem(ButtonInstructions instructions)
        {
            addMesh(GameTemplate.CreateText(GameTemplate.StandardFont, string.Join("   ", instructions.Instructions), Vector2.Zero, HorizontalAlignment.Left));
            Transform.Translation = new Vector3(-Engine.GUIWidth * 0.42f, -Engine.GUIHeight * 0.4f, 0);
        }
    }

    /// <summary>A dialog in the middle of the screen: title, text and options, the focused one red.</summary>
    internal class DialogItem : RenderItem
    {
        private readonly Dialog dialog;
        private readonly TextMesh[] options;

        public DialogItem(Dialog dialog)
        {
            this.dialog = dialog;

            TextMesh title = GameTemplate.CreateText(GameTemplate.TitleFont, dialog.Title, new Vector2(0, 80), HorizontalAlignment.Center);
            title.Diffuse = GameTemplate.DialogTitleColor;
            addMesh(title);
            addMesh(GameTemplate.CreateText(GameTemplate.StandardFont, dialog.Text, Vector2.Zero, HorizontalAlignment.Center));

            options = new TextMesh[dialog.Options.Count];
            for (int i = 0; i < options.Length; i++)
            {
                float x = (i - (options.Length - 1) * 0.5f) * 200;
                options[i] = GameTemplate.CreateText(GameTemplate.StandardFont, Dialog.OptionKey(dialog.Options[i]).Translate(), new Vector2(x, -80), HorizontalAlignment.Center);
                addMesh(options[i]);
            }
        }

        protected override void DoUpdate()
        {
            for (int i = 0; i < options.Length; i++)
                options[i].FirstMaterial.Diffuse = i == dialog.FocusedIndex ? Vector3.UnitX : Vector3.One;
        }
    }
}
