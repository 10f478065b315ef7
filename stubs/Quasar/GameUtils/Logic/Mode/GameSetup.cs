// Stand-in for the engine's Quasar.GameUtils.Logic.Mode setups: who plays, and the persistent
// data a new game of that setup starts with.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Quasar.GameUtils.Logic.Mode
{
    public abstract class GameSetup
    {
        private readonly List<PlayerIndex> playerIndices = new List<PlayerIndex>();

        public List<PlayerIndex> PlayerIndices
        {
            get { return playerIndices; }
        }

        /// <summary>Makes the data that lasts for a whole game of this setup.</summary>
        public abstract PersistentGameData SetupPersistentData();
    }

    public abstract class SinglePlayerSetup<TMode> : GameSetup
    {
        private readonly PlayerIndex playerIndex;

        protected SinglePlayerSetup(TMode mode, PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            PlayerIndices.Add(playerIndex);
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
