using Quasar.GameUtils.Logic.Mode;
using Microsoft.Xna.Framework;

namespace JohnnyCarnage.Logic.Mode.Arcade
{

    /// <summary>
    /// (Quasar.GameUtils.Logic.Mode.SinglePlayerSetup) A class that setup all arcade mode stuff.
    /// </summary>
	class ArcadeGameSetup : SinglePlayerSetup<GameMode>
	{

		/// <summary>
		/// Arcade mode for one player.
		/// </summary>
		public ArcadeGameSetup(PlayerIndex playerIndex) 
            : base(GameMode.Arcade, playerIndex) { }

		public override PersistentGameData SetupPersistentData()
		{
			// Each arcade run gets new persistent data bound to this setup.
			return new ArcadePersistentGameData(this);
		}
	}

}
