/*
 * The game over section, id 22, shows a GameOverScene for the finished stage, and interacting with
 * it returns to the main screen. The scene renders into an offscreen 2D pass that runs as an extra
 * render process. The main pass then draws that pass's target through the XboxGamma postprocess
 * shader. MainLoop only updates the current game.
 */
using Quasar.Scenes;
using JohnnyCarnage.Logic.Stage;
using Quasar.Shaders;
using Quasar.Render;
using JohnnyCarnage.Scenes;

namespace JohnnyCarnage.Sections
{
	class GameOverSection : Quasar.GameUtils.Sections.GameSection
	{
		Quasar.Scene scene;
		Stage stage;

		public GameOverSection(Stage stage)
			: base(22)
		{
			this.stage = stage;
		}

		public void OnInteract()
		{
			Quasar.GameUtils.Game.BaseGame.Instance.GoToMainScreen();
		}

		public void InitRenderProcesses()
		{
			// A public entry point to the protected render setup.
			initRenderProcesses();
		}
		
		protected override void initScenes()
		{
			GameOverScene gameOverScene = new GameOverScene(stage);
			gameOverScene.OnInteract += OnInteract;
			scene = gameOverScene;
			AddScene(scene, true);
		}

		protected override void initRenderProcesses()
		{
			mainRenderPass = new RenderPass2D(false);
			RenderPass2D normalPass = new RenderPass2D(true);
			// This reads scene, so initScenes must have run first or the pass gets a null source.
			normalPass.addSource(scene, Quasar.Render.Sorters.SimpleSorter.Instance);
			AddExtraRenderProcess(new RenderProcess(normalPass));
			mainRenderPass.addSource(new Quasar.Scenes.PostprocessScene(normalPass.RenderTarget,
				ShaderManager.Shaders["XboxGamma"]));
		}

		public override void MainLoop()
		{
			Quasar.GameUtils.Logic.Mode.GameManager.CurrentGame.Update();
		}

		public override void Dispose()
		{
			// The scene is disposed and then nulled, so a second Dispose call skips it.
			if (scene != null)
				scene.Dispose();
			scene = null;
			base.Dispose();
		}
	}
}
