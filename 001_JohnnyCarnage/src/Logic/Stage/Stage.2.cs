/*
 * Holds the settings for starting a stage and a single shared loader that builds a Stage from
 * them. Callers set StageParameters on StageLoader.Instance and then call LoadStage, which creates
 * a new Stage and assigns the player index.
 */
using Quasar.GameUtils.Logic.Mode;
using Quasar;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Template;
using Quasar.Global;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Logic;
using Quasar.Language;
using Microsoft.Xna.Framework.Input;

namespace JohnnyCarnage.Logic.Stage
{
    class StageParameters
    {
        PlayerIndex playerIndex;

        public PlayerIndex PlayerIndex
        {
            get
            {
                return playerIndex;
            }
            set
            {
                playerIndex = value;
            }
        }
    }


    class StageLoader : IStageLoader
    {

        private static StageLoader instance;

        public static StageLoader Instance
        {
            get { return StageLoader.instance; }
        }

        /// <summary>
        /// The static constructor creates the single instance before first access.
        /// </summary>
        static StageLoader()
        {
            instance = new StageLoader();
        }

        StageParameters stageParameters;

        public StageParameters StageParameters
        {
            get { return stageParameters; }
            set { stageParameters = value; }
        }

        /// <summary>
        /// StageParameters must be set first; if it is null, reading PlayerIndex throws a
        /// NullReferenceException.
        /// </summary>
        public IStage LoadStage()
        {
            Stage stage = new Stage();

            stage.SetPlayer(stageParameters.PlayerIndex);

            return stage;
        }
    }
}
