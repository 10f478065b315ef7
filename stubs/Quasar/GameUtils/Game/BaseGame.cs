// Stand-in for the engine's Quasar.GameUtils.Game.BaseGame: the game's sections and their loop.
// The host (XNAGame.Run) loads the config and template, preloads, inits the game (which opens
// the main menu), then runs MainLoop once a frame; section changes asked for during a frame
// (by id or by instance) happen at its end. Extra sections (backdrops) live beside the current one.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Storage;
using Quasar.Global;

namespace Quasar.GameUtils.Game
{
    public class BaseGame : IDisposable
    {
        private static BaseGame instance;

        private readonly List<GameSection> extraSections = new List<GameSection>();
        private GameSection currentSection;
        private GameSection nextSection;
        private int? nextSectionId;
        private bool finished;

        /// <summary>The container name names the save folder; the game's data is saved there.</summary>
        public BaseGame(string containerName, bool useStorage)
        {
            StorageManager.Instance.ContainerName = containerName;
            instance = this;
            Engine.Game = this;
        }

        public static BaseGame Instance
        {
            get { return instance; }
        }

        /// <summary>The section to go to at the end of this frame, made by GetSection.</summary>
        public int NextGameSectionId
        {
            set
            {
                nextSectionId = value;
                nextSection = null;
            }
        }

        /// <summary>The section to go to at the end of this frame.</summary>
        public GameSection NextGameSection
        {
            set
            {
                nextSection = value;
                nextSectionId = null;
            }
        }

        internal GameSection CurrentSection
        {
            get { return currentSection; }
        }

        internal bool IsFinished
        {
            get { return finished; }
        }

        /// <summary>The sections that run and draw: the extra sections (behind), then the current one.</summary>
        internal IList<GameSection> LiveSections
        {
            get
            {
                List<GameSection> sections = new List<GameSection>(extraSections);
                if (currentSection != null)
                    sections.Add(currentSection);
                return sections;
            }
        }

        public void GoToMainScreen()
        {
            NextGameSectionId = (int)GameState.MainMenu;
        }

        /// <summary>Ends the game at the end of this frame.</summary>
        public void FinishGame()
        {
            finished = true;
        }

        /// <summary>Loads the game's config files; the base game has none of its own.</summary>
        public virtual void LoadConfig()
        {
        }

        /// <summary>Registers the game's GUI templates; the base game has none of its own.</summary>
        protected internal virtual void LoadTemplate()
        {
        }

        /// <summary>Art is never shipped: every asset is a placeholder made on first request,
        /// so there is nothing to load ahead.</summary>
        protected internal virtual void PreloadThings()
        {
        }

        /// <summary>Art is never shipped: see PreloadThings.</summary>
        protected void preloadAssetDir(string directory, bool recursive, bool isTexture)
        {
        }

        /// <summary>Starts the game at the main menu.</summary>
        public virtual void InitGame()
        {
            Timer.DefaultTimer.Reset();
            LoadSection(GetSection((int)GameState.MainMenu), true);
        }

        /// <summary>Runs a frame of the live sections: each one's MainLoop, then its enabled scenes.</summary>
        public virtual void MainLoop()
        {
            foreach (GameSection section in LiveSections)
                section.RunFrame();
        }

        /// <summary>Makes the section with the given id; the base game makes none by id.</summary>
        public virtual GameSection GetSection(int sectionId)
        {
            throw new ArgumentOutOfRangeException("sectionId", sectionId, "No section has this id.");
        }

        /// <summary>Makes the section current: the one it replaces is disposed, and the new one is
        /// initialised (its scenes and render processes) when asked.</summary>
        protected virtual void LoadSection(GameSection section, bool initSection)
        {
            if (currentSection != null && currentSection != section)
                currentSection.Dispose();
            currentSection = section;
            if (initSection)
                section.InitSection();
        }

        protected virtual bool IsSignInSafe(PlayerIndex playerIndex, int state)
        {
            return true;
        }

        protected virtual bool IsMenuState(int state)
        {
            return state == (int)GameState.MainMenu;
        }

        /// <summary>Adds a section that runs and draws behind the current one (once).</summary>
        public void AddExtraSection(GameSection section)
        {
            if (extraSections.Contains(section))
                return;
            section.InitSection();
            extraSections.Add(section);
        }

        /// <summary>Takes a section off the extra sections; it is not disposed.</summary>
        public void RemoveExtraSection(GameSection section)
        {
            extraSections.Remove(section);
        }

        /// <summary>Makes the section change asked for during the frame, if any.</summary>
        internal void EndFrame()
        {
            if (finished)
                return;
            if (nextSectionId.HasValue)
            {
                int id = nextSectionId.Value;
                nextSectionId = null;
                LoadSection(GetSection(id), true);
            }
            else if (nextSection != null)
            {
                GameSection section = nextSection;
                nextSection = null;
                LoadSection(section, true);
            }
        }

        /// <summary>Disposes the current section. Extra sections belong to whoever added them.</summary>
        public virtual void Dispose()
        {
            if (currentSection != null)
                currentSection.Dispose();
            currentSection = null;
            extraSections.Clear();
        }
    }
}
