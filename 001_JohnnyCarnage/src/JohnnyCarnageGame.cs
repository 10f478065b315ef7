/*
 * The game class built on Quasar's BaseGame. It loads the config, registers the UI template,
 * preloads asset folders and maps section ids to section objects. The shared background section
 * goes behind menu-type sections. The score manager is updated at init and on every main loop
 * pass, and saved on dispose. The class also decides when sign-in changes are allowed and which
 * states count as menus, and creates a shared 4x antialias pass on demand.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Render;
using Quasar.Render.Passes;
using Quasar.Textures;
using Quasar.Shaders;
using Quasar.GUI;
using JohnnyCarnage.Template;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Quasar.Input;
using Quasar.GameUtils.Logic.Mode;
using JohnnyCarnage.Logic.Mode;
using Quasar.GameUtils.Sections;
using JohnnyCarnage.Sections;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Config;
using Quasar.GameUtils.Scores;
using JohnnyCarnage.Scores;
using Quasar.GameUtils.XBLIG.Scores;
using Quasar.GameUtils.XBLIG.Sections;

namespace JohnnyCarnage
{
    /// <summary>
    /// Game
    /// </summary>
    class JohnnyCarnageGame : BaseGame
    {
        public const string ContainerName = "JohnnyCarnageSave";

        // Antialias render pass
        private static RenderPass2D aaPass;

        /// <summary>
        /// Constructor.
        /// </summary>
        public JohnnyCarnageGame()
            : base(ContainerName, true)
        {
        }

        public override void LoadConfig()
        {
            JohnnyCarnageConfig.LoadConfig();
        }

        public override void InitGame()
        {
            // Base initialisation runs first; the debug score section is added only when it
            // reports ReadyToUse.
            base.InitGame();

            GameScoreManager.Instance.Update();

            if (XBLIGDebugScoreSection<GameHighscore>.ReadyToUse)
                AddExtraSection(new XBLIGDebugScoreSection<GameHighscore>(GameScoreManager.Instance));
        }

        public override void MainLoop()
        {
            base.MainLoop();

            GameScoreManager.Instance.Update();
        }

        /// <summary>
        /// Load user interface templates
        /// </summary>
        protected override void LoadTemplate()
        {
            TemplateManager.Templates.AddTemplate(ExtendedGameTemplate.Template, new ExtendedGameTemplate());
        }

        protected override void LoadSection(Quasar.GameUtils.Sections.GameSection section, bool initSection)
        {
            // The background is detached before every section load and attached again below only
            // where wanted, so moving to a screen without it leaves none behind.
            if (BGSection.HasInstance)
                RemoveExtraSection(BGSection.Instance);

            base.LoadSection(section, initSection);

            // Intro, PressStart, Splash, Playing and GameOver get no background; every other
            // section id, such as Settings or Extras, gets one.
            switch
                (section.Id)
            {
                case (int)GameState.Intro:
                case (int)GameState.PressStart:
                case (int)GameState.Splash:
                case ExtendedGameState.Playing:
                case ExtendedGameState.GameOver:
                    break;
                default:
                    AddExtraSection(BGSection.Instance);
                    break;
            }
        }

        protected override bool IsSignInSafe(Microsoft.Xna.Framework.PlayerIndex playerIndex, int state)
        {
            // Outside Playing and Loading, sign-in changes are always allowed. During those
            // states, a change is allowed only when a setup exists and the controller is not one
            // of its players; a player in the setup gives false.
            if (state != ExtendedGameState.Playing && state != ExtendedGameState.Loading)
                return true;

            GameSetup setup = GameManager.CurrentSetup;
            return setup != null && !setup.PlayerIndices.Contains(playerIndex);
        }

        protected override bool IsMenuState(int state)
        {
            // Every state counts as a menu except GameOver, Intro, Playing and Loading.
            return state != ExtendedGameState.GameOver && state != (int)GameState.Intro && state != ExtendedGameState.Playing && state != ExtendedGameState.Loading;
        }

        /// <summary>
        /// Gets a section with the specified ID.
        /// </summary>
        /// <param name="sectionId">Section ID</param>
        /// <returns>Section</returns>
        public override GameSection GetSection(int sectionId)
        {
            // Only these four ids are built here; every other id, including the other
            // ExtendedGameState values, goes to the base class.
            switch (sectionId)
            {
                case (int)GameState.MainMenu:
                    return new MainMenuSection();
                case ExtendedGameState.Loading:
                    return new LoadingSection();
                case ExtendedGameState.Settings:
                    return new SettingsSection();
                case ExtendedGameState.Extras:
                    return new ExtrasSection();
                default:
                    return base.GetSection(sectionId);
            }
        }

        /// <summary>
        /// Initialize all preloaded things
        /// </summary>
        protected override void PreloadThings()
        {
            preloadAssetDir("Shaders/", true, true);

            preloadAssetDir("Textures/GUI/", true, true);
            preloadAssetDir("Fonts/", false, true);

            preloadAssetDir("Textures/", false, true);
            preloadAssetDir("Particles/", false, true);
            preloadAssetDir("Textures/HUD/", true, true);
            preloadAssetDir("Textures/Particles/", false, true);
            preloadAssetDir("Textures/HowToPlay/", false, true);
            preloadAssetDir("Textures/BGs/", true, true);
            preloadAssetDir("Textures/SpriteSheets/", true, true);
            preloadAssetDir("SpriteAnims/", false, true);

            preloadAssetDir("Sounds/", false, false);
            preloadAssetDir("Sounds/Voices/", false, false);
            preloadAssetDir("Sounds/Weapons/", false, false);

            preloadAssetDir("Textures/Credits/", false, true);
            preloadAssetDir("Textures/OtherGames/", false, true);

            // The base class preloads after all of this game's folders.
            base.PreloadThings();
        }

        /// <summary>
        /// Retrieves the antialias pass rendering a 2D scene with 4x AA.
        /// </summary>
        public static RenderPass2D AntialiasPass
        {
            get
            {
                // Created on the first read with the back-buffer size at that moment; every later
                // read returns that same instance.
                if (aaPass == null)
                    aaPass = new AntialiasRenderPass(Engine.BackBufferSize, 4);

                return aaPass;
            }
        }

        public override void Dispose()
        {
            // Scores are saved before the base class disposes.
            GameScoreManager.Instance.Save();

            base.Dispose();
        }
    }
}
