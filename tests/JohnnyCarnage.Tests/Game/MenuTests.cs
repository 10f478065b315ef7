using Xunit;

namespace JohnnyCarnage.Tests.Game
{
    public class MenuTests
    {
        [Fact]
        public void ExitAsksTheTrialMessageThenTheQuestionAndOkEndsTheProgram()
        {
            using (GameRun run = new GameRun())
            {
                run.Play("down;b;wait 40;a;wait 40;a;down");

                Assert.Contains("focus MainMenuGroup/HowToPlay", run.Output);
                Assert.Contains("You have been playing the trial version", run.Output);
                Assert.Contains("Do you really want to exit the game?", run.Output);
                // The program ended at OK: the last command was never read.
                Assert.DoesNotContain("focus MainMenuGroup/Unlock", run.Output);
                Assert.Equal(0, run.ExitCode);
            }
        }
    }
}
