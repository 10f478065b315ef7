/*
 * Shows the end-of-game screen for a finished stage: a title, a fading hero picture, a two-column
 * table of the player's results and a continue prompt. The constructor starts the game-over song
 * list, builds every mesh, and fills the table once from the stage player's attributes and
 * all-time ranking position. Update then animates everything from the accumulated showTime: the
 * hero fades in over 8000 while shrinking from double size, the table fades in between 4000 and
 * 7000, and the title grows. After 5000 the prompt appears and menu interaction by the stage
 * player's owner raises OnInteract.
 */
using System;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Scores;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Global;
using Quasar.GameUtils.Audio;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Template;
using Quasar.Input;
using Quasar.Language;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Scenes;
using Quasar.Textures;

namespace JohnnyCarnage.Scenes
{
    internal class GameOverScene : Scene2D
    {
        public event Action OnInteract;

        private Stage stage;

        private TextMesh text;
        private RenderItem pressAItem;

        private Sized2DRectangleMesh bg;
        private Sized2DRectangleMesh hero;

        private RenderItem heroItem;
        private RenderItem textItem;

        private TextBoxMesh playerDataText;
        private TextBoxMesh playerTitlesText;

        /// <summary>
        /// Time accumulated from DefaultTimer intervals while the scene is enabled; it drives every
        /// fade and the prompt.
        /// </summary>
        private long showTime;

        public GameOverScene(Stage stage)
        {
            XACTJukebox.Instance.StartSonglist("GameOver");

            this.stage = stage;

            // Background rectangle sized to the whole GUI.
            bg = new Sized2DRectangleMesh(Engine.GUISize, Vector3.Zero);
            RenderItem bgItem = new RenderItem(bg);
            Add(new RenderItem(bg));

            hero = new Sized2DRectangleMesh(new Vector2(Engine.GUIHeight * 0.9f), TextureManager.Textures["GUI/GameOverHero"]);
            heroItem = new RenderItem(hero);
            // With coordinates centred on the screen, this puts the hero's left edge on the
            // screen's left edge and its top on the top (positive Y) edge.
            heroItem.Transform.Translation = new Vector3(Engine.GUIWidth * -0.5f + hero.Size.X * 0.5f,
                                                         Engine.GUIHeight * 0.5f - hero.Size.Y * 0.5f,
                                                         0);
            Add(heroItem);

            // Starts invisible; Update fades it in.
            hero.Alpha = 0;

            textItem = new RenderItem();
            Add(textItem);

            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(HorizontalAlignment.Center), 64, false);
            text.Offset = new Vector2(0, Engine.GUIHeight * 0.1f);
            text.Text = "GAME_OVER_TITLE".Translate();
            text.Diffuse = Vector3.One;

            textItem.addMesh(text);

            TextMesh pressA = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(HorizontalAlignment.Center), 64, false);
            // The prompt joins the glyph of the accept input with the translated continue text.
            pressA.Text = string.Concat(InputManager.GetInputGlyph(InputManager.MenuInputCodes.Accept), " ", "CONTINUE".Translate());

            pressAItem = new RenderItem(pressA);
            pressAItem.Transform.Translation = new Vector3(0, -Engine.GUIHeight * 0.4f, 0);
            Add(pressAItem);

            // Both boxes share size and offset, values right-aligned and titles left-aligned, so
            // each row pairs a title with its number.
            playerDataText = new TextBoxMesh(BitmapFontManager.Fonts["HUD"],
                                             new TextBoxDrawProperties(HorizontalAlignment.Right,
                                                                       new Vector2(Engine.GUIWidth * 0.24f,
                                                                                   Engine.GUIHeight * 0.7f),
                                                                       1.0f,
                                                                       VerticalAlignment.Middle,
                                                                       new Vector2(Engine.GUIWidth * 0.3f, 0)), 150, true);
            Add(new RenderItem(playerDataText));

