/*
 * Two parts of a how-to-play screen. HowToPlay is a control with no clickable area that raises
 * OnInteract when the menu interact or cancel input fires. HowToPlayItem draws the panel: a HUD
 * frame at 90% by 75% of the GUI size, inset by 35, and split into a top and a bottom area. The
 * top area holds five windows and the bottom area four, each showing translated text and a
 * picture. Each window (HowToPlayWindow) stacks its caption above its picture inside a detail
 * frame.
 */
using System;

using Quasar;
using Quasar.Elements;
using Quasar.GUI.Controls;
using Quasar.Global;
using Microsoft.Xna.Framework;
using LayoutData = Quasar.Global.Layout2D.LayoutData;
using Quasar.GUI;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using Quasar.Language;
using Quasar.Textures;
using Quasar.Input;
using Quasar.Meshes;

namespace JohnnyCarnage.Template.Controls
{
    class HowToPlay : InteractiveControl
    {
        public const string Type = "HowToPlay";

        public override string ControlType { get { return Type; } }

        public event Action OnInteract;

        /// <summary>
        /// Returns false for any click type and position. The event comes only from keyboard or pad
        /// polling in Update.
        /// </summary>
        public override bool CheckClick(ClickType type, Vector2 position)
        {
            return false;
        }

        public HowToPlay(Layout layout)
            : base(layout)
        {
        }

        public override void Update()
        {
            // Either input raises the same event, so a handler cannot tell interact from cancel.
            if (InputManager.MenuInteract() || InputManager.MenuCancel())
            {
                if (OnInteract != null)
                {
                    OnInteract();
                }
            }
        }
    }

    class HowToPlayItem : RenderItem
    {
        private HowToPlay howToPlay;
        public HowToPlay HowToPlay
        {
            get { return howToPlay; }
        }


        public HowToPlayItem(HowToPlay howToPlay)
            : base()
        {
            this.howToPlay = howToPlay;

            // The frame is centred at the origin. The inset result replaces mid, so the windows
            // are laid out inside the frame's border.
            LayoutData mid = new LayoutData(
                new Vector2(0f, 0f),
                new Vector2(Engine.GUIWidth * 0.9f, Engine.GUIHeight * 0.75f));
            this.addMesh(new Quasar.GameUtils.Meshes.HUDRectangle(mid));

            Layout2D.InsideBorderLayout(mid, 35f, out mid);

            LayoutData top, bottom;
            Layout2D.VerticalRelativeSizeLayout(mid, 0.5f, 0f, out top, out bottom);

            LayoutData cell;
            // Each call picks cell i of a 5-by-1 grid over the top area. The bottom area uses 4
            // cells, so its windows are wider and pass aspect ratio 2 instead of 1. The keys
            // HOW_TO_PLAY_1 to 9 and the textures HowToPlay/1 to 9 must exist.
            Layout2D.GridLayout(top, 5, 1, 0f, 0, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_1"), "HowToPlay/1", 1f));

            Layout2D.GridLayout(top, 5, 1, 0f, 1, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_2"), "HowToPlay/2", 1f));

            Layout2D.GridLayout(top, 5, 1, 0f, 2, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_3"), "HowToPlay/3", 1f));

            Layout2D.GridLayout(top, 5, 1, 0f, 3, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_4"), "HowToPlay/4", 1f));

            Layout2D.GridLayout(top, 5, 1, 0f, 4, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_5"), "HowToPlay/5", 1f));

            Layout2D.GridLayout(bottom, 4, 1, 0f, 0, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_6"), "HowToPlay/6", 2f));

            Layout2D.GridLayout(bottom, 4, 1, 0f, 1, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_7"), "HowToPlay/7", 2f));

            Layout2D.GridLayout(bottom, 4, 1, 0f, 2, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_8"), "HowToPlay/8", 2f));

            Layout2D.GridLayout(bottom, 4, 1, 0f, 3, out cell);
            this.addChild(new HowToPlayWindow(cell, LanguageExtender.Translate("HOW_TO_PLAY_9"), "HowToPlay/9", 2f));
        }


        private class HowToPlayWindow : RenderItem
        {
            public HowToPlayWindow(LayoutData layout, string text, string texture, float aspectRatio) : base()
            {
                Quasar.GameUtils.Meshes.HUDDetailRectangle r = 
                    new Quasar.GameUtils.Meshes.HUDDetailRectangle(layout);
                this.addMesh(r);

                // Everything after the frame is laid out 5 units inside it.
                Layout2D.InsideBorderLayout(layout, 5f, out layout);

                LayoutData topRect, botRect;
                // topRect receives the caption text box and botRect the picture.
                Layout2D.VerticalFloatFixedLayout(layout, 60f, 0f, out topRect, out botRect);

                // botRect passes through KeepAspectRatio with the window's ratio before the
                // picture is sized to it.
                Layout2D.KeepAspectRatio(botRect, aspectRatio, out botRect);

                TextBoxMesh tbm = new TextBoxMesh(
                    GameTemplate.StandardFont,
                    new TextBoxDrawProperties(HorizontalAlignment.Left, topRect, 0.8f, VerticalAlignment.Top),
                    64, false);
                tbm.Text = text; 
                // Line spacing and text scale are both 0.8, which keeps multi-line captions
                // compact in the strip.
                tbm.LineSpacing = 0.8f;
                this.addMesh(tbm);

                Quasar.Meshes.Sized2DRectangleMesh rect = new Quasar.Meshes.Sized2DRectangleMesh(
                    botRect, TextureManager.Textures[texture]);
                this.addMesh(rect);
            }
        }
    }
}
