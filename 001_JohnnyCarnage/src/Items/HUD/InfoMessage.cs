using System;
using System.Collections.Generic;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.GameUtils.Template;
using Quasar.Global;
using Quasar.Global.Layout2D;
using Quasar.Language;
using Quasar.Meshes.Text;

namespace JohnnyCarnage.Items.HUD
{
    /// <summary>
    /// Displays an InfoMessage.
    /// </summary>
    internal class InfoMessage : RenderItem
    {
        #region Fields

        /// <summary>
        /// The time a message is displayed.
        /// </summary>
        const int MESSAGE_DURATION = 4000;

        /// <summary>
        /// The text displayed.
        /// </summary>
        TextBoxMesh text;

        /// <summary>
        /// The stage game state.
        /// </summary>
        Stage stage;

        /// <summary>
        /// A queue of messages pending displaying.
        /// </summary>
        Queue<string> pendingMessages = new Queue<string>(1);

        /// <summary>
        /// When a hurry up message was last shown.
        /// </summary>
        long lastHurryUp = -60000;

        /// <summary>
        /// When the last message was shown.
        /// </summary>
        long lastMessageShow;

        /// <summary>
        /// Defines whether the weapon tutorial has been shown.
        /// </summary>
        bool shownWeaponTutorial;

        /// <summary>
        /// Defines whether the grenade tutorial has been shown.
        /// </summary>
        bool shownGrenadeTutorial;

        /// <summary>
        /// Defines whether the turret tutorial has been shown.
        /// </summary>
        bool shownTurretTutorial;

        /// <summary>
        /// Defines whether the exit tutorial has been shown.
        /// </summary>
        bool shownExitTutorial;

        /// <summary>
        /// The last time the player was reminded to get the girl.
        /// </summary>
        long lastGetTheGirl;

        /// <summary>
        /// Defines whether a message for getting the girls has been shown.
        /// </summary>
        bool shownGetTheGirl;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new InfoMessage instance.
        /// </summary>
        /// <param name="stage">The stage game state.</param>
        public InfoMessage(Stage stage)
        {
            // Remember the stage.
            this.stage = stage;

            // Create the layout data.
            LayoutData ld = new LayoutData(new Vector2(0, -Engine.GUIHeight * 0.35f), new Vector2(Engine.GUIWidth * 0.6f, Engine.GUIHeight * 0.2f));

            // Create the text mesh.
            text = new TextBoxMesh(GameTemplate.TitleFont, new TextBoxDrawProperties(Quasar.Meshes.Text.HorizontalAlignment.Center, ld, 0.6f, Quasar.Meshes.Text.VerticalAlignment.Center), 256, false);
            // The text starts transparent and DoUpdate sets the fade. Alpha is Saturate((1 -
            // 2|t/4000 - 0.5|) * 6): 0 at t=0, fully opaque from about 333 ms to 3667 ms, and back
            // to 0 at 4000 ms.
            text.Alpha = 0;

            // Add the text mesh.
            addMesh(text);

            // Assume no visibility.
            Visible = false;

            // Connect to events.
            stage.Player.OnGoalItemPicked += Player_OnGoalItemPicked;
            // Both handlers restart the 30000 reminder clock, so the reminder counts from the
            // latest room start or goal pickup.
            stage.OnStartRoom += stage_OnStartRoom;

            // Set time of last get the girl.
            lastGetTheGirl = stage.Timer.TotalTime;
        }

        /// <summary>
        /// Called when a room is started.
        /// </summary>
        /// <param name="obj"></param>
        private void stage_OnStartRoom(Room obj)
        {
            // Set time of last get the girl.
            lastGetTheGirl = stage.Timer.TotalTime;
        }

