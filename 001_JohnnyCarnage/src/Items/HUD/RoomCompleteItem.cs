/*
 * Shows a room-complete score panel whose four rows appear one per second after UpdateValues
 * restarts its clock: goal items, kills, time and the total score. The constructor splits a box
 * into a 1-by-4 grid. Each of the first three rows gets a square icon on the left, and its
 * remaining width holds a left-aligned value text and a right-aligned multiplier text. The fourth
 * row holds a score label and the total. DoUpdate works out the current phase from the elapsed
 * seconds and sets each row's alpha; on the first frame of each new phase it plays a sound and
 * fills that row's texts from the stage's player attributes.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Audios;
using Quasar.Global;
using Quasar.Language;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Textures;
using JohnnyCarnage.Logic.Stage;
using LayoutData = Quasar.Global.Layout2D.LayoutData;

namespace JohnnyCarnage.Items.HUD
{
    class RoomCompleteItem : RenderItem
    {
        /// <summary>
        /// Source of the player attributes and room index that DoUpdate reads when each row
        /// appears.
        /// </summary>
        private Stage stage;

        /// <summary>
        /// Value texts for all four rows; phaseCountText holds the "x" multiplier texts, but only
        /// indices 0 to 2 are ever created, so index 3 stays null.
        /// </summary>
        private TextBoxMesh[] phaseText;
        private TextBoxMesh[] phaseCountText;

        private Sized2DRectangleMesh womanIcon;
        private Sized2DRectangleMesh killsIcon;
        private Sized2DRectangleMesh timeIcon;
        private TextBoxMesh scoreTitle;

        private SimpleAudio appearSound;

        /// <summary>
        /// Last phase whose row was filled. UpdateValues sets it to -1 so that phase 0 counts as
        /// new; at its default of 0, row 0 would never be filled.
        /// </summary>
        private int lastPhase;
        /// <summary>
        /// Timer total time captured by UpdateValues; the phases are counted from this moment.
        /// </summary>
        private long startTime;

        public RoomCompleteItem(Stage stage)
        {
            this.stage = stage;

            // Layout
            LayoutData rect = new LayoutData(new Vector2(0, -Engine.GUIHeight * 0.05f), new Vector2(Engine.GUIWidth * 0.3f, Engine.GUIHeight * 0.4f));

            LayoutData rect1;
            // The four calls take cells 0 to 3 of a 1-by-4 grid over rect, one for each row.
            Layout2D.GridLayout(rect, 1, 4, 0, 0, out rect1);
            LayoutData rect2;
            Layout2D.GridLayout(rect, 1, 4, 0, 1, out rect2);
            LayoutData rect3;
            Layout2D.GridLayout(rect, 1, 4, 0, 2, out rect3);
            LayoutData rect4;
            Layout2D.GridLayout(rect, 1, 4, 0, 3, out rect4);
            // The fourth row has no icon, so instead of being split it is narrowed on the left by
            // 10 and snapped to whole pixels.
            Layout2D.GrowLeft(rect4, -10, out rect4);
            Layout2D.KeepPixelAlign(ref rect4);

            LayoutData bRect1;
            // Each row is split into a fixed 64-wide part for the icon and the rest, with 10
            // passed as the gap; rect1 to rect3 are overwritten with the remainder.
            Layout2D.HorizontalFixedFloatLayout(rect1, 64, 10, out bRect1, out rect1);
            LayoutData bRect2;
            Layout2D.HorizontalFixedFloatLayout(rect2, 64, 10, out bRect2, out rect2);
            LayoutData bRect3;
            Layout2D.HorizontalFixedFloatLayout(rect3, 64, 10, out bRect3, out rect3);

            // An aspect ratio of 1 makes each icon box square.
            Layout2D.KeepAspectRatio(bRect1, 1, out bRect1);
            Layout2D.KeepAspectRatio(bRect2, 1, out bRect2);
            Layout2D.KeepAspectRatio(bRect3, 1, out bRect3);

            womanIcon = new Sized2DRectangleMesh(bRect1, TextureManager.Textures["SmallIcons"]);
            // All three icons use the same SmallIcons sheet and the same last two SetTile
            // arguments; only the first argument differs (10, 4 and 0). Each is also shifted by 4
            // on Y.
            womanIcon.SetTile(10,2,8);
            womanIcon.Offset += new Vector2(0, 4);
            addMesh(womanIcon);

            killsIcon = new Sized2DRectangleMesh(bRect2, TextureManager.Textures["SmallIcons"]);
            killsIcon.SetTile(4,2,8);
            killsIcon.Offset += new Vector2(0, 4);
            addMesh(killsIcon);

            timeIcon = new Sized2DRectangleMesh(bRect3, TextureManager.Textures["SmallIcons"]);
            timeIcon.SetTile(0,2,8);
            timeIcon.Offset += new Vector2(0, 4);
            addMesh(timeIcon);

            // The label is right-aligned in rect4; phaseText[3], which holds the total, shares the
            // same rect but is left-aligned.
            scoreTitle = new TextBoxMesh(JohnnyCarnage.Template.ExtendedGameTemplate.HUDFont, new TextBoxDrawProperties(HorizontalAlignment.Right, rect4, 1, VerticalAlignment.Middle), 50);
            scoreTitle.Text = LanguageExtender.Translate("SCORE");
            addMesh(scoreTitle);

            // Create texts
            phaseText = new TextBoxMesh[4];
            phaseCountText = new TextBoxMesh[4];

            BitmapFont font = JohnnyCarnage.Template.ExtendedGameTemplate.HUDFont;
            
            // Each row's value and multiplier texts share one rect and are separated only by their
            // opposite horizontal alignment.
            phaseText[0] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Left, rect1, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseText[0]);
            phaseCountText[0] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Right, rect1, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseCountText[0]);
            phaseText[1] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Left, rect2, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseText[1]);
            phaseCountText[1] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Right, rect2, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseCountText[1]);
            phaseText[2] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Left, rect3, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseText[2]);
            phaseCountText[2] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Right, rect3, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseCountText[2]);
            phaseText[3] = new TextBoxMesh(font, new TextBoxDrawProperties(HorizontalAlignment.Left, rect4, 1, VerticalAlignment.Middle), 50, true);
            addMesh(phaseText[3]);

            // A single audio instance is reused for every row as it appears.
            appearSound = new SimpleAudio(SoundEffectManager.SoundEffects["Weapons/Minigun"]);
        }

        public override void Dispose()
        {
            // Setting the field to null after disposal means a second Dispose call skips the
            // audio.
            if (appearSound != null)
            {
                appearSound.Dispose();
                appearSound = null;
            }

            base.Dispose();
        }

        protected override void DoUpdate()
        {
            // The phase is the whole seconds elapsed, minus 1. For example, 2500 elapsed gives 2 -
            // 1 = 1, so rows 0 and 1 are shown, and anything under 1000 gives -1, so nothing is
            // shown.
            int coming = (int)(Timer.DefaultTimer.TimeSince(startTime) / 1000) - 1;

            // Alpha switches straight from 0 to 1 with no fade. Rows stay visible once their index
            // is reached, so all four remain shown for phases of 3 and above.
            womanIcon.Alpha = phaseCountText[0].Alpha = phaseText[0].Alpha = coming < 0 ? 0f : 1f;
            killsIcon.Alpha = phaseCountText[1].Alpha = phaseText[1].Alpha = coming < 1 ? 0f : 1f;
            timeIcon.Alpha = phaseCountText[2].Alpha = phaseText[2].Alpha = coming < 2 ? 0f : 1f;
            scoreTitle.Alpha = phaseText[3].Alpha = coming < 3 ? 0f : 1f;

            // This runs once per phase change and only for phases 0 to 3. If a frame jumps
            // straight over a phase, that row is never filled.
            if (coming != lastPhase && coming >= 0 && coming < phaseText.Length)
            {
                lastPhase = coming;
                // A random speed between 0.9 and 1.2 varies the pitch from row to row.
                appearSound.Speed = GameMath.Random.NextFloat(0.9f, 1.2f);
                appearSound.Start();

                // Null for the total row, so case 3 of the switch below is never reached.
                if (phaseCountText[coming] != null)
                {
                    long factor = 0;
                    switch (coming)
                    {
                        case 0:
                            factor = stage.Player.Attributes.PickedGoalItems;
                            break;
                        case 1:
                            factor = stage.Player.Attributes.Kills;
                            break;
                        case 2:
                            // Rounds Time up in units of 1000: 12001 gives 13 and 12000 gives 12.
                            // The time value below uses the same rounding.
                            factor = (stage.Player.Attributes.Time + 999) / 1000;
                            break;
                        case 3:
                            factor = stage.Player.Attributes.Score;
                            break;
                    }
                    // Setting Length to 0 clears the builder in place before the new text is
                    // appended.
                    phaseCountText[coming].StringBuilder.Length = 0;
                    phaseCountText[coming].StringBuilder.Append("x");
                    phaseCountText[coming].StringBuilder.AppendNumber(factor);
                }

                // Goal items score as count times the room's per-item score (3 items at 500 each
                // give 1500). Kills use the stored KillScore, time uses the rounded count times
                // the room's time score, and the total is Score.
                long value = 0;
                switch (coming)
                {
                    case 0:
                        value = GameGlobals.Score_GoalItem(stage.RoomIndex) * stage.Player.Attributes.PickedGoalItems;
                        break;
                    case 1:
                        value = stage.Player.Attributes.KillScore;
                        break;
                    case 2:
                        value = ((stage.Player.Attributes.Time + 999) / 1000) * GameGlobals.Score_Time(stage.RoomIndex);
                        break;
                    case 3:
                        value = stage.Player.Attributes.Score;
                        break;
                }

                phaseText[coming].StringBuilder.Length = 0;
                phaseText[coming].StringBuilder.AppendNumber(value);
            }
            
            base.DoUpdate();
        }

        /// <summary>
        /// Restarts the reveal sequence. The values are not read here; each row reads them only
        /// when its phase begins.
        /// </summary>
        public void UpdateValues()
        {
            startTime = Timer.DefaultTimer.TotalTime;
            lastPhase = -1;
        }
    }
}
