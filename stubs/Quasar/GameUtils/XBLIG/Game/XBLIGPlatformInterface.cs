// Stand-in for the engine's Quasar.GameUtils.XBLIG.Game.XBLIGPlatformInterface: sets up the
// console platform's services for the game (plain: see PlatformInterface).
using Quasar.GameUtils.Game;

namespace Quasar.GameUtils.XBLIG.Game
{
    public static class XBLIGPlatformInterface
    {
        /// <summary>Gives the game a fresh platform: unpaid, no guide, no peers.</summary>
        public static void Init(XNAGame game)
        {
            PlatformInterface.SetInstance(new PlatformInterface());
        }
    }
}