            playerTitlesText = new TextBoxMesh(BitmapFontManager.Fonts["HUD"],
                                               new TextBoxDrawProperties(HorizontalAlignment.Left,
                                                                         new Vector2(Engine.GUIWidth * 0.24f,
                                                                                     Engine.GUIHeight * 0.7f),
                                                                         1.0f,
                                                                         VerticalAlignment.Middle,
                                                                         new Vector2(Engine.GUIWidth * 0.3f, 0)), 150, true);
            Add(new RenderItem(playerTitlesText));

            GameHighscore gs, targetGs;

            // Finds where the final score would rank among all-time highscores; the position is
            // shown plus one below.
            int position = GameScoreManager.Instance.ScoreOrganizer.PositionForScore(stage.Player.Attributes.Score, ScorePeriod.Alltime, out targetGs, out gs);

            playerTitlesText.Alpha = 0;

            // Every title is followed by two line breaks, matching the spacing of the value column
            // so rows line up.
            playerTitlesText.StringBuilder.Append("LAST_ROOM".Translate());
            playerTitlesText.StringBuilder.AppendLine();
            playerTitlesText.StringBuilder.AppendLine();

            playerTitlesText.StringBuilder.Append("SAVED_GIRLS".Translate());
            playerTitlesText.StringBuilder.AppendLine();
            playerTitlesText.StringBuilder.AppendLine();

            playerTitlesText.StringBuilder.Append("KILLS".Translate());
            playerTitlesText.StringBuilder.AppendLine();
            playerTitlesText.StringBuilder.AppendLine();

            playerTitlesText.StringBuilder.Append("SCORE".Translate());
            playerTitlesText.StringBuilder.AppendLine();
            playerTitlesText.StringBuilder.AppendLine();

            playerTitlesText.StringBuilder.Append("RANKING".Translate());

            playerDataText.Alpha = 0;

            // RoomIndex starts at 0 and rises by one per room, so adding one shows a count
            // starting at 1.
            playerDataText.StringBuilder.AppendNumber(stage.RoomIndex + 1);
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendNumber(stage.Player.Attributes.AccumulatedGoalItems);
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendNumber(stage.Player.Attributes.AccumulatedKills);
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendNumber(stage.Player.Attributes.Score);
            playerDataText.StringBuilder.AppendLine();
            playerDataText.StringBuilder.AppendLine();
            // Rank is shown 1-based and followed by an ordinal suffix from OrdinalFor; position 0
            // shows as 1 plus its suffix.
            playerDataText.StringBuilder.AppendNumber(position + 1);
            GameMath.OrdinalFor(position + 1, playerDataText.StringBuilder, false);
        }

        public override void Update()
        {
            if (!Enabled)
                return;

            // E.g. showTime 5500 gives 1500 / 3000 = 0.5; below 4000 the negative value saturates
            // to 0, above 7000 it saturates to 1.
            playerTitlesText.Alpha = playerDataText.Alpha = GameMath.Saturate((showTime - 4000) / 3000f);

            hero.Alpha = GameMath.Saturate(showTime / 8000f);
            // Scale 2 - alpha shrinks the hero from double to normal size as it fades in; at
            // showTime 4000 alpha is 0.5 and scale 1.5.
            heroItem.Transform.Scale = new Vector3(2 - hero.Alpha);
            // The alphas are computed before the interval is added, so the first frame shows 0.
            showTime += Timer.DefaultTimer.LastInterval;

            // Title scale grows with showTime by 0.125 per 1000, limited through GameMath.Clamp.
            textItem.Transform.Scale = new Vector3(1 + GameMath.Clamp(0, 1.2f, showTime * .001f * .125f));

            pressAItem.Visible = showTime > 5000;

            // Input is checked only after 5000, the same moment the prompt becomes visible;
            // OnInteract fires on each Update where MenuInteract returns true.
            if(showTime > 5000 &&
                InputManager.MenuInteract(stage.Player.Owner) &&
                OnInteract != null)
            {
                OnInteract();
            }

            // Base update runs after the animation values are set.
            base.Update();
        }
    }
}
