// Stand-in for the engine's GUI template part (Quasar.GameUtils.Template): the look of the GUI.
// It makes the elements of a layout (title, controls, dialogs) and holds the menu fonts, colours
// and sounds. A game's template derives from it and replaces the elements it wants.
using System;
using Microsoft.Xna.Framework;
using Quasar.Audios;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GUI.Elements;
using Quasar.Meshes.Text;

namespace Quasar.GameUtils.Template
{
    public class GameTemplate
    {
        /// <summary>The name this template is registered under (a game's template hides it with its own).</summary>
        public static string Template = "Default";

        private static GameTemplate current;
        private static GameTemplate baseTemplate;

        private readonly int[] hudRectangleMargins = new int[4];
        private readonly int[] hudRectanglePatternSize = new int[2];

        protected internal PooledAudio interactionAudio;
        protected internal PooledAudio selectorAudio;
        protected internal PooledAudio cancelAudio;
        protected internal PooledAudio moveAudio;
        protected string interactAudioName = "MenuInteract";
        protected string selectorAudioName = "MenuSelector";
        protected string standardFont = "Standard";
        protected string titleFont = "Title";

        static GameTemplate()
        {
            TitleColor = Vector3.One;
            DialogTitleColor = Vector3.One;
            DialogTitleColorDisabled = new Vector3(0.5f);
        }

        /// <summary>The newest template is the one whose fonts and sounds the static members give.</summary>
        public GameTemplate()
            : this(true)
        {
        }

        private GameTemplate(bool makeCurrent)
        {
            if (makeCurrent)
                current = this;
        }

        /// <summary>The template whose fonts and sounds the static members give (the base one until a
        /// template is made).</summary>
        internal static GameTemplate Current
        {
            get { return current ?? Base; }
        }

        /// <summary>The base template, used for the name in Template when no template has that name.</summary>
        internal static GameTemplate Base
        {
            get
            {
                if (baseTemplate == null)
                    baseTemplate = new GameTemplate(false);
                return baseTemplate;
            }
        }

        public static BitmapFont StandardFont
        {
            get { return BitmapFontManager.Fonts[Current.standardFont]; }
        }

        public static BitmapFont TitleFont
        {
            get { return BitmapFontManager.Fonts[Current.titleFont]; }
        }

        public static Vector3 TitleColor { get; private set; }
        public static Vector3 DialogTitleColor { get; set; }
        public static Vector3 DialogTitleColorDisabled { get; set; }

        public static PooledAudio InteractionAudio
        {
            get { return Current.interactionAudio; }
        }

        public static PooledAudio SelectorAudio
        {
            get { return Current.selectorAudio; }
        }

        /// <summary>Left, top, right, bottom margins of the HUD rectangles.</summary>
        public int[] HUDRectangleMargins
        {
            get { return hudRectangleMargins; }
        }

        /// <summary>Width and height of the HUD rectangles' pattern.</summary>
        public int[] HUDRectanglePatternSize
        {
            get { return hudRectanglePatternSize; }
        }

        /// <summary>The element of a button or selector of a group.</summary>
        public virtual GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            return new GroupControlItem(control);
        }

        /// <summary>The element of a control of a layout.</summary>
        public virtual Element CreateControl(Control control)
        {
            switch (control.ControlType)
            {
                case "Group":
                    return CreateGroupElement((Group)control);
                case "ButtonInstructions":
                    return new InstructionsItem((ButtonInstructions)control);
            }
            return new Element();
        }

        /// <summary>Adds the layout's own elements (its title) to its root element.</summary>
        protected virtual void CreateElement(Layout layout, LayoutElement element)
        {
            RenderItem title = new RenderItem(CreateText(TitleFont, layout.Title, Vector2.Zero, HorizontalAlignment.Left));
            title.Diffuse = TitleColor;
            title.Transform.Translation = new Vector3(-Engine.GUIWidth * 0.42f, Engine.GUIHeight * 0.35f, 0);
            element.addChild(title);
        }

        public virtual Vector2 GetButtonSize(Button button)
        {
            return new Vector2(Engine.GUIWidth * 0.3f, 40);
        }

        /// <summary>The root element of a layout: its own elements, then its controls' in order.</summary>
        internal LayoutElement BuildLayoutElement(Layout layout)
        {
            LayoutElement element = new LayoutElement();
            CreateElement(layout, element);
            foreach (Control control in layout.Controls)
                element.AddControlElement(control, CreateControl(control));
            return element;
        }

        internal Element CreateDialogElement(Dialog dialog)
        {
            return new DialogItem(dialog);
        }

        /// <summary>A text mesh showing the text at the offset, aligned as given.</summary>
        internal static TextMesh CreateText(BitmapFont font, string text, Vector2 offset, HorizontalAlignment alignment)
        {
            TextMesh mesh = new TextMesh(font, new TextDrawProperties(1f, offset, alignment), Math.Max(64, text.Length));
            mesh.Text = text;
            return mesh;
        }

        internal void PlayMove()
        {
            if (moveAudio != null)
                moveAudio.Start();
        }

        internal void PlayCancel()
        {
            if (cancelAudio != null)
                cancelAudio.Start();
        }

        /// <summary>The group's controls top to bottom from the configured position.</summary>
        private Element CreateGroupElement(Group group)
        {
            GroupConfiguration config = group.Configuration;
            Element element = new Element();
            element.Transform.Translation = new Vector3(config.Position, 0);
            float y = 0;
            foreach (GroupControl control in group.Controls)
            {
                GroupControlElement item = CreateGroupControl(control, group);
                float x = config.HorizontalMode == GroupHorizontalLayoutMode.Left ? control.Size.X * 0.5f : 0;
                item.Transform.Translation = new Vector3(x, y - control.Size.Y * 0.5f, 0);
                y -= control.Size.Y + config.Margin;
                element.addChild(item);
            }
            return element;
        }
    }
}
