/*
 * The extras menu section, id 14, with buttons for settings, high scores, credits and other games.
 * Cancel on either the button group or the layout returns to the main screen. An instruction line
 * shows the select and cancel inputs. MainLoop sets menu presence before running the base loop.
 */
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Sections;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Language;
using System.Linq;
using JohnnyCarnage.Template;
using Quasar.GameUtils.OtherGames;

namespace JohnnyCarnage.Sections
{
	class ExtrasSection : Quasar.GameUtils.Sections.GUISection
	{
		public ExtrasSection()
			: base(14, new Quasar.GUI.Layout("", LanguageManager.Texts["EXTRAS_TITLE"], ExtendedGameTemplate.Template))
		{
			Group mainGroup = new Group(Layout);
			mainGroup.SetId("MainMenuGroup");
			// Settings switches by section id 13, while the other buttons construct new section
			// objects.
			Layout.AddButton(mainGroup, "Settings", "SETTINGS".Translate(), (Quasar.GUI.Controls.GroupControls.Button b, PlayerIndex p) =>
				{ Quasar.GameUtils.Game.BaseGame.Instance.NextGameSectionId = 13; });
			Layout.AddButton(mainGroup, "HighScores", "HIGH_SCORES".Translate(), (Quasar.GUI.Controls.GroupControls.Button b, PlayerIndex p) =>
				{ Quasar.GameUtils.Game.BaseGame.Instance.NextGameSection = new HighScoresSection(); });
			// The credits and other-games sections receive this section's Id.
			Layout.AddButton(mainGroup, "Credits", "CREDITS".Translate(), (Quasar.GUI.Controls.GroupControls.Button b, PlayerIndex p) =>
				{ Quasar.GameUtils.Game.BaseGame.Instance.NextGameSection = new Quasar.GameUtils.Sections.CreditsSection(Id, ExtendedGameTemplate.Template); });
			Layout.AddButton(mainGroup, "OtherGames", "OTHER_GAMES".Translate(), 
				(Quasar.GUI.Controls.GroupControls.Button b, PlayerIndex p) => { Quasar.GameUtils.Game.BaseGame.Instance.NextGameSection = new OtherGamesSection(Id, JohnnyCarnageGame.AntialiasPass, "Ninja Showdown"); });
			
			// Cancel is handled on both the group and the layout, and each returns true after
			// going back.
			mainGroup.OnCancel += (Group g, PlayerIndex p) => { Back(); return true; };

			Layout.AddControl(mainGroup);
			ButtonInstructions instructionsLine = new ButtonInstructions(Layout);
			instructionsLine.AddInstructions(Quasar.Input.InputManager.MenuInputCodes.Select, "OK".Translate());
			instructionsLine.AddInstructions(Quasar.Input.InputManager.MenuInputCodes.Cancel, "BACK".Translate());

			Layout.AddControl(instructionsLine);

			Layout.OnCancel += (Layout l, PlayerIndex p) => { Back(); return true; };
		}

		private void Back()
		{
			Quasar.GameUtils.Game.BaseGame.Instance.GoToMainScreen();
		}

		public override void MainLoop()
		{
			// Presence is set on every loop iteration, not just once on entry.
			Quasar.GameUtils.Player.Player.SetPresence(Quasar.GameUtils.Game.GamerPresenceMode.Menu);
			base.MainLoop();
		}
	}
}
