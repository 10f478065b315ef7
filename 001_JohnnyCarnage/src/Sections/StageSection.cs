/*
 * Runs a stage. It owns the gameplay, intro, room-complete, HUD and pause-menu scenes and switches
 * them on by stage state. It also drives music volume and handles pausing from the Start button, a
 * disconnected pad, the platform guide or the end of a trial. InitScenes has to run before
 * InitRenderProcesses, which reads the created scenes. The stage is drawn to its own target and
 * post-processed by FinalScene. An overlay target holding HUD, intro, room-complete and pause
 * screens is drawn over it through the gamma shader. Saving is switched off from construction
 * until Dispose.
 */
using System;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Scenes;
using JohnnyCarnage.Template;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Global;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.GameUtils.Audio;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Storage;
using Quasar.Input;
using Quasar.Language;
using Quasar.Render;
using Quasar.Render.Sorters;
using Quasar.Scenes;
using Quasar.Shaders;

namespace JohnnyCarnage.Sections
{

    /// <summary>
    /// Juegan.
    /// </summary>
    class StageSection : GameSection
    {
        private StageScene stageScene;
        private HUDScene HUDScene;
        private Scene layoutScene;
        private Stage stage;
        private Layout pauseLayout;
        private FinalScene finalPP;
        private Group pauseGroup;

        private RenderPass2D sceneRenderPass;

        private RoomIntroScene introScene;
        private RoomCompleteScene roomCompleteScene;

        /// <summary>
        /// Set when a room past the first is entered in trial mode. It keeps the trial dialog
        /// reappearing while paused and blocks Resume while the guide is open.
        /// </summary>
        private bool trialCausedPause;
        /// <summary>
        /// Set when the stage was paused because the guide opened, so MainLoop resumes
        /// automatically once the guide closes.
        /// </summary>
        private bool guideCausedPause;

        public StageSection(Stage stage)
            : base(11)
        {
            // Saving stays disabled for the whole stage, and Dispose switches it back on.
            StorageManager.Instance.SaveEnabled = false;

            GameManager.CurrentGame.OnStageFinished += OnStageFinished;

            this.stage = stage;

            pauseLayout = new Layout("Pause", LanguageExtender.Translate("PAUSE_TITLE"), ExtendedGameTemplate.Template);

            pauseGroup = new Group(pauseLayout);
            pauseGroup.SetId("MainMenuGroup");
            // Back within the group and cancel on the whole layout both resume the stage.
            pauseGroup.OnCancel += (g, p) =>
                                       {
                                           Resume();

                                           return true;
                                       };

            Button resumeButton = pauseLayout.AddButton(pauseGroup,
                                                        "Resume",
                                                        LanguageExtender.Translate("RESUME_GAME"),
                                                        (b, p) =>
                                                            {
                                                                Resume();
                                                            });

            pauseLayout.AddButton(pauseGroup,
                                  "Exit",
                                  LanguageExtender.Translate("EXIT"),
                                  OnExit);

            pauseLayout.AddControl(pauseGroup);
            pauseGroup.ActiveControl = resumeButton;

            ButtonInstructions bi = new ButtonInstructions(pauseLayout);

            bi.AddInstructions(InputManager.MenuInputCodes.OK, LanguageExtender.Translate("OK"));
            bi.AddInstructions(InputManager.MenuInputCodes.Back, LanguageExtender.Translate("BACK"));
            pauseLayout.AddControl(bi);

            pauseLayout.OnCancel += OnResume;

            stage.OnStartPlayingRoom += stage_OnStartRoom;
        }

        /// <summary>
        /// Trial limit: only the first room, index 0, may be played. Starting any later room pauses
        /// the stage and shows the purchase dialog, unless the guide or another dialog is showing,
        /// in which case MainLoop shows it later while paused.
        /// </summary>
        private void stage_OnStartRoom()
        {
            if (stage.RoomIndex > 0 && PlatformInterface.Instance.IsTrial)
            {
                trialCausedPause = true;

                if (!PlatformInterface.Instance.IsGuideVisible && !pauseLayout.IsDialogShown)
                {
                    ShowTrialDialog();
                }

                stage.Pause();
            }
        }

        private void ShowTrialDialog()
        {
            pauseLayout.ShowDialog(LanguageManager.Texts["TRIAL_ENDED_TITLE"],
LanguageManager.Texts["TRIAL_ENDED"], DialogOptions.OKCancel, 500,
OnTrialModeDialog);
        }

        /// <summary>
        /// OK tries to buy for the pressing player, and any other result leaves the stage.
        /// </summary>
        private void OnTrialModeDialog(DialogResult result, PlayerIndex whoPressed)
        {
            if (result == DialogResult.OK)
            {
                PlatformInterface.Instance.TryBuy(whoPressed, pauseLayout);
            }
            else
            {
                ForceExit();
            }
        }

