// Stand-in for the engine's Quasar.GameUtils.Logic.Mode.GameManager: the current setup, the
// persistent data of the game being played and the game data of its current round.
namespace Quasar.GameUtils.Logic.Mode
{
    public static class GameManager
    {
        private static GameSetup currentSetup;
        private static PersistentGameData persistentData;
        private static GameData currentGame;

        public static GameSetup CurrentSetup
        {
            get { return currentSetup; }
        }

        public static GameData CurrentGame
        {
            get { return currentGame; }
        }

        /// <summary>Forgets the setup and the game.</summary>
        public static void Clear()
        {
            currentSetup = null;
            persistentData = null;
            currentGame = null;
        }

        public static void SetSetup(GameSetup setup)
        {
            currentSetup = setup;
        }

        /// <summary>Starts a new game of the current setup.</summary>
        public static void StartGame()
        {
            persistentData = currentSetup.SetupPersistentData();
            currentGame = null;
        }

        /// <summary>Makes the current round's game data.</summary>
        public static void PrepareNextRound()
        {
            currentGame = persistentData.DoPrepareNextRound();
        }
    }
}
