/*
 * Checks GameHighscore and GameScoreOrganizer through two helpers. Score builds a record at one
 * fixed moment shifted by whole minutes. Show flattens a list to gamer:score text, so one
 * assertion covers both contents and order. The record tests split and rejoin the ';'-separated
 * text from Encode and compare records with CompareTo. The organizer tests prune lists in place
 * with CheckPrune, or feed scores through an XBLIGScoreManager built on the organizer and then ask
 * the organizer where a new score would go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JohnnyCarnage.Scores;
using Quasar.GameUtils.Scores;
using Quasar.GameUtils.XBLIG.Scores;
using Xunit;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// The game's score record (GameHighscore: text form, checksum, order) and its organizer
    /// (GameScoreOrganizer: aggregate pruning, position of a new score).
    /// </summary>
    public class ScoreTests
    {
        /// <summary>
        /// A fixed base time keeps every date equal unless a test passes minutes, so the date
        /// tiebreak depends only on that offset.
        /// </summary>
        private static readonly DateTime When = new DateTime(2012, 5, 1, 12, 0, 0);

        /// <summary>
        /// The defaults of level 1, no girls, no kills and no minutes leave records equal on every
        /// field that a test does not set.
        /// </summary>
        private static GameHighscore Score(string gamer, long score, int level = 1, int girls = 0, int kills = 0, int minutes = 0)
        {
            return new GameHighscore(gamer, When.AddMinutes(minutes), level, score, girls, kills, true);
        }

        private static string Show(IEnumerable<GameHighscore> scores)
        {
            return string.Join(",", scores.Select(s => s.Gamer + ":" + s.Score));
        }

        [Fact]
        public void AnEncodedRecordDecodesToTheSameScore()
        {
            GameHighscore original = Score("Player 1", 12345, 3, 7, 42);
            GameHighscore decoded = new GameHighscore();

            Assert.True(decoded.Decode(original.Encode()));

            // Equals alone would not show which field differs; the joined string pins level,
            // score, girls and kills from the decoded record.
            Assert.True(decoded.Equals(original));
            Assert.Equal("3 12345 7 42", decoded.Level + " " + decoded.Score + " " + decoded.Girls + " " + decoded.Kills);
        }

        // Fields of the text form: gamer, date, level, score, girls, kills, checksum. A missing or
        // unreadable field, or a field changed after encoding (the checksum no longer matches),
        // makes the record unreadable.
        [Theory]
        [InlineData(5, null)]
        [InlineData(2, "x")]
        [InlineData(3, "19345")]
        public void AMalformedOrAlteredRecordDoesNotDecode(int field, string value)
        {
            // The fields are gamer 0, date 1, level 2, score 3, girls 4, kills 5 and checksum 6.
            // Case 5/null drops kills, so the checksum moves into its place. Case 2 makes the
            // level "x". Case 3 changes the score from 12345 to 19345 and leaves the old checksum.
            List<string> fields = Score("Player 1", 12345, 3, 7, 42).Encode().Split(';').ToList();
            if (value == null)
                fields.RemoveAt(field);
            else
                fields[field] = value;

            Assert.False(new GameHighscore().Decode(string.Join(";", fields)));
        }

        // The first record ranks before the second: by score, then level, girls, kills, then the
        // earlier date.
        [Theory]
        [InlineData(200, 1, 0, 0, 0, 100, 9, 9, 9, 0)]
        [InlineData(100, 3, 0, 0, 0, 100, 2, 9, 9, 0)]
        [InlineData(100, 2, 5, 0, 0, 100, 2, 4, 9, 0)]
        [InlineData(100, 2, 4, 9, 0, 100, 2, 4, 8, 0)]
        [InlineData(100, 2, 4, 8, 0, 100, 2, 4, 8, 5)]
        public void RecordsRankByScoreThenLevelGirlsKillsAndDate(long s1, int l1, int g1, int k1, int m1, long s2, int l2, int g2, int k2, int m2)
        {
            GameHighscore first = Score("Player 1", s1, l1, g1, k1, m1);
            GameHighscore second = Score("Player 1", s2, l2, g2, k2, m2);

            // Both directions are checked so that the order is consistent. In the second case the
            // equal scores of 100 fall through to level, and level 3 ranks first even though the
            // other record has 9 girls and 9 kills.
            Assert.True(first.CompareTo(second) < 0);
            Assert.True(second.CompareTo(first) > 0);
        }

        [Fact]
        public void AggregateListsKeepEachGamersBestAndNoGuestsWhileOwnListsKeepAll()
        {
            GameScoreOrganizer organizer = new GameScoreOrganizer();
            List<GameHighscore> scores = new List<GameHighscore>
            {
                Score("Player 1", 500), Score("Guest", 400), Score("Player 2", 300), Score("Player 1", 200), Score("Player 3", 100)
            };
            // A copy is taken before pruning because CheckPrune edits the list it is given, and
            // both calls must start from the same five records.
            List<GameHighscore> own = new List<GameHighscore>(scores);

            organizer.CheckPrune(scores, ScorePeriod.Alltime, true);
            organizer.CheckPrune(own, ScorePeriod.Alltime, false);

            Assert.Equal("Player 1:500,Player 2:300,Player 3:100", Show(scores));
            Assert.Equal("Player 1:500,Guest:400,Player 2:300,Player 1:200,Player 3:100", Show(own));
        }

        // The all-time aggregate list holds at most 100 entries.
        [Fact]
        public void AggregateListsKeepTheFirstEntriesUpToThePeriodsMaximum()
        {
            // The list holds 120 distinct gamers with scores from 1000 down to 881, already in
            // rank order, so the hundredth kept entry is Gamer 99 with 901.
            List<GameHighscore> scores = Enumerable.Range(0, 120).Select(i => Score("Gamer " + i, 1000 - i)).ToList();

            new GameScoreOrganizer().CheckPrune(scores, ScorePeriod.Alltime, true);

            Assert.Equal(100, scores.Count);
            Assert.Equal("Gamer 99", scores[99].Gamer);
        }

        // Aggregate all-time list: Player 1 300 (its 250 is not listed), Player 2 200, Player 3 100.
        // A tie takes the earlier place. -1 stands for no neighbour.
        [Theory]
        [InlineData(400, 0, -1, 300)]
        [InlineData(200, 1, 300, 200)]
        [InlineData(50, 3, 100, -1)]
        public void ANewScoreIsPlacedAmongTheAggregateList(long score, int position, long next, long previous)
        {
            // Each case sets QUASAR_SAVE_DIR to a new GUID-named folder before the manager is
            // created, so no two cases share a save path.
            string saveDir = Path.Combine(Path.GetTempPath(), "jc-scores-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("QUASAR_SAVE_DIR", saveDir);
            GameScoreOrganizer organizer = new GameScoreOrganizer();
            XBLIGScoreManager<GameHighscore> manager = new XBLIGScoreManager<GameHighscore>(organizer);
            manager.SetNewScore(Score("Player 3", 100));
            manager.SetNewScore(Score("Player 1", 250));
            manager.SetNewScore(Score("Player 1", 300));
            manager.SetNewScore(Score("Player 2", 200));

            GameHighscore nextScore, previousScore;
            // For 200, the score ties Player 2's 200 and takes the earlier place, index 1; 300 is
            // above it as next and the tied 200 is below it as previous. For 50, the place is 3,
            // after all three entries, with nothing as previous.
            int found = organizer.PositionForScore(score, ScorePeriod.Alltime, out nextScore, out previousScore);

            Assert.Equal(position, found);
            Assert.Equal(next, nextScore == null ? -1 : nextScore.Score);
            Assert.Equal(previous, previousScore == null ? -1 : previousScore.Score);
        }
    }
}
