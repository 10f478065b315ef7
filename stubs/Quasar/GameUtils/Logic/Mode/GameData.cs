// Stand-in for the engine's Quasar.GameUtils.Logic.Mode game data: one round of a game. The
// stage is loaded through an IStageLoader when the round starts, updated once a frame by the
// section that shows it, and reports its end through OnStageFinished.
using System;

namespace Quasar.GameUtils.Logic.Mode
{
    /// <summary>A stage that the game data drives.</summary>
    public interface IStage
    {
        void Update();
    }

    public interface IStageLoader
    {
        IStage LoadStage();
    }

    public abstract class GameData
    {
        public event Action<GameData> OnStageFinished;

        /// <summary>Sets up what the next stage needs before it is loaded.</summary>
        public abstract void PrepareNextStage();

        public abstract void StartGame();

        /// <summary>Called once a frame while the round is shown.</summary>
        public abstract void Update();

        /// <summary>Ends the stage and tells the OnStageFinished listeners.</summary>
        public virtual void FinishStage()
        {
            if (OnStageFinished != null)
                OnStageFinished(this);
        }
    }

    public abstract class BaseGameData<TStage> : GameData where TStage : class, IStage
    {
        private readonly IStageLoader stageLoader;
        private TStage stage;

        protected BaseGameData(PersistentGameData persistentData, IStageLoader stageLoader)
        {
            this.stageLoader = stageLoader;
        }

        /// <summary>The loaded stage, null until StartGame.</summary>
        public TStage Stage
        {
            get { return stage; }
        }

        protected virtual IStage DoLoadStage()
        {
            return stageLoader.LoadStage();
        }

        /// <summary>Prepares and loads the stage.</summary>
        public override void StartGame()
        {
            PrepareNextStage();
            stage = (TStage)DoLoadStage();
        }

        public override void Update()
        {
            if (stage != null)
                stage.Update();
        }
    }
}
