/*
 * Config section Game_P2P holds a single bool, P2P_Scores_Enabled, which defaults to true. Gather
 * copies GameScoreManager.EnableP2P into the item, and Apply writes the item back to that static
 * flag, so the flag is what takes effect.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Config;

namespace JohnnyCarnage.Scores
{
    public class GameScoreConfig : ConfigSection
    {
        const string GAME_P2P = "Game_P2P";

        const string P2P_SCORES_ENABLED = "P2P_Scores_Enabled";

        public bool P2PEnabled
        {
            get
            {
                return GetItem<bool>(P2P_SCORES_ENABLED).Value;
            }
            set
            {
                GetItem<bool>(P2P_SCORES_ENABLED).Value = value;
            }
        }

        public GameScoreConfig()
            : base(GAME_P2P)
        {
            AddItem(ConfigParameter.CreateBoolParameter(P2P_SCORES_ENABLED, true));
        }

        protected override void Gather()
        {
            GetItem<bool>(P2P_SCORES_ENABLED).Value = GameScoreManager.EnableP2P;
        }

        public override void Apply()
        {
            GameScoreManager.EnableP2P = GetItem<bool>(P2P_SCORES_ENABLED).Value;
        }
    }
}
