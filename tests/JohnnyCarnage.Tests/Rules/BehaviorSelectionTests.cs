using System.Collections.Generic;
using System.Linq;
using JohnnyCarnage.Logic.Stage;
using Xunit;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// Which behaviour an enemy runs (DATA.md 1.4). The leaves are Attack behaviours "@N" with a
    /// long prepare time: the one chosen starts preparing, so the enemy's animation names it
    /// ("AN"; "aN" when it is current without acting; "none" when nothing is chosen). The player
    /// stands at x=100 on the floor; the flying enemy hovers at (100+dx, floor+dy). In the Arena a
    /// block at x 140..150 stands between the player and x > 150.
    /// </summary>
    [Collection("Rules")]
    public class BehaviorSelectionTests
    {
        private static Enemy Probe(Play play, string behaviors, float dx, float dy)
        {
            string leaves = behaviors;
            for (int id = 1; id <= 3; id++)
                leaves = leaves.Replace("@" + id, "<Attack id='" + id + "' prepare_time='100000'/>");
            string xml = "<Probe fly='true' health='50' size='6,5' mass='1'>"
                + "<Attacks><A id='1'/><A id='2'/><A id='3'/></Attacks>"
                + "<Behaviors>" + leaves + "</Behaviors></Probe>";
            play.Put(100f);
            return play.Spawn(xml.Replace('\'', '"'), 100f + dx, Play.FloorY + dy);
        }

        private static string Label(Enemy enemy)
        {
            string name = enemy.GetAnimationName();
            if (name == null)
                return "none";
            return name.Replace("prepare_right_", "A").Replace("attack_right_", "a");
        }

        private const string Bands = "<Distance><Far distance='60'>@1</Far><Near distance='30'>@2</Near><Default>@3</Default></Distance>";
        private const string Never = "<TargetAngle>@1</TargetAngle>";

        [Theory]
        // Distance: bands scanned from the last, the first whose distance covers the player
        // wins; Default otherwise; nothing without a Default.
        [InlineData(Bands, 45f, 0f, "A1")]
        [InlineData(Bands, 80f, 0f, "A3")]
        [InlineData("<Distance><Far distance='60'>@1</Far><Near distance='30'>@2</Near></Distance>", 80f, 0f, "none")]
        [InlineData("<Distance><Near distance='30'>@2</Near><Far distance='60'>@1</Far></Distance>", 10f, 0f, "A1")]
        // Group and the enemy's own list: the first child that passes runs; a group with no
        // passing child fails, so the next behaviour runs; TargetAngle without max_angle never
        // passes; Random stays chosen even while its child cannot act.
        [InlineData("<Group>" + Never + "@2@3</Group>", 50f, 0f, "A2")]
        [InlineData("<Group>" + Never + "</Group>@3", 50f, 0f, "A3")]
        [InlineData(Never + "@2@3", 50f, 0f, "A2")]
        [InlineData("<Random min_duration='1000' max_duration='1000'>" + Never + "</Random>@3", 50f, 0f, "a1")]
        // Wrappers: their child runs only while the player is within reach of their own test.
        [InlineData("<DistanceX distance='20'>@1</DistanceX>@3", 20f, 10f, "A1")]
        [InlineData("<DistanceX distance='20'>@1</DistanceX>@3", 21f, 0f, "A3")]
        [InlineData("<DistanceY distance='10'>@1</DistanceY>@3", 50f, 10f, "A1")]
        [InlineData("<DistanceY distance='10'>@1</DistanceY>@3", 0f, 12f, "A3")]
        [InlineData("<TargetAngle max_angle='30'>@1</TargetAngle>@3", 50f, 20f, "A1")]
        [InlineData("<TargetAngle max_angle='30'>@1</TargetAngle>@3", 50f, 40f, "A3")]
        [InlineData("<LineOfSight>@1</LineOfSight>@3", 30f, 0f, "A1")]
        [InlineData("<LineOfSight>@1</LineOfSight>@3", 60f, 0f, "A3")]
        public void EachChooserPicksByItsRule(string behaviors, float dx, float dy, string expected)
        {
            Play play = new Play(Play.Arena);
            Enemy enemy = Probe(play, behaviors, dx, dy);

            play.Frame();

            Assert.Equal(expected, Label(enemy));
        }

        // Timed lets its child run for activeTime, then holds it back for cooldownTime, then
        // starts the cycle again.
        [Theory]
        [InlineData(500, "A1")]
        [InlineData(1500, "A3")]
        [InlineData(3500, "A1")]
        public void TimedRunsItsChildOnlyInTheActivePartOfTheCycle(int milliseconds, string expected)
        {
            Play play = new Play(Play.Arena);
            Enemy enemy = Probe(play, "<Timed activeTime='1000' cooldownTime='2000'>@1</Timed>@3", 50f, 0f);

            play.Run(milliseconds);

            Assert.Equal(expected, Label(enemy));
        }

        // MoveRandom picks a new random direction every switch_time, also when the frames (16 ms
        // each) add up to exactly that time (160 ms here).
        [Fact]
        public void MoveRandomKeepsPickingDirectionsEverySwitchTime()
        {
            Play play = new Play(Play.Arena);
            Enemy enemy = play.Spawn("<Walker health='5' size='5,8' mass='1'><Behaviors><MoveRandom speed='10' switch_time='160'/></Behaviors></Walker>", 70f, Play.FloorY);
            int turns = 0;
            EntityOrientation last = enemy.Orientation;

            for (int frame = 0; frame < 180; frame++)
            {
                play.Frame();
                if (frame > 1 && enemy.Orientation != last)
                    turns++;
                last = enemy.Orientation;
            }

            Assert.True(turns >= 3, "turns: " + turns);
        }

        // A Random with no child it knows stays chosen and holds the enemy still, past its
        // switch time too.
        [Fact]
        public void RandomWithoutChildrenHoldsTheEnemyStill()
        {
            Play play = new Play(Play.Arena);
            Enemy enemy = Probe(play, "<Random min_duration='100' max_duration='100'><Jump/></Random>@3", 50f, 0f);

            play.Run(500);

            Assert.Equal("", Label(enemy));
        }

        // Random switches to a randomly picked child, never sooner than min_duration after the
        // last switch, and in time every child gets its turn.
        [Fact]
        public void RandomSwitchesChildrenAfterTheMinimumDuration()
        {
            Play play = new Play(Play.Arena);
            Enemy enemy = Probe(play, "<Random min_duration='500' max_duration='1500'>@1@2@3</Random>", 50f, 0f);
            List<long> switches = new List<long>();
            HashSet<char> seen = new HashSet<char>();
            char current = ' ';

            for (int frame = 0; frame < 900; frame++)
            {
                play.Frame();
                char child = Label(enemy).Last();
                seen.Add(child);
                if (child != current)
                    switches.Add(play.Stage.Timer.TotalTime);
                current = child;
            }

            Assert.Equal(3, seen.Count);
            Assert.True(switches.Count >= 5, "switches: " + switches.Count);
            for (int i = 1; i < switches.Count; i++)
                Assert.True(switches[i] - switches[i - 1] >= 500, "switch at " + switches[i] + " after " + switches[i - 1]);
        }
    }
}
