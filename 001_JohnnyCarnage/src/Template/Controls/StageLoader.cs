using System;

using JohnnyCarnage.Logic.Mode.Arcade;
using JohnnyCarnage.Sections;
using Quasar.GUI;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Sections;
using Quasar.Input;

namespace JohnnyCarnage.Template.Controls
{
    /// <summary>
    /// Starts the current game, which loads its stage, and builds the section that plays it. The
    /// section is handed over as LoadedSection once loaded and, when NeedsUserConfirm is set, the
    /// player has confirmed.
    /// </summary>
    class StageLoader : Control
    {
        private bool loaded;

        public StageLoader(Layout layout)
            : base(layout)
        {
        }

        public override string ControlType
        {
            get { return "StageLoader"; }
        }

        public bool NeedsUserConfirm { get; set; }

        public GameSection LoadedSection { get; private set; }

        public event Action LoadFinished;
        public event Action OnInteraction;
        public event Action LoadError;

        public void startLoading()
        {
            try
            {
                GameManager.CurrentGame.StartGame();

                // The section's scenes must be built before its render processes.
                StageSection section = new StageSection(((ArcadeGameData)GameManager.CurrentGame).Stage);
                section.InitScenes();
                section.InitRenderProcesses();
                LoadedSection = section;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                if (LoadError != null)
                    LoadError();
                return;
            }

            loaded = true;
            if (LoadFinished != null)
                LoadFinished();
        }

        public override void Update()
        {
            if (loaded && (!NeedsUserConfirm || InputManager.MenuInteract()))
            {
                loaded = false;
                if (OnInteraction != null)
                    OnInteraction();
            }
        }
    }
}
