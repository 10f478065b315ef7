using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace JohnnyCarnage.Tests.Game
{
    /// <summary>
    /// The ways a game ends: pause and exit, trial end, game over and its recorded score.
    /// </summary>
    public class EndTests
    {
        // Main menu: Start game; first start: the tutorial, then loading and the first room's
        // intro; the room is being played at the end.
        private const string StartPlaying = "a;wait 60;a;wait 400;";

        /// <summary>The printed screens, each from its status line on.</summary>
        private static List<string> Screens(string output)
        {
            return output.Split("== frame ", StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>The room's time left, the first text of the HUD.</summary>
        private static int TimeLeft(string screen)
        {
            return int.Parse(screen.Split('\n')[1]);
        }

        [Fact]
        public void StartPausesResumeContinuesAndExitAsksThenLeavesForTheMainMenu()
        {
            using (GameRun run = new GameRun())
            {
                run.Play(StartPlaying + "start;wait 120;a;wait 120;start;wait 5;down;a;wait 5;a;wait 5");

                List<string> screens = Screens(run.Output);
                int paused = screens.FindIndex(s => s.Contains("focus MainMenuGroup/Resume"));
                Assert.Contains("Resume game", screens[paused]);
                // The clock stood still while paused, and runs again after Resume.
                Assert.Equal(TimeLeft(screens[paused - 1]), TimeLeft(screens[paused + 1]));
                Assert.True(TimeLeft(screens[paused + 2]) < TimeLeft(screens[paused + 1]));
                // Exit asks first, in the stage; OK then leaves for the main menu.
                string asked = screens.Single(s => s.Contains("Leave this game and go back to the main menu?"));
                Assert.Contains("StageSection · focus Dialog/OK", asked);
                Assert.Contains("MainMenuSection · focus MainMenuGroup/PlayGame", run.LastScreen);
            }
        }

        [Fact]
        public void EnteringTheSecondRoomInTrialKeepsTheStagePausedUntilCancelLeavesIt()
        {
            using (GameRun run = new GameRun())
            {
                // Seed 2 starts in Depot (Content/Rooms/Depot.xml): the goals come back to the
                // two spots beside the door; six are saved while shooting, then up at the door,
                // A after the room-complete tally, and the second room starts.
                run.Play(StartPlaying + "right 90;left 60;right 60;left+x 60;right+x 60;left+x 90;right+x 90;left+x 100;up;wait 400;a;wait 400;"
                    + "a;wait 40;down;a;wait 5", 2);

                List<string> screens = Screens(run.Output);
                int room2 = screens.FindIndex(s => s.Contains("\nRoom 2\n"));
                Assert.True(room2 >= 0, "the second room was not reached");
                // The trial dialog pauses the stage; OK asks for the purchase, which is refused,
                // so the dialog is back (Down moves its focus) over the pause menu.
                Assert.Contains("StageSection · focus Dialog/OK", screens[room2 + 1]);
                Assert.Contains("The trial ends here. Unlock the full game to keep playing?", screens[room2 + 1]);
                Assert.Contains("StageSection · focus Dialog/Cancel", screens[room2 + 2]);
                Assert.Contains("The trial ends here.", screens[room2 + 2]);
                Assert.Contains("Resume game", screens[room2 + 2]);
                // Cancel leaves the stage.
                Assert.Contains("MainMenuSection · focus MainMenuGroup/PlayGame", screens[room2 + 3]);
                Assert.Equal(room2 + 4, screens.Count);
            }
        }

        [Fact]
        public void GameOverShowsTheTallyAndItsScoreIsListedInHighScoresAtTheNextStart()
        {
            using (GameRun run = new GameRun())
            {
                // The room's time runs out at the latest; A is taken after the game-over delay.
                run.Play(StartPlaying + "wait 7300;wait 600;a;wait 5");

                string gameOver = Screens(run.Output).Last(s => s.Contains("GameOverSection"));
                Assert.Contains("Game over", gameOver);
                Assert.Contains("Last room / Girls saved / Kills / Score / Ranking", gameOver);
                string[] tally = gameOver.Split('\n').Single(l => l.EndsWith(" / 1st")).Split(" / ");
                Assert.Equal("1", tally[0]);
                Assert.Contains("MainMenuSection", run.LastScreen);

                // Next start: Extras, High scores shows the score recorded (place, score, gamer,
                // room, girls, kills).
                run.Play("down;down;down;a;wait 5;down;a;wait 5");

                Assert.Contains("HighScoresSection", run.LastScreen);
                Assert.Contains("\n1\n" + long.Parse(tally[3]).ToString("#,0", CultureInfo.InvariantCulture) + "\nPlayer 1\n1\n" + tally[1] + "\n" + tally[2] + "\n", run.LastScreen);
            }
        }
    }
}
