using System.Collections.Generic;
using System.Linq;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// Who a bullet, an explosion or a trap damages (DATA.md 1.2 and 1.7). Enemies stand on the
    /// floor with 20 health; the player's hits are counted (each costs time).
    /// </summary>
    [Collection("Rules")]
    public class CombatTests
    {
        private const string Target = "<Target health='20' size='5,8' mass='1'/>";

        // A bullet flies right along the floor row from x=34 (the shooter stands at x=30) toward
        // the enemies at enemyX, for one second. A bullet that hits explodes if it has a radius:
        // the explosion damages the other side within the radius, but not the body hit, and goes
        // through walls; bullets pass through their own side; piercing bullets go on.
        [Theory]
        [InlineData(false, "damage='2' explosion_damage='5' explosion_radius='15'", "45,52,70", 0f, "enemies 2,5,0 player 0")]
        [InlineData(false, "damage='2'", "45,52,70", 0f, "enemies 2,0,0 player 0")]
        [InlineData(false, "damage='2' piercing='true'", "45,52,70", 0f, "enemies 2,2,2 player 0")]
        [InlineData(true, "damage='2' explosion_damage='5' explosion_radius='15'", "45,68", 60f, "enemies 0,0 player 1")]
        [InlineData(true, "damage='2' explosion_damage='5' explosion_radius='15'", "128", 153f, "enemies 0 player 1")]
        [InlineData(true, "damage='2' explosion_damage='5' explosion_radius='15'", "128", 170f, "enemies 0 player 0")]
        public void BulletDamagesTheOtherSide(bool enemyShoots, string bullet, string enemyX, float playerX, string expected)
        {
            Play play = new Play(Play.Arena);
            int hits = 0;
            play.Player.Attributes.OnLoseTime += () => hits++;
            List<Enemy> targets = enemyX.Split(',').Select(x => play.Spawn(Target, float.Parse(x), Play.FloorY)).ToList();
            CharacterEntity shooter = play.Player;
            if (enemyShoots)
            {
                shooter = play.Spawn(Target, 30f, Play.FloorY);
                play.Put(playerX);
            }
            else
            {
                play.Put(30f);
            }
            play.Frame();
            Bullet.BulletSpawnParameters parameters = Bullet.BulletSpawnParameters.ParseParameters(
                System.Xml.Linq.XElement.Parse(("<Bullet speed='120' range='300' " + bullet + "/>").Replace('\'', '"')));

            play.Room.SpawnBullet(shooter, new Vector2(34f, Play.FloorY), Vector2.UnitX, parameters);
            play.Run(1000);

            string actual = "enemies " + string.Join(",", targets.Select(e => 20 - e.CurrentHealth)) + " player " + hits;
            Assert.Equal(expected, actual);
            Assert.Empty(play.Room.Bullets);
        }

        // A burst (amount above one) spreads each bullet around the aimed direction, within the
        // deviation (10 degrees here), instead of drifting one bullet from the next.
        [Fact]
        public void BurstSpreadsEachBulletAroundTheAimedDirection()
        {
            Play play = new Play(Play.Arena);
            play.Put(30f);
            play.Player.SwitchWeapon(WeaponDefinition.ParseXml(System.Xml.Linq.XElement.Parse(
                "<Burst><Attack><Bullet amount='12' deviation='10' speed='60' range='300'/></Attack></Burst>")));
            play.Frame(Buttons.X);
            play.Frame();

            List<float> angles = play.Room.Bullets.Select(b => MathHelper.ToDegrees((float)System.Math.Atan2(b.Speed.Y, b.Speed.X))).ToList();
            Assert.Equal(12, angles.Count);
            Assert.All(angles, a => Assert.InRange(a, -10f, 10f));
        }

        // A trap armed for a coin strikes, once per cooldown, everyone standing on it: enemies
        // take 10 (Fire), 15 (Lightning) or nothing (Freeze), and the player, who armed it, a hit.
        [Theory]
        [InlineData(8, "enemy 10 player 1")]
        [InlineData(10, "enemy 15 player 1")]
        [InlineData(12, "enemy 0 player 1")]
        public void ArmedTrapStrikesEveryoneOnIt(int tile, string expected)
        {
            Play play = new Play(Play.Shop);
            int hits = 0;
            play.Player.Attributes.OnLoseTime += () => hits++;
            play.Put(Play.TileX(tile));
            Enemy enemy = play.Spawn(Target, Play.TileX(tile) + 2f, Play.FloorY);
            // A trap counts as last fired at stage time 0, so its first cooldown (up to 5 s) runs
            // from the stage's start.
            play.Run(5000);

            play.PressUp();
            play.Run(1900);
            string before = "enemy " + (20 - enemy.CurrentHealth) + " player " + hits;
            play.Run(400);

            Assert.Equal("enemy 0 player 0", before);
            Assert.Equal(expected, "enemy " + (20 - enemy.CurrentHealth) + " player " + hits);
        }
    }
}
