/*
 * Builds a high-score table out of text meshes once, in the constructor, and refreshes it from a
 * ProHighscores selector on each update. The constructor makes one row of six text meshes for each
 * score on a selector page. It also adds filter and period labels, button hints and column
 * headers, all inside one scaled render item. DoUpdate writes the current page's positions, names
 * and numbers into those rows and blanks the unused ones. The row count is fixed when the table is
 * constructed.
 */
using JohnnyCarnage.Scores;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.GameUtils.Meshes;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Template.Controls;
using Quasar.Global;
using Quasar.Input;
using Quasar.Language;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using System;
using System.Collections.Generic;

namespace JohnnyCarnage.Template.Controls
{
    /// <summary>
    /// Renders the high scores in a control
    /// </summary>
    class ProHighScoresNode : RenderItem
    {
        /// <summary>
        /// Element that provides highscore data
        /// </summary>
        private ProHighscores<GameHighscore> selector;

        /// <summary>
        /// The name of the current filter
        /// </summary>
        private TextMesh filterText;
        /// <summary>
        /// The name of the current time period
        /// </summary>
        private TextMesh periodText;


        /// <summary>
        /// Entry objects
        /// </summary>
        private List<ProHighScoreEntry> entries = new List<ProHighScoreEntry>();

        /// <summary>
        /// Creates a new node
        /// </summary>
        /// <param name="selector">Element that provides highscore data</param>
        public ProHighScoresNode(ProHighscores<GameHighscore> selector)
        {
            Element centralParent = new Element();
            centralParent.Transform.Translation = new Vector3(0, -235, 0);
            base.addChild(centralParent);

            // Scales the panel with GUI height around a 720 base, where it is 1.0; for example, a
            // height of 1080 gives (490 + 180) / 490 ≈ 1.37.
            float heightFactor = (2 * 245 + (Engine.GUIHeight - 720) * 0.5f) / (2 * 245.0f);
            RenderItem Highscores = new RenderItem();
            // The 700 × 490 background holds a 660-wide score area shifted by 29 and a 58-tall
            // filter strip centred at -201.
            HUDRectangle background = new HUDRectangle(new Vector2(700, 245 * 2));
            HUDDetailRectangle scoreDetails = new HUDDetailRectangle(new Vector2(background.Size.X - 40, 400));
            scoreDetails.Offset = new Vector2(0, 29);
            HUDDetailRectangle filterDetails = new HUDDetailRectangle(new Vector2(background.Size.X - 40, 58));
            filterDetails.Offset = new Vector2(0, -201);

            Highscores.addMesh(background);
            Highscores.addMesh(scoreDetails);
            Highscores.addMesh(filterDetails);

            // Read only here, so a later change to ScoresPerPage adds no rows; DoUpdate loops over
            // entries.Count instead.
            int lines = selector.ScoresPerPage;

            for (int i = 0; i < lines; ++i)
            {
                ProHighScoreEntry entry = new ProHighScoreEntry();
                // Rows sit 24 units apart starting at y 185, so row i is at 185 - 24i; for
                // example, row 9 is at -31.
                entry.pos = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-315, 185 - 24 * i), HorizontalAlignment.Left), 8);
                // Each column's x position and alignment match its header at y 215 further down:
                // position -315, name -250, score 105, level 175, girls 245, kills 315.
                entry.score = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(105, 185 - 24 * i), HorizontalAlignment.Right), 40);
                entry.gamertag = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-250, 185 - 24 * i), HorizontalAlignment.Left), 40, false);
                entry.level = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(175, 185 - 24 * i), HorizontalAlignment.Right), 40);
                entry.girls = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(245, 185 - 24 * i), HorizontalAlignment.Right), 40);
                entry.kills = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(315, 185 - 24 * i), HorizontalAlignment.Right), 40);
                // Row text is drawn at 0.7 scale, smaller than the headers at 1.0.
                entry.pos.Scale = entry.score.Scale = entry.gamertag.Scale = entry.level.Scale = entry.girls.Scale = entry.kills.Scale = 0.7f;
                this.entries.Add(entry);
                Highscores.addMesh(entry.pos);
                Highscores.addMesh(entry.score);
                Highscores.addMesh(entry.gamertag);
                Highscores.addMesh(entry.level);
                Highscores.addMesh(entry.girls);
                Highscores.addMesh(entry.kills);
            }

            // The filter and period labels at y -180 and -212 fall inside the filter strip, which
            // spans -230 to -172.
            this.filterText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(0.75f, new Vector2(-325, -180), HorizontalAlignment.Left), 20);
            Highscores.addMesh(this.filterText);

            this.periodText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(0.75f, new Vector2(-325, -212), HorizontalAlignment.Left), 20);
            Highscores.addMesh(this.periodText);

            TextMesh myBestScore = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(0.75f, new Vector2(-75, -180), HorizontalAlignment.Left), 20, false);
            // The hint is the glyph for the A button followed by the translated text, set once and
            // never refreshed.
            myBestScore.Text = String.Format("{0}{1}", InputManager.GetInputGlyph(InputManager.MenuInputCodes.A), "MY_BEST_SCORE".Translate());
            Highscores.addMesh(myBestScore);

            TextMesh challenge = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(0.75f, new Vector2(-75, -212), HorizontalAlignment.Left), 20, false);
            challenge.Text = String.Format("{0}{1}", InputManager.GetInputGlyph(InputManager.MenuInputCodes.Y), "CHALLENGE".Translate());
            Highscores.addMesh(challenge);

            // Its y of -196 is midway between the two hint lines, and it is right-aligned at the
            // strip's far edge.
            TextMesh scoresInstructions = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(0.75f, new Vector2(325, -196), HorizontalAlignment.Right), 40, false);
            scoresInstructions.Text = "HIGH_SCORES_INSTRUCTIONS".Translate();
            Highscores.addMesh(scoresInstructions);

            // A single variable is reused for every header; each mesh is added before the variable
            // is overwritten, so all six stay in the table.
            TextMesh dText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.00f, new Vector2(+105, +215), HorizontalAlignment.Right), 40, false);
            dText.Diffuse = GameTemplate.DialogTitleColor;
            dText.Text = LanguageManager.Texts["SCORE"];
            Highscores.addMesh(dText);

            dText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.00f, new Vector2(+315, +215), HorizontalAlignment.Right), 40, false);
            dText.Diffuse = GameTemplate.DialogTitleColor;
            dText.Text = LanguageManager.Texts["KILLS"];
            Highscores.addMesh(dText);

            dText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.00f, new Vector2(+245, +215), HorizontalAlignment.Right), 40, false);
            dText.Diffuse = GameTemplate.DialogTitleColor;
            dText.Text = LanguageManager.Texts["GIRLS"];
            Highscores.addMesh(dText);

            dText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.00f, new Vector2(+175, +215), HorizontalAlignment.Right), 40, false);
            dText.Diffuse = GameTemplate.DialogTitleColor;
            dText.Text = LanguageManager.Texts["LEVEL"];
            Highscores.addMesh(dText);

            dText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.00f, new Vector2(-315, +215), HorizontalAlignment.Left), 40, false);
            dText.Diffuse = GameTemplate.DialogTitleColor;
            dText.Text = "#";
            Highscores.addMesh(dText);

            dText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1.00f, new Vector2(-250, +215), HorizontalAlignment.Left), 40, false);
            dText.Diffuse = GameTemplate.DialogTitleColor;
            dText.Text = LanguageManager.Texts["NAME"];
            Highscores.addMesh(dText);

            // The whole table is shifted 30 units down and scaled uniformly by heightFactor.
            Highscores.Transform.Translation = new Vector3(0, -30, 0);
            Highscores.Transform.Scale = new Vector3(heightFactor);
            base.addChild(Highscores);


            // Stored only at the end, since the layout above reads just ScoresPerPage from the
            // parameter.
            this.selector = selector;
        }

        protected override void DoUpdate()
        {
            // Each row shows the score at its place on the selector's page; rows past it are blank.
            filterText.Text = selector.SearchMode.ToString();
            // Both labels are rewritten each update, so filter or period changes on the selector
            // show up at once.
            periodText.Text = selector.Period.ToString();
            for (int i = 0; i < entries.Count; ++i)
            {
                ProHighScoreEntry entry = entries[i];
                // All six cells are cleared before filling, so rows beyond the page's score count
                // stay blank after the continue below.
                entry.pos.Text = entry.gamertag.Text = entry.score.Text = entry.level.Text = entry.girls.Text = entry.kills.Text = "";
                if (i >= selector.Scores.Count)
                    continue;
                GameHighscore ghs = selector.Scores[i];
                // Positions are 1-based on top of the page offset; for example, FirstPosition 20
                // shows 21 in row 0.
                entry.pos.StringBuilder.AppendNumber(selector.FirstPosition + i + 1);
                // The name is assigned as text, while the number cells are filled through their
                // string builders.
                entry.gamertag.Text = ghs.Gamer;
                // Only the score column gets digit separators.
                entry.score.StringBuilder.AppendNumber(ghs.Score, AppendNumberOptions.AddSeparators);
                entry.level.StringBuilder.AppendNumber(ghs.Level);
                entry.girls.StringBuilder.AppendNumber(ghs.Girls);
                entry.kills.StringBuilder.AppendNumber(ghs.Kills);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

    }
}
