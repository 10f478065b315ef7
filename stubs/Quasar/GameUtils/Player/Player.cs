// Stand-in for the engine's Quasar.GameUtils.Player: local gamer names and the presence, which
// is kept but shown nowhere.
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;

namespace Quasar.GameUtils.Player
{
    public static class Player
    {
        public static string GuestName
        {
            get { return "Guest"; }
        }

        /// <summary>The presence last set by the game.</summary>
        public static GamerPresenceMode Presence { get; private set; }

        /// <summary>The local gamer name of a pad: "Player 1" to "Player 4".</summary>
        public static string GetPlayerName(PlayerIndex playerIndex)
        {
            return "Player " + ((int)playerIndex + 1);
        }

        public static void SetPresence(GamerPresenceMode mode)
        {
            Presence = mode;
        }
    }
}