        /// <summary>
        /// Called when the player picks up an item.
        /// </summary>
        void Player_OnGoalItemPicked()
        {
            // Check for 5 items.
            if (stage.Player.Attributes.PickedGoalItems == 5)
                Show(LanguageExtender.Translate("DOOR_OPENED"));

            // Check for 10 items.
            if (stage.Player.Attributes.PickedGoalItems == 10)
                Show(LanguageExtender.Translate("ALL_ITEMS_PICKED_UP"));

            // Show getting the girl.
            shownGetTheGirl = false;
            // Clearing the flag lets the reminder repeat 30000 after each pickup. The text chosen
            // for it depends on the current count: below 5, below 10, or 10 or more.
            lastGetTheGirl = stage.Timer.TotalTime;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a message.
        /// </summary>
        /// <param name="text">The text to show.</param>
        public void Show(string text)
        {
            // Check for currently being shown message.
            if (Visible)
            {
                // Add the text to the queue.
                pendingMessages.Enqueue(text);
            }
            else
                ShowNow(text);
        }

        /// <summary>
        /// Shows a message now.
        /// </summary>
        /// <param name="text">The text to show.</param>
        private void ShowNow(string text)
        {
            // Remember when the message was shown.
            this.lastMessageShow = stage.Timer.TotalTime;

            // Set the message.
            this.text.Text = text;
            
            // Show the message.
            Visible = true;
        }

        #endregion

        #region Logic

        /// <summary>
        /// Called when the item is updated.
        /// </summary>
        protected override void DoUpdate()
        {
            // Check for displayability.
            if (Visible)
            {
                // Get the time the message has existed.
                int time = (int)stage.Timer.TimeSince(lastMessageShow);

                // Check for the message duration.
                if (time >= MESSAGE_DURATION)
                {
                    // Check for pending messages.
                    if (pendingMessages.Count > 0)
                        ShowNow(pendingMessages.Dequeue());
                    else
                        Visible = false;
                }

                // Update the message's alpha.
                text.Alpha = GameMath.Saturate((1f - 2f * Math.Abs(time / (float)MESSAGE_DURATION - 0.5f)) * 6);

                // Check for not actually being in a playing state.
                if (stage.StageState != StageState.Playing)
                    Visible = false;
            }

            // Check for any coins.
            if (stage.Player.Attributes.Coins > 0)
            {
                // Check for weapon vending machine after picking up coins.
                if (!shownWeaponTutorial || !shownGrenadeTutorial)
                {
                    // Get touching vending machine.
                    VendingMachine vm = stage.CurrentRoom.GetTouchingContent<VendingMachine>(stage.Player);

                    // Check for any vending machine.
                    if (vm != null)
                    {
                        // Check for weapon vending machine.
                        switch (vm.Definition.VendingType)
                        {
                            // Other vending types show nothing, and their touches are checked
                            // again on every update.
                            case VendingType.Weapon:
                                // Check for not shown weapon tutorial.
                                if (!shownWeaponTutorial)
                                {
                                    // These checks run every update while touching. Setting the
                                    // flag right after Show queues the tutorial only once.
                                    Show(LanguageExtender.Translate("TUTORIAL_WEAPON"));
                                    shownWeaponTutorial = true;
                                }
                                break;

                            // Grenade and weapon tutorials are tracked separately, so touching one
                            // machine does not suppress the other's message.
                            case VendingType.Grenades:
                                // Check for not shown grenade tutorial.
                                if (!shownGrenadeTutorial)
                                {
                                    Show(LanguageExtender.Translate("TUTORIAL_GRENADES"));
                                    shownGrenadeTutorial = true;
                                }
                                break;
                        }
                    }
                }

                // Check for not shows turret turorial.
                if (!shownTurretTutorial)
                {
                    // Get any touching turret.
                    Turret t = stage.CurrentRoom.GetTouchingContent<Turret>(stage.Player);

                    // Check for touching turret.
                    if (t != null)
                    {
                        // Show the message.
                        Show(LanguageExtender.Translate("TUTORIAL_TURRET"));
                        // Like the vending tutorials, this is only checked while the player holds
                        // at least one coin.
                        shownTurretTutorial = true;
                    }
                }
            }

            // Check for not exit tutorial.
            if (!shownExitTutorial)
            {
                // Get the local door.
                Door d = stage.CurrentRoom.RoomDoor;

                // Check for unlocked and touching door.
                if (d.Unlocked && d.IsTouching(stage.Player))
                {
                    // This needs no coins, only an unlocked room door that the player touches. The
                    // flag is never cleared, so it shows once per InfoMessage.
                    Show(LanguageExtender.Translate("TUTORIAL_EXIT"));
                    shownExitTutorial = true;
                }
            }

            // Check for not shown girl message && sufficient time has passed.
            if (!shownGetTheGirl && stage.Timer.TimeSince(lastGetTheGirl) >= 30000)
            {
                // Check for not 5 items.
                if (stage.Player.Attributes.PickedGoalItems < 5)
                    Show(LanguageExtender.Translate("GET_THE_GIRLS"));

                // Check for not 10 items.
                else if (stage.Player.Attributes.PickedGoalItems < 10)
                    Show(LanguageExtender.Translate("DOOR_OPENED"));

                // Check for 10 items.
                else
                    Show(LanguageExtender.Translate("ALL_ITEMS_PICKED_UP"));

                // Shown.
                shownGetTheGirl = true;
            }

            // Check for hurry up.
            if (stage.Player.Attributes.Time < 45000 && Timer.DefaultTimer.TimeSince(lastHurryUp) >= 60000)
            {
                // Below 45000 remaining time this repeats every 60000 of the default timer. The
                // field starts at -60000 so the first warning is not held back.
                Show(LanguageExtender.Translate("HURRY_UP"));
                // The check and this stamp must use the same timer, which is Timer.DefaultTimer
                // and not stage.Timer, or the interval breaks.
                lastHurryUp = Timer.DefaultTimer.TotalTime;
            }
            
            // Call the base implementation.
            base.DoUpdate();
        }

        #endregion
    }
}
