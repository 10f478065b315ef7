using System;
using Xunit;

namespace JohnnyCarnage.Tests.Game
{
    public class PlayTests
    {
        /// <summary>
        /// Seed 35 starts in the small Depot room. The script picks the goal items on the way to the
        /// turret and loads it (Up), arms the fire trap with a dropped coin, shoots, throws a
        /// grenade, takes the dropped coins, grenades, clock and bullet time, buys a weapon at the
        /// vending machine, double-jumps onto a platform and drops through it onto a goal item, and
        /// leaves through the opened door.
        /// </summary>
        private const string DepotRoom =
            "a;wait 30;a;wait 243;right 150;up;wait 60;right 60;up;wait 10;right 40;wait 20;x;wait 20;x;wait 84;" +
            "y;wait 40;wait 30;x;wait 60;x;wait 60;x;wait 60;x;wait 60;x;wait 60;x;wait 30;right 50;left 40;" +
            "right 1;x;wait 55;x;wait 30;right 40;left 470;up;left 70;right+a 2;right 16;right+a 2;right 30;" +
            "wait 30;right 45;down+a;wait 30;left 30;left 55;up;wait 130;wait 260;a;wait 200";

        [Fact]
        public void FirstStartShowsTheTutorialThenTheRoomIntroAndLaterStartsGoStraightToTheRoom()
        {
            using (GameRun run = new GameRun())
            {
                run.Play("a;wait 5;a;wait 5;wait 150;wait 150");

                AssertInOrder(run.Output, "· HowToPlaySection ·", "· StageSection ·", "Room 1", "Get ready!", "SEC");

                run.Play("a;wait 5");

                Assert.DoesNotContain("HowToPlaySection", run.Output);
                AssertInOrder(run.Output, "· StageSection ·", "Room 1");
            }
        }

        [Fact]
        public void ARoomIsPlayedThroughItsDoorToTheTalliesAndTheNextRoom()
        {
            using (GameRun run = new GameRun())
            {
                run.Play(DepotRoom, 35);

                AssertInOrder(run.Output,
                    "Turret loaded!", "+50", "+1 coin", "+1 grenade", "+10 seconds", "Bullet time!", "Shotgun!",
                    "Saved!", "x5", "The door is open!", "Room 1 complete!", "Room 2", "Get ready!");
                // The tally: 5 girls, the kills, the seconds left and the score, then the way on.
                string tally = run.Output.Substring(run.Output.LastIndexOf("Room 1 complete!", StringComparison.Ordinal));
                AssertInOrder(tally, "Score", "10000", "x5", "650", "x10", "[A] Continue");
                Assert.Equal(0, run.ExitCode);
            }
        }

        private static void AssertInOrder(string output, params string[] parts)
        {
            int at = 0;
            foreach (string part in parts)
            {
                int found = output.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "\"" + part + "\" not found after position " + at + " in:\n" + output);
                at = found + part.Length;
            }
        }
    }
}
