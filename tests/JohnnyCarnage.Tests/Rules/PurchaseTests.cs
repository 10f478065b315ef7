using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Xunit;

namespace JohnnyCarnage.Tests.Rules
{
    /// <summary>
    /// Room content bought by pressing Up while touching it, one coin each (DATA.md 1.7): the
    /// player starts with one coin.
    /// </summary>
    [Collection("Rules")]
    public class PurchaseTests
    {
        private const string ShopFloor = "X.W.N.T.F.L.Z.D...*..*.*X";

        private static T Touching<T>(Play play) where T : Entity
        {
            return play.Room.GetTouchingContent<T>(play.Player);
        }

        private static string Describe(Play play, char content)
        {
            PlayerAttributes a = play.Player.Attributes;
            string text = "coins " + a.Coins;
            switch (content)
            {
                case 'W':
                    VendingMachine machine = Touching<VendingMachine>(play);
                    bool sold = play.Player.Weapon.Definition == machine.Weapon;
                    return text + ", weapon " + (sold ? "sold" : play.Player.Weapon.Definition.Name) + ", uses " + machine.Uses;
                case 'N':
                    return text + ", grenades " + a.Grenades + ", uses " + Touching<VendingMachine>(play).Uses;
                case 'T':
                    Turret turret = Touching<Turret>(play);
                    return text + ", ammo " + turret.Ammo + "/" + turret.MaxAmmo;
                default:
                    Trap trap = Touching<Trap>(play);
                    return text + ", " + (trap.Armed ? "armed" : trap.IsArming ? "arming" : "off");
            }
        }

        // Weapon machines sell their non-default weapon, grenade machines 4 grenades; a turret is
        // filled only when not full; a trap is armed only when neither armed nor arming. Without a
        // coin nothing changes.
        [Theory]
        [InlineData('W', 1, 1, "coins 0, weapon sold, uses 1")]
        [InlineData('W', 0, 1, "coins 0, weapon Pistol, uses 0")]
        [InlineData('N', 1, 1, "coins 0, grenades 8, uses 1")]
        [InlineData('N', 0, 1, "coins 0, grenades 4, uses 0")]
        [InlineData('T', 1, 1, "coins 0, ammo 20/20")]
        [InlineData('T', 0, 1, "coins 0, ammo 0/20")]
        [InlineData('T', 2, 2, "coins 1, ammo 20/20")]
        [InlineData('F', 1, 1, "coins 0, arming")]
        [InlineData('F', 0, 1, "coins 0, off")]
        [InlineData('F', 2, 2, "coins 1, arming")]
        public void UpAtContentBuysItForOneCoin(char content, int coins, int presses, string expected)
        {
            Play play = new Play(Play.Shop);
            play.Put(Play.TileX(ShopFloor.IndexOf(content)));
            play.Frame();
            while (play.Player.Attributes.Coins < coins)
                play.Player.PickItem(PickItemType.Coin);
            if (coins == 0)
                play.Player.Attributes.DecCoins(1);

            for (int i = 0; i < presses; i++)
                play.PressUp();

            Assert.Equal(expected, Describe(play, content));
        }

        // Arming takes two seconds, after which the trap is armed and cannot be bought again.
        [Fact]
        public void TrapArmsAfterTwoSecondsAndIsNotSoldAgain()
        {
            Play play = new Play(Play.Shop);
            play.Put(Play.TileX(8));
            play.Frame();
            play.Player.PickItem(PickItemType.Coin);

            play.PressUp();
            play.Run(1900);
            string arming = Describe(play, 'F');
            play.Run(200);
            play.PressUp();

            Assert.Equal("coins 1, arming", arming);
            Assert.Equal("coins 1, armed", Describe(play, 'F'));
        }
    }
}
