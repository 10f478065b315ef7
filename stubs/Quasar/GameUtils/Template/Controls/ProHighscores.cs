// Stand-in for the engine's GUI template part (Quasar.GameUtils.Template.Controls): the high score
// list control of a layout, over a score manager; its element is made by the game's template
// ("HighScores"). B raises OnCancel.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.GameUtils.XBLIG.Scores;
using Quasar.GUI;
using Quasar.Input;

namespace Quasar.GameUtils.Template.Controls
{
    public class ProHighscores<T> : Control where T : XBLIGHighscore
    {
        private readonly XBLIGScoreManager<T> scoreManager;

        public ProHighscores(XBLIGScoreManager<T> scoreManager, Layout layout)
            : base(layout)
        {
            this.scoreManager = scoreManager;
        }

        public override string ControlType
        {
            get { return "HighScores"; }
        }

        /// <summary>How many scores one page of the list shows.</summary>
        public int ScoresPerPage
        {
            get { return 15; }
        }

        public event Action<ProHighscores<T>, PlayerIndex> OnCancel;

        public override void Update()
        {
            PlayerIndex who;
            if (InputManager.MenuPressed(Buttons.B, out who) && OnCancel != null)
                OnCancel(this, who);
        }
    }
}
