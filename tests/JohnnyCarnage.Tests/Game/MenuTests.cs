/*
 * Runs the built game through GameRun with scripted commands from the main menu, then checks its
 * printed screens, its save folder and its exit code. Commands are split at semicolons into input
 * lines, and each printed frame names its section and its focused control. Assertions on Output
 * cover every frame of a run, while those on LastScreen cover only the final one.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace JohnnyCarnage.Tests.Game
{
    public class MenuTests
    {
        // A language key shown untranslated (every key with more than one word has an underscore).
        private const string RawKey = "[A-Z0-9]+_[A-Z0-9_]+";

        [Fact]
        public void ExitAsksTheTrialMessageThenTheQuestionAndOkEndsTheProgram()
        {
            using (GameRun run = new GameRun())
            {
                // Down focuses HowToPlay, B asks to exit with the trial message, A moves on to the
                // question and A answers OK; the final down would have focused Unlock.
                run.Play("down;b;wait 40;a;wait 40;a;down");

                Assert.Contains("focus MainMenuGroup/HowToPlay", run.Output);
                Assert.Contains("You have been playing the trial version", run.Output);
                Assert.Contains("Do you really want to exit the game?", run.Output);
                // The program ended at OK: the last command was never read.
                Assert.DoesNotContain("focus MainMenuGroup/Unlock", run.Output);
                Assert.Equal(0, run.ExitCode);
            }
        }

        [Fact]
        public void UnlockIsRefusedAndTheGameStaysInTrialWithItsButton()
        {
            using (GameRun run = new GameRun())
            {
                // Two downs reach Unlock and A asks for the purchase; the purchase is refused, so
                // the later B still shows the trial message.
                run.Play("down;down;a;wait 5;b;wait 40");

                Assert.Contains("focus MainMenuGroup/Unlock", run.Output);
                // Still in trial: the exit asks the trial message first; the button is still there.
                Assert.Contains("You have been playing the trial version", run.LastScreen);
                Assert.Contains("Unlock full game", run.LastScreen);
                Assert.DoesNotMatch(RawKey, run.Output);
            }
        }

        [Fact]
        public void HowToPlayShowsItsTipsGoesBackAndSavesThatTheTutorialWasShown()
        {
            using (GameRun run = new GameRun())
            {
                run.Play("down;a;wait 5;a;wait 5");

                Assert.Contains("HowToPlaySection · focus", run.Output);
                Assert.Contains("Move with the left stick or the D-pad.", run.Output);
                Assert.Contains("When the door is open, stand in it and press up to go to the next room.", run.Output);
                Assert.Contains("MainMenuSection · focus MainMenuGroup/PlayGame", run.LastScreen);
                Assert.DoesNotMatch(RawKey, run.Output);
                // config.xml lies in this run's own SaveDir, and the element is matched as exact
                // text, so attribute order, quoting and the casing of True all count.
                Assert.Contains("<Parameter name=\"shown_tutorial\" value=\"True\" />", File.ReadAllText(Path.Combine(run.SaveDir, "config.xml")));
            }
        }

        [Fact]
        public void SettingsAreSavedOnBackAndFoundAgainAtTheNextStart()
        {
            using (GameRun run = new GameRun())
            {
                // Sound down past 0 %, music up past 100 % (volumes stop at their ends), vibration
                // on to off (it wraps), then B.
                run.Play("down;down;down;a;wait 3;a;wait 3;left;left;left;left;left;left;left;left;left;" +
                         "down;right;right;right;right;right;right;down;right;b;wait 3");

                // This is the screen as first opened; from these starting values, the nine lefts
                // and six rights run into the ends, as the second screen shows.
                Assert.Contains("SOUND VOLUME: < 80% >\nMUSIC VOLUME: < 50% >\nVIBRATION: < On >", run.Output);
                Assert.Contains("MainMenuSection", run.LastScreen);
                Assert.DoesNotMatch(RawKey, run.Output);

                // The same GameRun keeps the same SaveDir, so the reopened settings must show what
                // B saved.
                run.Play("down;down;down;a;wait 3;a;wait 3");

                // The left arrow is gone at 0 % and the right one at 100 %, while the wrapping
                // vibration keeps both.
                Assert.Contains("SOUND VOLUME: 0% >\nMUSIC VOLUME: < 100%\nVIBRATION: < Off >", run.LastScreen);
            }
        }

        [Fact]
        public void ExtrasOpenHighScoresCreditsAndOtherGamesAndEachGoesBack()
        {
            using (GameRun run = new GameRun())
            {
                run.Play("down;down;down;a;wait 3;down;a;wait 3;b;wait 3;" +
                         "down;down;down;a;wait 3;down;down;a;wait 3;b;wait 3;down;down;down;a;wait 3;b;wait 3");

                // Takes the section name from each status line, e.g. "ExtrasSection" from "·
                // ExtrasSection · focus".
                string[] shown = Regex.Matches(run.Output, @"· (\w+) · focus").Select(m => m.Groups[1].Value).ToArray();
                // Every frame repeats its status line, so runs of one name are cut to one: Main,
                // Main, Extras becomes Main, Extras.
                string[] sections = shown.Where((s, i) => i == 0 || s != shown[i - 1]).ToArray();
                // B from HighScores lands on the main menu, while B from Credits and from
                // OtherGames goes back to Extras.
                Assert.Equal(new[] { "MainMenuSection", "ExtrasSection", "HighScoresSection", "MainMenuSection", "ExtrasSection",
                                     "CreditsSection", "ExtrasSection", "OtherGamesSection", "ExtrasSection" }, sections);
                Assert.Contains("HIGH SCORES", run.Output);
                Assert.Contains("Other games\n[B] Back", run.Output);
                Assert.DoesNotMatch(RawKey, run.Output);
            }
        }
    }
}