        /// <summary>
        /// While a trial pause is active and the guide is open, the stage stays paused. Otherwise
        /// the trial flag is cleared, the forced player index is released and the stage resumes.
        /// </summary>
        private void Resume()
        {
            if (trialCausedPause && PlatformInterface.Instance.IsGuideVisible)
            {
                return;
            }

            trialCausedPause = false;

            InputManager.ClearForcedPlayerIndex();

            stage.Resume();
        }

        private void Retry()
        {
            BaseGame.Instance.NextGameSectionId = 12;
        }

        private bool OnResume(Layout layout, PlayerIndex whoPressed)
        {
            Resume();

            return true;
        }

        public override void InitSection()
        {
            base.InitSection();
        }

        /// <summary>
        /// Order matters: HUDScene takes the stage scene's game camera, so stageScene must exist
        /// first. Every scene created here is later a render source in initRenderProcesses.
        /// </summary>
        public void InitScenes()
        {
            stageScene = new StageScene(stage);
            AddScene(stageScene, true);

            introScene = new RoomIntroScene(stage);
            introScene.OnInteract += introScene_OnInteract;
            AddScene(introScene, false);

            roomCompleteScene = new RoomCompleteScene(stage);
            roomCompleteScene.OnInteract += roomCompleteScene_OnInteract;
            AddScene(roomCompleteScene, false);

            HUDScene = new HUDScene(stage, stageScene.GameCamera);
            HUDScene.OnFinishConfirm += Finish;
            AddScene(HUDScene, false);

            layoutScene = new LayoutScene(pauseLayout);
            AddScene(layoutScene, false);
        }

        /// <summary>
        /// Public entry to the render setup. Call it after InitScenes, since the protected
        /// initScenes override is empty and creates nothing.
        /// </summary>
        public void InitRenderProcesses()
        {
            initRenderProcesses();
        }

        protected override void initScenes()
        {
            
        }

        protected override void initRenderProcesses()
        {
            // The first pass draws only the stage scene, sorted by ZSorter, over gray. Its
            // RenderTarget becomes FinalScene's input texture.
            sceneRenderPass = new RenderPass2D(true);
            sceneRenderPass.MustClearColor = true;
            sceneRenderPass.BackgroundColor = Color.Gray;
            sceneRenderPass.MustClearDepth = true;
            sceneRenderPass.addSource(stageScene, ZSorter.Instance);

            AddExtraRenderProcess(new RenderProcess(sceneRenderPass));
            
            finalPP = new FinalScene(stageScene.Camera, sceneRenderPass.RenderTarget, stage);
            AddScene(finalPP, false);
            
            // The second pass collects HUD, intro, room-complete and pause screens on a fully
            // transparent background into its own target.
            RenderProcess pass = new RenderProcess(RenderPass2D.CreateRenderTarget());
            pass.FinalRenderPass.MustClearColor = true;
            pass.FinalRenderPass.MustClearDepth = true;
            pass.FinalRenderPass.BackgroundColor = new Microsoft.Xna.Framework.Color(0, 0, 0, 0);
            pass.FinalRenderPass.addSource(HUDScene, SimpleSorter.Instance);
            pass.FinalRenderPass.addSource(introScene, SimpleSorter.Instance);
            pass.FinalRenderPass.addSource(roomCompleteScene, SimpleSorter.Instance);
            pass.FinalRenderPass.addSource(layoutScene, SimpleSorter.Instance);
            AddExtraRenderProcess(pass);

                // The main pass takes the post-processed stage first, then the overlay target
                // through the XboxGamma shader.
                mainRenderPass = new RenderPass2D(false);
                MainRenderPass.addSource(finalPP, SimpleSorter.Instance);
                mainRenderPass.addSource(new PostprocessScene(pass.RenderTarget, ShaderManager.Shaders["XboxGamma"]));
        }

        private void OnExit(Button buttonPressed, PlayerIndex whoPressed)
        {
            pauseLayout.ShowDialog(LanguageExtender.Translate("EXIT"), LanguageExtender.Translate("EXIT_STAGE_PROMPT"), DialogOptions.OKCancel, OnExitConfirm);
        }

        private void OnExitConfirm(DialogResult result, PlayerIndex whoPressed)
        {
            if (result == DialogResult.OK)
            {
                ForceExit();
            }
        }

        private void ForceExit()
        {
            InputManager.ClearForcedPlayerIndex();
            GameManager.CurrentGame.FinishStage();
            Finish(HUDScene.EFinishAction.Exit);
        }

        private void introScene_OnInteract()
        {
            stage.StartRoom();
        }

        private void roomCompleteScene_OnInteract()
        {
            stage.LoadNextRoom();
        }

        /// <summary>
        /// Music stops only when game data is passed, and the game-over section is set either way.
        /// </summary>
        private void OnStageFinished(GameData data)
        {
            if (data != null)
            {
                XACTJukebox.Instance.Stop();
            }

            BaseGame.Instance.NextGameSection = new GameOverSection(stage);
        }

