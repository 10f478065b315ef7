using System.Collections.Generic;
using JohnnyCarnage.Logic.Stage;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Tasks;
using Quasar.Global;
using Xunit;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// The player's clock, score, kills and rescued girls (PlayerAttributes and the stage that
    /// feeds it). The clock starts at 120 s.
    /// </summary>
    [Collection("Rules")]
    public class ScoringTests
    {
        private static string Describe(Play play)
        {
            PlayerAttributes a = play.Player.Attributes;
            return "room " + play.Stage.RoomIndex + ", time " + a.Time + ", score " + a.Score
                + ", kills " + a.Kills + "/" + a.AccumulatedKills + " for " + a.KillScore
                + ", goals " + a.PickedGoalItems + "/" + a.AccumulatedGoalItems;
        }

        // In room index 1: a kill scores 1.25 x the enemy's score; a hit costs 7.5 s and a second
        // hit within 1.5 s nothing; a rescued girl gives 30 s and 2500; leaving the room adds,
        // after 2 s, 200 per second left rounded up; the next room adds 15 s and starts the
        // room's counts again, keeping the totals.
        [Fact]
        public void ScoreAndClockFollowKillsHitsGirlsAndRooms()
        {
            Play play = new Play(Play.Arena);
            List<string> steps = new List<string>();
            play.Stage.LoadNextRoom();
            TaskManager.Update();
            steps.Add(Describe(play));

            Enemy enemy = play.Spawn("<Target health='3' score='100' size='5,8' mass='1'/>", 60f, Play.FloorY);
            enemy.Hit(3, play.Player, Vector2.Zero);
            play.Player.Hit(1, enemy, Vector2.Zero);
            play.Player.Hit(1, enemy, Vector2.Zero);
            steps.Add(Describe(play));

            play.Player.PickGoalItem();
            steps.Add(Describe(play));

            play.Stage.ExitRoom();
            Timer.DefaultTimer.Advance(1.9f);
            play.Stage.Update();
            StageState waiting = play.Stage.StageState;
            Timer.DefaultTimer.Advance(0.2f);
            play.Stage.Update();
            steps.Add(play.Stage.StageState + " after " + waiting + ": " + Describe(play));

            play.Stage.LoadNextRoom();
            TaskManager.Update();
            steps.Add(Describe(play));

            Assert.Equal(new[]
            {
                "room 1, time 135000, score 0, kills 0/0 for 0, goals 0/0",
                "room 1, time 127500, score 125, kills 1/1 for 125, goals 0/0",
                "room 1, time 157500, score 2625, kills 1/1 for 125, goals 1/1",
                "RoomComplete after ExitingRoom: room 1, time 157500, score 34225, kills 1/1 for 125, goals 1/1",
                "room 2, time 172500, score 34225, kills 0/1 for 0, goals 0/1",
            }, steps);
        }

        // The run ends when the clock reaches zero, whether a hit empties it or it runs out; it
        // never goes below zero.
        [Theory]
        [InlineData(116000, true)]
        [InlineData(121000, false)]
        public void EmptyClockEndsTheRun(int milliseconds, bool hit)
        {
            Play play = new Play(Play.Arena);
            play.Frame();
            play.Stage.Timer.Advance(milliseconds / 1000f);
            play.Player.Update();
            bool aliveBefore = play.Player.Alive;

            if (hit)
                play.Player.Hit(1, null, Vector2.Zero);

            Assert.Equal(hit, aliveBefore);
            Assert.Equal(0, play.Player.Attributes.Time);
            Assert.False(play.Player.Alive);
            Assert.Equal(StageState.Finishing, play.Stage.StageState);
        }

        // Girls appear one at a time at the room's goal spots, never twice running at the same
        // spot; the fifth rescue unlocks the door, and after the tenth no more appear.
        [Fact]
        public void GirlsComeOneByOneTheFifthOpensTheDoorNoneAfterTheTenth()
        {
            Play play = new Play(Play.Shop);
            List<string> rescues = new List<string>();
            Vector2 last = new Vector2(-1f, -1f);

            for (int i = 0; i < 11 && play.Room.GoalItem != null; i++)
            {
                Vector2 spot = play.Room.GoalItem.Position;
                Assert.NotEqual(last.X, spot.X);
                last = spot;
                play.Player.SetPosition(spot);
                play.Frame();
                play.Frame();
                rescues.Add(play.Player.Attributes.PickedGoalItems + (play.Room.RoomDoor.Unlocked ? " open" : " shut"));
            }

            Assert.Equal(new[]
            {
                "1 shut", "2 shut", "3 shut", "4 shut", "5 open", "6 open", "7 open", "8 open", "9 open", "10 open",
            }, rescues);
            Assert.Null(play.Room.GoalItem);
        }
    }
}
