using System;
using JohnnyCarnage.Logic.Mode;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Stage
{
    /// <summary>
    /// (static class) Game constants
    /// </summary>
    static class GameGlobals
    {

        public const float BulletTimeSoundPitch = 0.5f;

        #region Physics

        // base masses
        public const float PlayerMass = 1f;
        public const float BulletMass = 1f;
        public const float RoomContentMass = 1f;

        //
        // movement
        //
        // player 
        public const float PlayerMovementSpeed = 40f;
        /// <summary>
        /// The player time values below are in milliseconds, like the other int times in this
        /// class.
        /// </summary>
        public const int PlayerJumpTime = 450;

        public const int PlayerDoubleJumpTime = 350;
        public const int DoubleJumpTimeOffset = 200;

        public const float PlayerInitialJumpSpeed = 135f;
        public const float PlayerEndJumpSpeed = 0f;

        public const float PlayerInitialDoubleJumpSpeed = 105f;
        public const float PlayerEndDoubleJumpSpeed = 0f;

        //
        // enemies
        //
        public const int MinEnemyWaitTime = 250;
        public const int MaxEnemyWaitTime = 1000;

        public const int EnemyDeathTime = 300;

        public const int GravityMaxSpeedTime = 500;

        //
        // bullet time
        //
        public const float BulletTimeScale = 0.25f;
        /// <summary>
        /// 10,000 ms of bullet time.
        /// </summary>
        public const int BulletTimeDuration = 10000;
        public const float BulletTimeExtraSpeed = 2f;
        public const float BulletTimeFireRate = 2f;

        //
        // general
        //
        public const float EntityGroundSpeed = 10f;
        public const float GravityFallSpeed = 80f;

        #endregion

        #region General

        // grenades
        public const int InitialGrenades = 4;
        public const int MaxGrenades = 99;

        // player hit points
        public const int PlayerHealth = 10;

        // invulnerability time after being hit
        public const int PlayerInvulnerabilityAfterHit = 1500;

        // grenade damage
        public const int GrenadeDamage = 16;
        public const float GrenadeXSpeed = 80f;
        public const float GrenadeYSpeed = 120f;
        public const float GrenadeExplosionRadius = 18f;
        public const float GrenadeExplosionImpulse = 10f;

        // impulse back when stepping over an enemy
        public const float EnemyHitImpulse = 45f;

        #endregion

        #region Times

        // time to arm a trap
        public const int TrapArmTime = 2000;

        #endregion

        #region Room-specific definitions

        // amount of time the player can use within a room
        public const int PlayerInitialTime = 30 * 1000 * 4;
        // amount of additional time provided by an item
        public const int ExtraItemTime = 30 * 1000;

        // maximum amount of items
        public const int RequiredRoomItems = 5;
        public const int MaxRoomItems = 10;

        // how much harder should be the game is with enemies after a room?
        public const int RoomDifficultyIncrease = 5;

        // how much should be added time on normal level exit?
        public const int ExitRoomTimeBonus = 30 * 1000 / 2;

        // item quantities
        public const int Pick_TimeAmount = 10000;
        public const int Vending_GrenadeAmount = 4;

        // window time before disappearing
        public const int GoalItemLingerTime = 2000;

        #endregion


        /// <summary>
        /// Converts a tile position to a world position for drawing using the tile's Center.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Vector2 TilePosition(Int2 position)
        {
            // Adds 0.5 to land on the tile's centre: tile (2, 3) with 10-unit tiles maps to (25,
            // 35).
            return TileSize * new Vector2(position.X + 0.5f, position.Y + 0.5f);
        }

        /// <summary>
        /// Converts a world position to a tile position.
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Int2 PositionTile(Vector2 position)
        {
            // Inverse of TilePosition. Math.Round uses banker's rounding, so a point exactly on a
            // tile edge rounds to the even index: x = 20 gives 1.5, which rounds to 2.
            int x = (int)Math.Round(position.X / TileSize.X - 0.5f);
            int y = (int)Math.Round(position.Y / TileSize.Y - 0.5f);

            return new Int2(x, y);
        }

        public static Vector3 WorldPosition(Vector2 position)
        {
            return new Vector3(position.X, position.Y, 0);
        }

        /// <summary>
        /// Unlisted trap types get the Fire values here and in the two methods after it.
        /// </summary>
        public static int TrapCooldown(TrapTypes trapType)
        {
            switch (trapType)
            {
                case TrapTypes.Fire:
                    return 2000;
                case TrapTypes.Freeze:
                    return 5000;
                case TrapTypes.Lightning:
                    return 5000;
                default:
                    return 2000;
            }
        }

        public static int TrapEnemyDamage(TrapTypes trapType)
        {
            switch (trapType)
            {
                case TrapTypes.Fire:
                    return 10;
                case TrapTypes.Freeze:
                    // Freeze traps deal no damage to enemies.
                    return 0;
                case TrapTypes.Lightning:
                    return 15;
                default:
                    return 10;
            }
        }

        public static int TrapPlayerDamage(TrapTypes trapType)
        {
            // Players take 1 damage from every trap type.
            return 1;
        }

        public static int TrapCharges(TrapTypes trapType)
        {
            switch (trapType)
            {
                case TrapTypes.Fire:
                    return 10;
                case TrapTypes.Freeze:
                    return 5;
                case TrapTypes.Lightning:
                    return 5;
                default:
                    return 10;
            }
        }

        /// <summary>
        /// Returns a factor by which the enemy spawn interval is scaled based on the heat level.
        /// </summary>
        /// <param name="heatLevel"></param>
        /// <returns></returns>
        public static float SpawnIntervalFactor(int heatLevel)
        {
            // Inverse of SpawnCountFactor: at heat 20 the count factor is 1.45 and the interval
            // factor is 1 / 1.45 ≈ 0.69.
            return 1 / (1 + (heatLevel * 0.0225f));
        }

        public static float SpawnCountFactor(int heatLevel)
        {
            return 1 + (heatLevel * 0.0225f);
        }

        public static float SpawnDeathDelayFactor(int heatLevel)
        {
            return 1 / (1 + (heatLevel * 0.0225f));
        }

        public static int PlayerTimeDamage(int level)
        {
            // Level 0 costs 5 s, level 2 costs 10 s.
            return 5000 + 2500 * level;
        }



        public static PickItemType GetRandomItemType()
        {
            // Random.Next(4) returns 0 to 3, so each of the four types has an equal chance; 3
            // falls through to Coin.
            switch (GameMath.Random.Next(4))
            {
                case 0: return PickItemType.Grenade;
                case 1: return PickItemType.Time;
                case 2: return PickItemType.BulletTime;
            }
            return PickItemType.Coin;
        }

        public static int Score_GoalItem(int roomIndex)
        {
            // Room 0 gives 2000 points, room 4 gives 4000.
            return 2000 + 500 * roomIndex;
        }

        public static float Score_EnemyFactor(int roomIndex)
        {
            // Reuses BulletTimeScale (0.25) as the per-room step: room 4 gives a factor of 2.
            return 1f + BulletTimeScale * roomIndex;
        }

        public static int Score_Time(int roomIndex)
        {
            return 150 + 50 * roomIndex;
        }

        #region Sizes

        // in world units
        public static readonly Vector2 TileSize = new Vector2(10f);
        public static readonly Vector2 PlayerSize = new Vector2(4f, 8f);
        public static readonly Vector2 BulletSize = new Vector2(1.5f, 1.5f);
        public static readonly Vector2 GrenadeSize = new Vector2(5, 5);
        public static readonly Vector2 PickItemSize = new Vector2(4f, 4f);
        public static readonly Vector2 GoalItemSize = new Vector2(4f, 8f);

        /// <summary>
        /// Turrets, generators, traps and doors each fill exactly one tile.
        /// </summary>
        public static readonly Vector2 TurretSize = TileSize;
        public static readonly Vector2 GeneratorSize = TileSize;

        public static readonly Vector2 TrapSize = TileSize;
        public static readonly Vector2 DoorSize = TileSize;

        #endregion

    }


}
