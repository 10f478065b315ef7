/*
 * Drives one arcade round. It passes the setup's player index to the shared StageLoader, hooks the
 * loaded stage's game-finished event and starts the stage after the base round starts. When that
 * event fires, FinishStage records the player's score, room value, goal items and kills with
 * GameScoreManager.
 */
using System;
using Quasar.GameUtils.Logic.Mode;
using JohnnyCarnage.Logic.Stage;
using Quasar.Global;
using JohnnyCarnage.Scores;

namespace JohnnyCarnage.Logic.Mode.Arcade
{
    /// <summary>
    /// Game data for arcade mode
    /// </summary>
    internal class ArcadeGameData : BaseGameData<Stage.Stage> 
    {
        /// <summary>
        /// Persistent game data
        /// </summary>
        protected ArcadePersistentGameData persistentData;

        /// <summary>
        /// The same persistent object goes to the base and is also kept here, so its arcade Setup
        /// can be read.
        /// </summary>
        public ArcadeGameData(ArcadePersistentGameData persistentData) : base(persistentData, StageLoader.Instance)
        {
            this.persistentData = persistentData;
        }

        public override void PrepareNextStage()
        {
            StageParameters stageParameters = new StageParameters();
            stageParameters.PlayerIndex = persistentData.Setup.PlayerIndex;
            // StageLoader is a single shared instance, so these parameters apply to whatever stage
            // it loads next.
            StageLoader.Instance.StageParameters = stageParameters;
        }

        protected override Quasar.GameUtils.Logic.Mode.IStage DoLoadStage()
        {
            Stage.Stage stage = base.DoLoadStage() as Stage.Stage;
            stage.OnGameFinished += new Action<Stage.Stage>(stage_OnGameFinished);

            return stage;
        }

        public override void StartGame()
        {
            base.StartGame();
            Stage.StartGame();
        }

        void stage_OnGameFinished(Stage.Stage obj)
        {
            FinishStage();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void FinishStage()
        {
            base.FinishStage();

            // RoomIndex is passed plus one, so a player who finishes in room 0 records 1.
            GameScoreManager.Instance.SetNewScore(persistentData.Setup.PlayerIndex, Stage.RoomIndex + 1, Stage.Player.Attributes.Score, Stage.Player.Attributes.AccumulatedGoalItems, Stage.Player.Attributes.AccumulatedKills);
        }
    }
}
