/*
 * Builds the main menu and routes each button to the next section: starting an arcade game, the
 * tutorial, extras or exit. The unlock button exists only in trial mode. MainLoop checks every
 * frame whether the trial has ended and removes that button once, tracked by
 * purchaseButtonRemoved. Exiting in trial mode shows a trial notice first and then the ordinary
 * exit confirmation, and only OK on that ends the game.
 */
using JohnnyCarnage.Logic.Mode.Arcade;
using JohnnyCarnage.Template;
using Microsoft.Xna.Framework;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Global;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Sections;
using Quasar.Language;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Storage;
using Quasar.Input;

namespace JohnnyCarnage.Sections
{
    /// <summary>
    /// Menú de juegos
    /// </summary>
    class MainMenuSection : GUISection
    {
        /// <summary>
        /// Path built from the id set on the menu group plus the unlock button's id, used to find
        /// that button when removing it.
        /// </summary>
        private const string UnlockButton = "MainMenuGroup/Unlock";

        /// <summary>
        /// Starts true so CheckPurchaseButton does nothing unless the constructor added the unlock
        /// button.
        /// </summary>
        bool purchaseButtonRemoved = true;
        
        public MainMenuSection()
            : base(0, new Layout("", LanguageExtender.Translate("MAIN_MENU"), ExtendedGameTemplate.Template))
        {

            InputManager.ClearIndices();

            Group g = new Group(Layout);
            g.SetId("MainMenuGroup");

            Layout.AddButton(g,
                             "PlayGame",
                             LanguageExtender.Translate("START_GAME"),
                            StartGameButtonClick);

            Layout.AddButton(g,
              "HowToPlay",
              LanguageExtender.Translate("HOW_TO_PLAY"),
            HowToPlayButtonClick);


            // In trial mode an extra Unlock button starts a purchase for the pressing player, and
            // purchaseButtonRemoved is cleared so the button can later be removed.
            if (PlatformInterface.Instance.IsTrial)
            {
                Layout.AddButton(g,
                                "Unlock",
                                 LanguageExtender.Translate("UNLOCK_FULL"),
                                (b, p) =>
                                    {
                                        PlatformInterface.Instance.TryBuy(p, Layout);
                                    });

                purchaseButtonRemoved = false;
            }


            Layout.AddButton(g,
                          "Extras",
                          LanguageExtender.Translate("EXTRAS"),
                          (b, whoPressed) =>
                              {
                                  InputManager.SetIndex(whoPressed);

                                  ((BaseGame)Engine.Game).NextGameSectionId = 14;
                              });
            

            Layout.AddButton(g,
                             "Exit",
                             LanguageExtender.Translate("EXIT"),
                             (b, p) =>
                                 {
                                     PromptExit(p);
                                 });

            Layout.AddControl(g);

            ButtonInstructions bi = new ButtonInstructions(Layout);
            bi.AddInstructions(InputManager.MenuInputCodes.OK, LanguageExtender.Translate("OK"));
            Layout.AddControl(bi);
            // Cancelling on the menu raises the same exit prompt as the Exit button.
            Layout.OnCancel += (l, p) =>
                                   {
                                       PromptExit(p);
                                       return true;
                                   };

        }

        public override void InitSection()
        {
            // Clears GameManager state on entering the menu, before the base initialization.
            GameManager.Clear();

            base.InitSection();
        }

        private void PromptExit(PlayerIndex whoPressed)
        {
            if (PlatformInterface.Instance.IsTrial)
            {
                Layout.ShowDialog(LanguageManager.Texts["EXIT"],
LanguageManager.Texts["TRIAL_EXIT_PROMPT"], DialogOptions.Yes, OnTrialExitDialog);
            }
            else
            {
                Layout.ShowDialog(LanguageManager.Texts["EXIT"],
LanguageManager.Texts["EXIT_PROMPT"], DialogOptions.OKCancel, OnExitDialog);
            }
        }

        /// <summary>
        /// The trial prompt offers only Yes, so the result is ignored and the normal exit
        /// confirmation always follows.
        /// </summary>
        private void OnTrialExitDialog(DialogResult result, PlayerIndex whoPressed)
        {
            Layout.ShowDialog(LanguageManager.Texts["EXIT"],
LanguageManager.Texts["EXIT_PROMPT"], DialogOptions.OKCancel, OnExitDialog);
        }

        private void OnExitDialog(DialogResult result, PlayerIndex whoPressed)
        {
            if (result == DialogResult.OK)
            {
                BaseGame.Instance.FinishGame();
            }
        }

        /// <summary>
        /// Binds input to the pressing player, then sets up, starts and prepares the first round of
        /// an arcade game, in that order, before choosing the next section.
        /// </summary>
        private void StartGameButtonClick(Button button, PlayerIndex whoPressed)
        {
            InputManager.SetIndex(whoPressed);

            ArcadeGameSetup gameSetup = new ArcadeGameSetup(whoPressed);
            GameManager.SetSetup(gameSetup);

            GameManager.StartGame();

            GameManager.PrepareNextRound();

            // The first start routes through the tutorial and saves the shown flag, so later
            // starts go straight to section 12.
            if (!JohnnyCarnageConfig.ShownTutorial)
            {
                BaseGame.Instance.NextGameSection = new HowToPlaySection(true);
                JohnnyCarnageConfig.ShownTutorial = true;
                JohnnyCarnageConfig.SaveConfig();
            }
            else
            {
                BaseGame.Instance.NextGameSectionId = 12;
            }
        }

        private void HowToPlayButtonClick(Button button, PlayerIndex whoPressed)
        {
            InputManager.SetIndex(whoPressed);

            BaseGame.Instance.NextGameSection = new HowToPlaySection(false);
            // Opening the tutorial from the menu also counts as having shown it, so the next game
            // start skips it.
            JohnnyCarnageConfig.ShownTutorial = true;
            JohnnyCarnageConfig.SaveConfig();
        }

        /// <summary>
        /// Runs every frame. Once the platform stops reporting trial, it removes the unlock button
        /// if it is still present and sets the flag so the check stops.
        /// </summary>
        private void CheckPurchaseButton()
        {
            if (!purchaseButtonRemoved && !PlatformInterface.Instance.IsTrial)
            {
                Control c = Layout.GetControl(UnlockButton);
                
                if (c != null)
                {
                    this.Layout.Remove(UnlockButton);
                }

                purchaseButtonRemoved = true;
            }
        }

        public override void MainLoop()
        {
            Player.SetPresence(GamerPresenceMode.AtMainMenu);

            CheckPurchaseButton();

            base.MainLoop();
        }
    }
}
