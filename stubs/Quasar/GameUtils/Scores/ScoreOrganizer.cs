// Stand-in for the engine's Quasar.GameUtils.Scores.ScoreOrganizer: how a score manager's lists
// are pruned and searched. Lists are kept sorted best first.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.XBLIG.Scores;

namespace Quasar.GameUtils.Scores
{
    public abstract class ScoreOrganizer<T> where T : XBLIGHighscore
    {
        private XBLIGScoreManager<T> scoreManager;

        public XBLIGScoreManager<T> ScoreManager
        {
            get { return scoreManager; }
            internal set { scoreManager = value; }
        }

        /// <summary>Tells the player's friends about the player's scores.</summary>
        public abstract void NotifyScores(PlayerIndex who);

        /// <summary>Most entries a list of the period keeps.</summary>
        public int MaxEntryCount(ScorePeriod period)
        {
            return period == ScorePeriod.Daily ? 50 : 100;
        }

        /// <summary>Drops from a sorted list the entries older than its period and those past
        /// MaxEntryCount.</summary>
        public virtual void CheckPrune(List<T> scores, ScorePeriod period, bool isAggregate)
        {
            if (period == ScorePeriod.Daily)
            {
                DateTime since = DateTime.Now.AddDays(-1);
                scores.RemoveAll(s => s.When < since);
            }
            int max = MaxEntryCount(period);
            if (scores.Count > max)
                scores.RemoveRange(max, scores.Count - max);
        }

        /// <summary>Fills space with the period's scores, best first: the aggregate list (SearchMode.All)
        /// or the player's own entries (SearchMode.Mine). Returns how many.</summary>
        protected internal virtual int GetHighscores(List<T> space, SearchMode searchMode, PlayerIndex playerIndex, ScorePeriod scorePeriod)
        {
            space.Clear();
            if (searchMode == SearchMode.All)
            {
                space.AddRange(scoreManager.AggregateHighscores(scorePeriod));
            }
            else
            {
                string name = Quasar.GameUtils.Player.Player.GetPlayerName(playerIndex);
                foreach (T score in scoreManager.GetScores(scorePeriod))
                {
                    if (score.CompareGamer(name))
                        space.Add(score);
                }
            }
            return space.Count;
        }

        /// <summary>The player's best entry of the period, or null; position is its index in the
        /// list searched (the aggregate list or the full one).</summary>
        public T BestEntry(PlayerIndex who, ScorePeriod period, bool aggregate, out uint position)
        {
            List<T> scores = aggregate ? scoreManager.AggregateHighscores(period) : scoreManager.GetScores(period);
            string name = Quasar.GameUtils.Player.Player.GetPlayerName(who);
            for (int i = 0; i < scores.Count; i++)
            {
                if (scores[i].CompareGamer(name))
                {
                    position = (uint)i;
                    return scores[i];
                }
            }
            position = 0;
            return null;
        }
    }
}
