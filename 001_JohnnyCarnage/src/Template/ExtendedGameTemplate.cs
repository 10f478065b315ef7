/*
 * Adapts the GUI template to this game. It sets HUD panel sizes, menu sounds, dialog colours and
 * font names, registers the main menu's group layout, and swaps in game-specific elements for
 * certain controls. The static font properties look up each bitmap font on first access and cache
 * it afterwards. The overrides act as factories: matched control types get custom elements, and
 * anything unmatched falls back to the base template.
 */
using Quasar.GameUtils.Template;
using Quasar.GUI.Controls;
using Quasar.GUI.Elements;
using Quasar.Elements;
using Microsoft.Xna.Framework;
using Quasar.GUI;
using Quasar.Meshes.Text;
using JohnnyCarnage.Template.Controls;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Audios;
using JohnnyCarnage.Scores;
using Quasar.GUI.Controls.GroupControls;

namespace JohnnyCarnage.Template
{
    class ExtendedGameTemplate : GameTemplate
    {
        /// <summary>
        /// Declared with new, so it hides the base Template field rather than overriding it.
        /// </summary>
        public static new string Template = "Game";

        private static BitmapFont hudBigNumbersFont = null;
        public static BitmapFont HUDBigNumbersFont
        {
            get
            {
                // The lookup happens on first access, so the font must already be registered with
                // BitmapFontManager by then.
                if (hudBigNumbersFont == null)
                {
                    hudBigNumbersFont = BitmapFontManager.Fonts["HUDBigNumbers"];
                }
                return hudBigNumbersFont;
            }
        }

        private static BitmapFont hudFont = null;
        public static BitmapFont HUDFont
        {
            get
            {
                if (hudFont == null)
                {
                    hudFont = BitmapFontManager.Fonts["HUD"];
                }
                return hudFont;
            }
        }

        private static BitmapFont menuFont = null;
        public static BitmapFont MenuFont
        {
            get
            {
                if (menuFont == null)
                {
                    menuFont = BitmapFontManager.Fonts["Menu"];
                }
                return menuFont;
            }
        }

        public ExtendedGameTemplate()
        {
            // All four HUD rectangle margins are 128, and both pattern dimensions are 160.
            HUDRectangleMargins[0] = HUDRectangleMargins[1] = HUDRectangleMargins[2] = HUDRectangleMargins[3] = 128;
            HUDRectanglePatternSize[0] = HUDRectanglePatternSize[1] = 160;
            // Each sound gets its own pool. The second argument is 5 for the selector and 3 for
            // the others.
            interactionAudio = new PooledAudio(SoundEffectManager.SoundEffects[interactAudioName], 3);
            selectorAudio = new PooledAudio(SoundEffectManager.SoundEffects[selectorAudioName], 5);
            cancelAudio = new PooledAudio(SoundEffectManager.SoundEffects["MenuBack"], 3);
            moveAudio = new PooledAudio(SoundEffectManager.SoundEffects["MenuMove"], 3);

            DialogTitleColor = GameMath.RGBToVector(242, 188, 0);
            DialogTitleColorDisabled = GameMath.RGBToVector(36, 147, 130);
            standardFont = "Standard";
            titleFont = "Title";

            GroupConfiguration gc = new GroupConfiguration();
            gc.Loop = true;
            gc.NavigateMode = GroupNavigateMode.Vertical;
            // Places the menu 42% of the GUI width left of centre. Its top is 35% of the height
            // up, less 19 and one title-font line height, with a half-pixel offset on both axes.
            // TitleFont is read only after titleFont is assigned above.
            gc.Position = new Vector2(-Engine.GUIWidth * 0.42f + 0.5f, Engine.GUIHeight * 0.35f - 19 + 0.5f - TitleFont.FontInfo.LineHeight);
            gc.Margin = 0;
            gc.HorizontalMode = GroupHorizontalLayoutMode.Left;

            // This key is the same id that CreateGroupControl matches, so the custom menu items
            // appear only in this group.
            GroupConfigurationManager.Config.AddConfig("MainMenuGroup", gc);
        }
        
        public override GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            if (group.Id == "MainMenuGroup")
            {
                // Only Selector and Button controls in the main menu group get menu items; other
                // types fall through to the base.
                switch (control.ControlType)
                {
                    case "Selector":
                        return new MenuSelectorItem((Selector)control);
                    case "Button":
                        return new MenuButtonItem((Button)control);
                }
            }

            return base.CreateGroupControl(control, group);
        }

        public override Element CreateControl(Control control)
        {
            switch (control.ControlType)
            {
                case "HowToPlay":
                    return new HowToPlayItem((HowToPlay)control);
                case "HighScores":
                    // The control is cast to ProHighscores<GameHighscore>, so any HighScores
                    // control must be of that type.
                    return new ProHighScoresNode((Quasar.GameUtils.Template.Controls.ProHighscores<GameHighscore>)control);
            }

            return base.CreateControl(control);
        }

        protected override void CreateElement(Quasar.GUI.Layout layout, Quasar.GUI.LayoutElement element)
        {
            // Every layout element gets an ExtendedLayoutTitle child, and the base implementation
            // is not called.
            element.addChild(new ExtendedLayoutTitle(layout));
        }

        public override Vector2 GetButtonSize(Button button)
        {
            // Every button gets the same size, half the GUI width by 38, whatever its content.
            return new Vector2(Engine.GUIWidth * 0.5f, 38);
        }
    }
}
