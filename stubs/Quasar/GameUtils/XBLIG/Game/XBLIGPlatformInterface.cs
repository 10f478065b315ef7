// Stand-in for the engine's Quasar.GameUtils.XBLIG.Game.XBLIGPlatformInterface: sets up the
// console platform's services for the game (plain: see PlatformInterface).
using Quasar.GameUtils.Game;

namespace Quasar.GameUtils.XBLIG.Game
{
    public static class XBLIGPlatformInterface
    {
        /// <summary>The platform (PlatformInterface.Instance) is always unpaid, with no guide and
        /// no peers: there is nothing to set up.</summary>
        public static void Init(XNAGame game)
        {
        }
    }
}
