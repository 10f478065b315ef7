/*
 * Tracks the player's running state in a stage: remaining time, coins, grenades, score, kills,
 * goal items and invulnerability. Update has to run each frame to drain time and invulnerability
 * by the stage timer's last interval. Hits take a room-dependent amount of time and raise
 * OnLoseTime, while time gains through IncTime raise OnWinTime. NextRoom resets the per-room
 * counters, and the accumulated ones keep growing.
 */
using System;
using Quasar.Global;
using JohnnyCarnage.Logic.Stage.Definition;

namespace JohnnyCarnage.Logic.Stage
{
    class PlayerAttributes
    {
        /// <summary>
        /// Update and Hit never take this below 0, while IncTime and NextRoom add without an upper
        /// cap.
        /// </summary>
        private int time = 120000;

        private int coins = 1;
        private int grenades = 4;

        private long score;

        public long Score { get { return score; } }

        public event Action OnLoseTime;
        public event Action OnWinTime;

        public int Time { get { return time; } }
        public int PickedGoalItems { get { return pickedGoalItems; } }
        public int AccumulatedGoalItems { get { return accumulatedGoalItems; } }
        public int Coins { get { return coins; } }
        public int Grenades { get { return grenades; } }

        /// <summary>
        /// Hit does not check this flag itself.
        /// </summary>
        public bool IsInvulnerable { get { return remainingInvulnerability > 0; } }

        private int pickedGoalItems;
        private int accumulatedGoalItems;

        private int remainingInvulnerability;

        private Player player;
        public Player Player { get { return player; } }

        public PlayerAttributes(Player player)
        {
            this.player = player;
        }

        public void Update()
        {
            if(remainingInvulnerability > 0)
                remainingInvulnerability = Math.Max(0, remainingInvulnerability - player.Stage.Timer.LastInterval);
            time = Math.Max(0, time - player.Stage.Timer.LastInterval);   
        }
        public void SetInvulnerable(int duration)
        {
            // The longer window wins: with 500 remaining, SetInvulnerable(300) keeps 500, while
            // SetInvulnerable(800) raises it to 800.
            remainingInvulnerability = Math.Max(duration, remainingInvulnerability);
        }
        public void DecGrenades()
        {
            grenades = Math.Max(0, grenades - 1);
        }

        public void Hit()
        {
            time = Math.Max(0, time - GameGlobals.PlayerTimeDamage(player.Stage.RoomIndex));
            if (OnLoseTime != null)
                OnLoseTime();
        }
        public void IncTime(int amount)
        {
            time += amount;
            if (OnWinTime != null)
                OnWinTime();
        }
        public void IncGrenades(int amount)
        {
            // Capped at 99, while DecGrenades stops at 0.
            grenades = Math.Min(99, grenades + amount);
        }
        public void PickGoalItem(int amount)
        {
            // Goes through IncTime, so picking a goal item also raises OnWinTime.
            IncTime(amount);
            AddScore(GameGlobals.Score_GoalItem(player.Stage.RoomIndex));
            pickedGoalItems++;
            accumulatedGoalItems++;
        }
        public void NextRoom(int extraBonus)
        {
            // The bonus is added without raising OnWinTime; the accumulated goal item and kill
            // totals are left as they are.
            time += extraBonus;
            pickedGoalItems = 0;
            killScore = 0;
            kills = 0;
        }

        public void IncCoins()
        {
            coins++;
        }
        public void DecCoins(int amount)
        {
            coins = Math.Max(0, coins - amount);
        }

        public bool TryPurchase()
        {
            // Spends one coin when at least one is left, and otherwise fails without changing
            // anything.
            if(1 <= coins)
            {
                DecCoins(1);
                return true;
            }
            return false;
        }


        public void AddScore(int score)
        {
            this.score += score;
        }


        public int Kills { get { return kills; } }
        public int AccumulatedKills { get { return accumulatedKills; } }
        public int KillScore { get { return killScore; } }

        private int kills;
        private int accumulatedKills;
        private int killScore;

        /// <summary>
        /// The score counts toward this room's kill score as well as the overall score.
        /// </summary>
        public void IncKills(int score)
        {
            kills++;
            killScore += score;
            AddScore(score);
            accumulatedKills++;
        }
    }
}
