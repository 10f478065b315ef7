/*
 * Shows a loading scene while a StageLoader builds the next section. An interaction hands the
 * loaded section to the game, a load error returns to the main screen, and Dispose frees the
 * loaded section only if it was never handed over.
 */
using JohnnyCarnage.Items;
using JohnnyCarnage.Template;
using JohnnyCarnage.Template.Controls;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Player;
using Quasar.GUI;
using Quasar;
using Quasar.Scenes;
using Quasar.GameUtils.Template.Controls;
using Quasar.GameUtils.Sections;
using System;
using Quasar.Input;

namespace JohnnyCarnage.Sections
{
    class LoadingSection : GUISection
    {
        private StageLoader loader;
        private Scene loadingScene;
        private LoadingItem loadingItem;
        private bool accepted=false;

        public LoadingSection()
            : base(12, new Layout("",
            "", 
            ExtendedGameTemplate.Template))
        {
            loader = new StageLoader(Layout);
            // While this is false, OnFinishLoad's vibration branch does not run unless the flag is
            // later set to true.
            loader.NeedsUserConfirm = false;
            loader.LoadFinished += OnFinishLoad;
            loader.OnInteraction += OnInteraction;
            loader.LoadError += this.OnLoadError;
            Layout.AddControl(loader);
        }

        private void OnInteraction()
        {
            accepted = true;
            // Setting accepted stops Dispose from freeing a section the game is about to run.
            BaseGame.Instance.NextGameSection = loader.LoadedSection;
        }

        private void OnLoadError()
        {
            BaseGame.Instance.GoToMainScreen();
        }

        private void OnFinishLoad()
        {
            if (loader.NeedsUserConfirm && JohnnyCarnageConfig.VibrationEnabled)
            {
                foreach (PlayerIndex index in GameManager.CurrentSetup.PlayerIndices)
                {
                    Gamepad.Instance(index).vibrateFor(0.4f, 0.4f, 333);
                }
            }
        }

        protected override void initScenes()
        {
            base.initScenes();
            // Loading starts after the base scenes are set up and before the loading scene is
            // added.
            loader.startLoading();

            loadingItem = new LoadingItem();
            loadingScene = new Scene2D();
            loadingScene.Add(loadingItem);
            AddScene(loadingScene, true);
        }

        public override void MainLoop()
        {
            // Presence is set on every pass of the loop, not once.
            Player.SetPresence(GamerPresenceMode.AtMainMenu);
            base.MainLoop();
        }

        public override void Dispose()
        {
            // Exceptions thrown while disposing an unused loaded section are swallowed, so
            // base.Dispose still runs.
            if (!accepted)
            {
                try
                {
                    if (loader.LoadedSection != null)
                    {
                        loader.LoadedSection.Dispose();
                    }
                }
                catch (Exception) { }
            }
            base.Dispose();
        }
    }
}
