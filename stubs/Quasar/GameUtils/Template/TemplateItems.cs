// Stand-in for the engine's GUI template part (Quasar.GameUtils.Template): the plain elements the
// base template makes: a text per button or selector, the instructions line and the dialog box.
using System;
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
    /// <summary>A button's text, or a selector's "text: option"; red while focused.</summary>
    internal class GroupControlItem : GroupControlElement
    {
        private readonly GroupControl control;
        private readonly TextMesh text;

        public GroupControlItem(GroupControl control)
            : base(control)
        {
            this.control = control;
            text = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-control.Size.X * 0.5f, 0), HorizontalAlignment.Left), 64);
            text.Text = Describe();
            addChild(new RenderItem(text));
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
    }

    /// <summary>The instructions of a ButtonInstructions in one line at the bottom left.</summary>
    internal class InstructionsItem : RenderItem
    {
        public InstructionsItem(ButtonInstructions instructions)
        {
            string line = string.Join("   ", instructions.Instructions);
            TextMesh text = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Left), Math.Max(64, line.Length));
            text.Text = line;
            addMesh(text);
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

            TextMesh title = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1f, new Vector2(0, 80), HorizontalAlignment.Center), Math.Max(64, dialog.Title.Length));
            title.Text = dialog.Title;
            title.Diffuse = GameTemplate.DialogTitleColor;
            addMesh(title);

            TextMesh text = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Center), Math.Max(64, dialog.Text.Length));
            text.Text = dialog.Text;
            addMesh(text);

            options = new TextMesh[dialog.Options.Count];
            for (int i = 0; i < options.Length; i++)
            {
                float x = (i - (options.Length - 1) * 0.5f) * 200;
                options[i] = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(x, -80), HorizontalAlignment.Center), 32);
                options[i].Text = Dialog.OptionKey(dialog.Options[i]).Translate();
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
