// Stand-in for the engine's Quasar.GameUtils.Game.PlatformInterface: the console platform's
// services (plain). The game is never paid for here: IsTrial is true, TryBuy shows no offer and
// buys nothing, the guide never opens and there are no friends to send anything to.
using Microsoft.Xna.Framework;
using Quasar.GUI;

namespace Quasar.GameUtils.Game
{
    public class PlatformInterface
    {
        private static readonly PlatformInterface instance = new PlatformInterface();

        public static PlatformInterface Instance
        {
            get { return instance; }
        }

        public bool IsTrial
        {
            get { return true; }
        }

        public bool IsGuideVisible
        {
            get { return false; }
        }

        /// <summary>There is no store here: no offer is shown and nothing is bought.</summary>
        public void TryBuy(PlayerIndex player, Layout layout)
        {
        }

        /// <summary>There are no peers here: the message goes nowhere.</summary>
        public void SendToFriends(PlayerIndex player, string message)
        {
        }
    }
}
