/*
 * Customizes score handling for GameHighscore. It tells friends the player's best daily score, and
 * prunes aggregate lists to one non-guest entry per gamer up to the period's limit. GetHighscores
 * copies results through a reused temp list, and PositionForScore finds the rank a new score would
 * take among the aggregate entries.
 */
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Scores;
using Quasar.Language;
using Quasar.Global;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JohnnyCarnage.Scores
{
	class GameScoreOrganizer : ScoreOrganizer<GameHighscore>
	{
		private Dictionary<string, int> usedNames = new Dictionary<string, int>(50);
		private List<GameHighscore> names = new List<GameHighscore>(50);

		public override void NotifyScores(PlayerIndex who)
		{
			uint last;
			GameHighscore gh = this.BestEntry(who, ScorePeriod.Daily, false, out last);
			// With no daily best entry, the plain notification text is sent instead of the
			// formatted score.
			if (gh != null)
				PlatformInterface.Instance.SendToFriends(who, string.Format(LanguageManager.Texts["SCORE_NOTIFY_{0}"],
					GameMath.LongToString(gh.Score, "#,0")));
			else
				PlatformInterface.Instance.SendToFriends(who, LanguageManager.Texts["SCORE_NOTIFY"]);
		}

		public override void CheckPrune(List<GameHighscore> scores, ScorePeriod period, bool isAggregate)
		{
			/*No nos interesa borrar los scores propios de los jugadores ni admitir entradas duplicadas en AggregateHighscores.*/
			if (isAggregate)
			{
				int maxEntries = MaxEntryCount(period);
				int count = 0;
				// Both collections are reused across calls and cleared each time.
				this.names.Clear();
				this.usedNames.Clear();
				foreach (GameHighscore ghs in scores)
				{
					// The first entry per gamer in list order is kept and guests are skipped.
					// Example: with a limit of 2 and entries A, B, A, C, the result is A, B,
					// because A repeats and C is the third distinct gamer.
					if (!ghs.CompareGamer(Quasar.GameUtils.Player.Player.GuestName) && !this.usedNames.ContainsKey(ghs.Gamer))
					{
						count++;
						if (count <= maxEntries)
						{
							names.Add(ghs);
							this.usedNames.Add(ghs.Gamer, 1);
						}
					}
				}

				// The caller's list is rewritten only when something was dropped.
				if (names.Count != scores.Count)
				{
					scores.Clear();
					scores.AddRange(names);
				}
			}
			else
				base.CheckPrune(scores, period, isAggregate);
		}

		List<GameHighscore> tempList = new List<GameHighscore>();
		/// <summary>
		/// Obtiene la lista de scores simple.
		/// </summary>
		/// <param name="space">La lista donde se ordenarán los elementos.</param>
		/// <param name="searchMode">Selecciona el método de búsqueda.</param>
		/// <param name="playerIndex">El jugador deseado.</param>
		/// <param name="scorePeriod">El periodo de puntuaciones desado.</param>
		/// <returns>La cantidad de elementos.</returns>
		protected override int GetHighscores(List<GameHighscore> space, SearchMode searchMode, PlayerIndex playerIndex, ScorePeriod scorePeriod)
		{
			// The base fills tempList first, and its entries are then copied into space, whose
			// count is returned.
			base.GetHighscores(tempList, searchMode, playerIndex, scorePeriod);
			space.Clear();
			foreach (GameHighscore ghs in this.tempList)
				space.Add(ghs);
			return space.Count;
		}

		public int PositionForScore(long score, ScorePeriod scorePeriod, out GameHighscore nextScore, out GameHighscore prevScore)
		{
			int position = 0;
			nextScore = null;
			// position counts the entries that rank ahead of the score, and a tie places the new
			// score ahead of the tied entry. nextScore is the last entry ahead, prevScore is the
			// first entry not ahead, and either is null if there is none. Example: in normal order
			// with scores 500, 300, 200, a score of 300 gives position 1, with nextScore 500 and
			// prevScore 300.
			var entries = ScoreManager.AggregateHighscores(scorePeriod);
			for (int e = 0; e < entries.Count; e++)
			{
				GameHighscore v = entries[e];
				if (!Highscore.ReverseOrder)
				{
					if (v.Score <= score)
					{
						prevScore = v;
						return position;
					}
				}
				else if (v.Score >= score)
				{
					prevScore = v;
					return position;
				}
				nextScore = v;
				position++;
			}
			prevScore = null;
			return position;
		}
	}
}
