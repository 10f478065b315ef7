using Quasar.GameUtils.Logic.Mode;
using Quasar.Global;

namespace JohnnyCarnage.Logic.Mode.Arcade
{
    /// <summary>
    /// Persistent game data for arcade mode
    /// </summary>
    internal class ArcadePersistentGameData : SimplePersistentGameData<ArcadeGameSetup>
    {
        /// <summary>
        /// Gets the game setup
        /// </summary>
        private ArcadeGameSetup setup;

        /// <summary>
        /// The setup handed to the base class, kept here with its concrete type.
        /// </summary>
        public ArcadeGameSetup Setup
        {
            get { return setup; }
        }

        public ArcadePersistentGameData(ArcadeGameSetup setup)
            : base(setup)
        {
            this.setup = setup;
        }

        /// <summary>
        /// Each round starts from fresh ArcadeGameData that shares this persistent data.
        /// </summary>
        protected override GameData DoPrepareNextRound()
        {
            return new ArcadeGameData(this);
        }
    }
}
