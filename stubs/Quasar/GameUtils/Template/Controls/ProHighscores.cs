// Stand-in for the engine's GUI template part (Quasar.GameUtils.Template.Controls): the high score
// list control of a layout, over a score manager; its element is made by the game's template
// ("HighScores") and shows the page of scores the control holds. The list comes from the score
// organizer (GetHighscores) for the period and filter chosen: left/right switch the period,
// up/down turn the page, A switches between everybody's scores and the player's own, Y tells the
// player's friends (NotifyScores), B raises OnCancel.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.XBLIG.Scores;
using Quasar.GUI;
using Quasar.Input;

namespace Quasar.GameUtils.Template.Controls
{
    public class ProHighscores<T> : Control where T : XBLIGHighscore
    {
        private readonly XBLIGScoreManager<T> scoreManager;
        private readonly List<T> list = new List<T>();
        private readonly List<T> page = new List<T>();
        private PlayerIndex viewer = PlayerIndex.One;
        private ScorePeriod period = ScorePeriod.Alltime;
        private SearchMode searchMode = SearchMode.All;
        private int firstPosition;

        public ProHighscores(XBLIGScoreManager<T> scoreManager, Layout layout)
            : base(layout)
        {
            this.scoreManager = scoreManager;
            Refresh();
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

        public ScorePeriod Period
        {
            get { return period; }
        }

        public SearchMode SearchMode
        {
            get { return searchMode; }
        }

        /// <summary>The scores of the page shown, best first.</summary>
        public IList<T> Scores
        {
            get { return page; }
        }

        /// <summary>Place in the list (from 0) of the page's first score.</summary>
        public int FirstPosition
        {
            get { return firstPosition; }
        }

        public event Action<ProHighscores<T>, PlayerIndex> OnCancel;

        public override void Update()
        {
            PlayerIndex who;
            if (InputManager.MenuPressed(Buttons.B, out who))
            {
                if (OnCancel != null)
                    OnCancel(this, who);
                return;
            }
            if (InputManager.MenuPressed(Buttons.DPadLeft, out who) || InputManager.MenuPressed(Buttons.DPadRight, out who))
            {
                period = period == ScorePeriod.Alltime ? ScorePeriod.Daily : ScorePeriod.Alltime;
                firstPosition = 0;
            }
            else if (InputManager.MenuPressed(Buttons.DPadDown, out who))
            {
                if (firstPosition + ScoresPerPage < list.Count)
                    firstPosition += ScoresPerPage;
            }
            else if (InputManager.MenuPressed(Buttons.DPadUp, out who))
            {
                firstPosition = Math.Max(0, firstPosition - ScoresPerPage);
            }
            else if (InputManager.MenuPressed(Buttons.A, out who))
            {
                viewer = who;
                searchMode = searchMode == SearchMode.All ? SearchMode.Mine : SearchMode.All;
                firstPosition = 0;
            }
            else if (InputManager.MenuPressed(Buttons.Y, out who))
            {
                scoreManager.ScoreOrganizer.NotifyScores(who);
            }
            Refresh();
        }

        /// <summary>Reads the list again and takes the page at FirstPosition from it.</summary>
        private void Refresh()
        {
            scoreManager.ScoreOrganizer.GetHighscores(list, searchMode, viewer, period);
            if (firstPosition >= list.Count)
                firstPosition = 0;
            page.Clear();
            page.AddRange(list.GetRange(firstPosition, Math.Min(ScoresPerPage, list.Count - firstPosition)));
        }
    }
}
