/*
 * A lazily created singleton score manager for GameHighscore entries, backed by a
 * GameScoreOrganizer. Its Enabled state follows the static EnableP2P flag. SetNewScore builds a
 * local entry from the player's name and the current time.
 */
using Quasar.GameUtils.Player;
using Quasar.GameUtils.XBLIG.Scores;
using System;

namespace JohnnyCarnage.Scores
{
	class GameScoreManager : XBLIGScoreManager<GameHighscore>
	{
		private static GameScoreManager instance;
		public static GameScoreManager Instance
		{
			get
			{
				// The instance is created on first access using the flag's value at that moment.
				if (instance == null)
					instance = new GameScoreManager(enableP2P);
				return instance;
			}
		}

		public GameScoreOrganizer ScoreOrganizer
		{
			// The constructor always passes a GameScoreOrganizer, so this cast matches the object
			// given at construction.
			get { return base.ScoreOrganizer as GameScoreOrganizer; }
		}

		static bool enableP2P = true;
		/// <summary>
		/// Activar/desactivar la descarga de highscores cuando alguien entra en la sesión.
		/// Cuidado con cambiar en mitad del juego.
		/// </summary>
		public static bool EnableP2P
		{
			get { return enableP2P; }
			// The setter updates the live instance if one exists, and stores the flag for when the
			// instance is created later.
			set { if (instance != null) instance.Enabled = value; enableP2P = value; }
		}

		public void SetNewScore(Microsoft.Xna.Framework.PlayerIndex player, int level, long score, int girls, int kills)
		{
			this.SetNewScore(new GameHighscore(Player.GetPlayerName(player), DateTime.Now,
				level, score, girls, kills, true));
		}

		protected GameScoreManager(bool enabled)
			: base(new GameScoreOrganizer())
		{
			// This reads the static flag rather than the parameter, and the two match when the
			// instance is created through Instance.
			this.Enabled = enableP2P;
		}

		public override void Update()
		{
			base.Update();
		}
	}
}
