/*
 * Settings menu with three selectors: sound volume, music volume and vibration. The volume
 * selectors offer eleven steps from 0% to 100% and apply each change at once. A vibration change
 * only plays a test rumble, and the value itself is stored in Apply. Every way out calls GoBack,
 * which applies vibration, saves the config and requests the main menu section. That includes
 * cancel on the group or the layout and interaction with any selector.
 */
using System;
using Quasar.GameUtils.Sections;
using Quasar.GUI;
using Quasar.Global;
using Quasar.Input;
using Quasar.GUI.Controls;
using Quasar.Textures;
using Quasar.GUI.Controls.GroupControls;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Scenes;
using Quasar.Language;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Game;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Definition;
using JohnnyCarnage.Items.Game;
using JohnnyCarnage.Template;
using JohnnyCarnage.Logic;
using Quasar;
using Quasar.Audios;
using Quasar.GameUtils.Audio;

namespace JohnnyCarnage.Sections
{
    class SettingsSection : GUISection
    {
        private Selector audioSelector;
        private Selector musicSelector;
        private Selector vibrationSelector;

        /// <summary>
        /// The section id comes from ExtendedGameState.Settings and the title from the language
        /// table.
        /// </summary>
        public SettingsSection() :
            base((int)ExtendedGameState.Settings, new Layout("", LanguageManager.Texts["SETTINGS_TITLE"], ExtendedGameTemplate.Template))
        {
            Group g = new Group(Layout);
            g.SetId("MainMenuGroup");

            audioSelector = Layout.AddSelector(g, "Audio", "AUDIO_VOLUME".Translate(), false);
            musicSelector = Layout.AddSelector(g, "Music", "MUSIC_VOLUME_CAPS".Translate(), false);
            vibrationSelector = Layout.AddSelector(g, "Vibration", "VIBRATION_CAPS".Translate(), true);
            g.OnCancel += OnCancel;

            Layout.AddControl(g);

            FillVolumes();
            FillVibration();

            Layout.OnCancel += OnCancel;

            ButtonInstructions ib = new ButtonInstructions(Layout);
            ib.AddInstructions(InputManager.MenuInputCodes.Confirm, "OK".Translate());
            ib.AddInstructions(InputManager.MenuInputCodes.Cancel, "BACK".Translate());
            Layout.AddControl(ib);
        }

        /// <summary>
        /// Applies the current settings before asking for the graphics settings section.
        /// </summary>
        void OnGraphicsClick(Button arg1, Microsoft.Xna.Framework.PlayerIndex arg2)
        {
            Apply();
            BaseGame.Instance.NextGameSectionId = (int)ExtendedGameState.GraphicsSettings;
        }

        private void FillVibration()
        {
            // Pressing this selector leaves the menu, like the volume selectors.
            vibrationSelector.OnInteraction += OnCancel;
            vibrationSelector.OnChange += OnVibrationChange;
            vibrationSelector.addOption(0, LanguageManager.Texts["OFF"]);
            vibrationSelector.addOption(1, LanguageManager.Texts["ON"]);
            // Starts from the saved config; option 1 means on and option 0 means off.
            vibrationSelector.CurrentOption = JohnnyCarnageConfig.VibrationEnabled ? 1 : 0;
        }

        private void OnVibrationChange(Selector selectorChanged, int selection, string value)
        {
            // A short test rumble on the only player's gamepad confirms turning vibration on; with
            // zero or several player indices none plays.
            if (selection == 1 && InputManager.PlayerIndices.Count == 1)
                Gamepad.Instance(InputManager.PlayerIndices[0]).vibrateFor(0.4f, 0.4f, 333);
        }

        private void FillVolumes()
        {
            audioSelector.OnInteraction += OnCancel;
            musicSelector.OnInteraction += OnCancel;

            // i runs from 0 to 10 inclusive, giving 11 options, where option i is shown as i times
            // ten percent.
            for (int i = 0; i <= 10; i++)
            {
                audioSelector.addOption(i, (i * 10).ToString() + "%");
                musicSelector.addOption(i, (i * 10).ToString() + "%");
            }
            // The 0-to-1 volume is scaled and rounded to the nearest step, so 0.74 gives option 7;
            // halves round to even, so 0.25 gives 2.
            audioSelector.CurrentOption = (int)Math.Round((Audio.SoundVolume * 10));
            musicSelector.CurrentOption = (int)Math.Round((Audio.MusicVolume * 10));
            audioSelector.OnChange += SetAudioVolume;
            musicSelector.OnChange += SetMusicVolume;
        }

        private void SetAudioVolume(Selector selectorChanged, int selection, string value)
        {
            // Option index back to a fraction: option 7 sets 0.7.
            Audio.SoundVolume = (selection * 0.1f);
        }

        private void SetMusicVolume(Selector selectorChanged, int selection, string value)
        {
            Audio.MusicVolume = (selection * 0.1f);
            // The jukebox is told to update its volume after the music setting changes.
            XACTJukebox.Instance.UpdateVolume();
        }

        /// <summary>
        /// The three overloads fit the handler signatures of selectors, the group and the layout,
        /// and all of them leave through GoBack.
        /// </summary>
        void OnCancel(Button buttonPressed, PlayerIndex whoPressed)
        {
            GoBack();
        }

        bool OnCancel(Group g, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            GoBack();
            return true;
        }

        private void Apply()
        {
            // Vibration is set on the gamepad only here, just before the config is saved.
            Gamepad.VibrationEnabled = (vibrationSelector.CurrentOption == 1);
            JohnnyCarnageConfig.SaveConfig();
        }

        private void GoBack()
        {
            Apply();
            // Settings are applied before the section switch is requested.
            BaseGame.Instance.NextGameSectionId = (int)GameState.MainMenu;
        }

        public override void MainLoop()
        {
            // Presence is set to at-menu on each pass of the section's loop.
            Quasar.GameUtils.Player.Player.SetPresence(GamerPresenceMode.AtMenu);
            base.MainLoop();
        }
    }
}
