// Stand-in for the engine's Quasar.GameUtils.Logic.Mode persistent data: what lasts for a whole
// game; each round gets new game data from it.
namespace Quasar.GameUtils.Logic.Mode
{
    public abstract class PersistentGameData
    {
        protected PersistentGameData(GameSetup setup)
        {
        }

        /// <summary>Makes the game data of the next round (called by GameManager.PrepareNextRound).</summary>
        protected internal abstract GameData DoPrepareNextRound();
    }

    public abstract class SimplePersistentGameData<TSetup> : PersistentGameData where TSetup : GameSetup
    {
        protected SimplePersistentGameData(TSetup setup)
            : base(setup)
        {
        }
    }
}