        /// <summary>
        /// Only the Exit action is handled, and any other action is ignored.
        /// </summary>
        private void Finish(HUDScene.EFinishAction action)
        {
            switch (action)
            {
                case JohnnyCarnage.Scenes.HUDScene.EFinishAction.Exit:
                    BaseGame.Instance.GoToMainScreen();
                    break;
            }
        }
        
        public override void MainLoop()
        {
            // The game logic updates before scenes are toggled, so the state read below is this
            // frame's.
            GameManager.CurrentGame.Update();

            // Gameplay, post-process, HUD and layout scenes run except while a room loads or is
            // complete. The intro and room-complete scenes run in exactly those two states.
            // layoutScene is overridden at the end to follow pause.
            finalPP.Enabled = stageScene.Enabled = HUDScene.Enabled = layoutScene.Enabled =
                 (stage.StageState != StageState.LoadingRoom && stage.StageState != StageState.RoomComplete);
            introScene.Enabled = (stage.StageState == StageState.LoadingRoom);
            roomCompleteScene.Enabled = (stage.StageState == StageState.RoomComplete);

            if (stage.StageState == StageState.RoomComplete)
            {
                XACTJukebox.Instance.StartSonglist("RoomClear");
            }
            else
            {
                XACTJukebox.Instance.StartSonglist("Game");
            }

            // Volume by state: 0.5 in bullet time while playing, 1 while playing otherwise, 0
            // while finishing, 0.3 when paused, and 1 in any other state.
            switch ((stage.StageState))
            {
                case StageState.Playing:
                    XACTJukebox.Instance.Volume = stage.Player.IsBulletTime ? 0.5f : 1f;
                    break;
                case StageState.Finishing:
                    XACTJukebox.Instance.Volume = 0f;
                    break;
                case StageState.Paused:
                    XACTJukebox.Instance.Volume = 0.3f;
                    break;
                default:
                    XACTJukebox.Instance.Volume = 1f;
                    break;

            }

            switch (stage.StageState)
            {
                // A guide-caused pause lifts itself once the guide closes. Otherwise the pause
                // menu gets its update, so menu input is not processed in the frame of an
                // automatic resume.
                case StageState.Paused:
                    // this wouldn't work if the stage would be disposed on resume (stagescene.enabled = false)
                    // it needs to reload and recache everything
                    // then stagescenes would be statedependent
                    if (guideCausedPause && !PlatformInterface.Instance.IsGuideVisible)
                    {
                        guideCausedPause = false;
                        Resume();
                    }
                    else
                    {
                        pauseLayout.Update();
                    }

                    // Shows the trial dialog again whenever it has been closed while the trial
                    // pause is still active and the game is still a trial.
                    if (trialCausedPause && PlatformInterface.Instance.IsTrial &&
                        !pauseLayout.IsDialogShown)
                    {
                        ShowTrialDialog();
                    }
                    break;
                // While not paused, three checks can pause: a disconnected owner pad, Start from
                // the owner, and an open guide. The guide check runs last, so if the guide is open
                // the pause counts as guide-caused even when another check also fired.
                default:
                    // player closed controller
                    Player stats = stage.Player;

                    if (!Gamepad.Instance(stats.Owner).Connected)
                    {
                        guideCausedPause = false;
                        stage.Pause();
                    }

                    if (InputManager.MenuStart(stats.Owner))
                    {
                        guideCausedPause = false;
                        // Forces the owner's index for the pause menu. Resume and ForceExit clear
                        // it.
                        InputManager.SetForcedPlayerIndex(stats.Owner);
                        stage.Pause();
                    }

                    if (PlatformInterface.Instance.IsGuideVisible)
                    {
                        guideCausedPause = true;
                        stage.Pause();
                    }

                    break;
            }

            // Overrides the earlier assignment, so the pause layout is enabled only while paused.
            layoutScene.Enabled = stage.IsPaused;
        }

        public override void  Dispose()
        {
 
                 // Undoes the constructor's changes: saving back on, full volume and the
                 // stage-finished handler removed.
                 StorageManager.Instance.SaveEnabled = true;

                 XACTJukebox.Instance.Volume = 1f;

                 if (GameManager.CurrentGame != null)
                 {
                     GameManager.CurrentGame.OnStageFinished -= OnStageFinished;
                 }

                 if (stageScene != null)
                 {

                     stageScene.Dispose();
                 }

                 stageScene = null;

                 if (HUDScene != null) HUDScene.Dispose();
                 JohnnyCarnageGame.AntialiasPass.Clear();

                 HUDScene = null;
                 stage = null;

                 base.Dispose();

                 // Collects, waits for finalizers, then collects again, so objects released by
                 // finalizers are reclaimed before the next section.
                 GC.Collect();
                 GC.WaitForPendingFinalizers();
                 GC.Collect();
        }
    }
}
