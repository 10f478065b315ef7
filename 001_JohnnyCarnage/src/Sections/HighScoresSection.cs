using JohnnyCarnage.Logic.Mode;
using JohnnyCarnage.Scores;
using JohnnyCarnage.Template;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Language;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.Template;
using Quasar.GameUtils.Template.Controls;
using System;

namespace JohnnyCarnage.Sections
{

    /// <summary>
    /// (Quasar.GameUtils.Sections.GUISection) Serve as the HighScore section for the title
    /// </summary>
    class HighScoresSection : GUISection
    {

        private ProHighscores<GameHighscore> highScores;

        public HighScoresSection()
            : base((int)ExtendedGameState.HighScores, new Layout("", LanguageManager.Texts["HIGH_SCORES_CAPS"], ExtendedGameTemplate.Template))
        {
            // create highscores
            highScores = new ProHighscores<GameHighscore>(GameScoreManager.Instance, Layout);
            // Leaving the highscore list and pressing cancel on the layout both end up in GoBack.
            highScores.OnCancel += new Action<ProHighscores<GameHighscore>, PlayerIndex>(highScores_OnCancel);
            Layout.AddControl(highScores);

            // instructions
            ButtonInstructions instructions = new ButtonInstructions(Layout);
            instructions.AddInstructions(InputManager.MenuInputCodes.Cancel, LanguageExtender.Translate("BACK"));
            Layout.AddControl(instructions);

            // me on B
            Layout.OnCancel += new Func<Layout, PlayerIndex, bool>(OnCancel);
        }


        /// <summary>
        /// Cancel coming from the highscore control itself.
        /// </summary>
        void highScores_OnCancel(ProHighscores<GameHighscore> arg1, PlayerIndex arg2)
        {
            GoBack();
        }


        /// <summary>
        /// (Quasar.GUI.Layout) Draw OnCancel event
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="whoPressed"></param>
        /// <returns></returns>
        private bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            // Returning true tells the layout the cancel was handled.
            GoBack();

            return true;
        }

        /// <summary>
        /// Return to the title via highscore cancel or back button.
        /// </summary>
        private void GoBack()
        {
            // Cancel always goes to the arcade menu section, whatever section opened this one.
            BaseGame.Instance.NextGameSectionId = (int)GameState.MainMenu; // back into arcade
        }



        /// <summary>
        /// (Overrided Method) Set the presence and run the section
        /// </summary>
        public override void MainLoop()
        {
            // Presence has to be set before base.MainLoop runs the section.
            Player.SetPresence(GamerPresenceMode.TitleInHighscore);

            base.MainLoop();
        }

    }

}
