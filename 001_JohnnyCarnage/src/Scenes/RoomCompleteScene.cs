/*
 * End-of-room screen. The constructor subscribes to the stage's OnRoomComplete and builds a
 * background, a title, a statistics item and a hidden continue prompt. When the event fires, it
 * refreshes the statistics, writes the title and records the time. Update shows the prompt once
 * 2000 ms of default-timer time have passed since then. It raises OnInteract when the stage
 * player's owner presses the menu confirm input.
 */
using System;
using JohnnyCarnage.Items.HUD;
using JohnnyCarnage.Logic.Stage;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Global;
using Quasar.Input;
using Quasar.Language;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Scenes;
using Quasar.GameUtils.Template;

namespace JohnnyCarnage.Scenes
{

    /// <summary>
    /// Scene that appears at the end of the room with some statistics
    /// </summary>
    class RoomCompleteScene : Scene2D
    {

        private Stage stage;
        private RoomCompleteItem rci;

        public event Action OnInteract;

        // text mesh
        private TextMesh text;
        private RenderItem textItem;

        // "press a" stuff
        private RenderItem pressAItem;
        private TextMesh pressAText;

        private long appearTime;

        public RoomCompleteScene(Stage stage)
        {
            this.stage = stage;
            // Handler wiring: the title, statistics and appear time are set only when the stage
            // reports completion.
            stage.OnRoomComplete += new Action(stage_OnRoomComplete);


            Sized2DRectangleMesh bg = new Sized2DRectangleMesh(Engine.GUISize, Vector3.Zero);
            Add(new RenderItem(bg));
                        
            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(HorizontalAlignment.Center), 64);
            textItem = new RenderItem(text);
            // The title sits 0.3 of the GUI height up, and the prompt 0.4 of it down.
            textItem.Transform.Translation = new Microsoft.Xna.Framework.Vector3(0, Engine.GUIHeight * 0.3f, 0);
            Add(textItem);

            rci = new RoomCompleteItem(stage);
            Add(rci);

            // "press a" text
            pressAText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(HorizontalAlignment.Center), 64);
            // The glyph and translation are built once here, so the prompt text does not change
            // later.
            pressAText.Text = InputManager.GetInputGlyph(InputManager.MenuInputCodes.Confirm) + " " + LanguageExtender.Translate("CONTINUE");
            pressAItem = new RenderItem(pressAText);
            pressAItem.Transform.Translation = new Vector3(0, -Engine.GUIHeight * 0.4f, 0);
            pressAItem.Visible = false;
            Add(pressAItem);
        }

        private void stage_OnRoomComplete()
        {
            rci.UpdateValues();
            // RoomIndex is zero-based: index 0 shows as room 1.
            text.Text = LanguageExtender.Translate("ROOM") + " " + GameMath.IntToString(stage.RoomIndex + 1) + " " + LanguageExtender.Translate("COMPLETE");
            // Taken from Timer.DefaultTimer, the same clock Update compares against.
            appearTime = Timer.DefaultTimer.TotalTime;
        }

        public override void Update()
        {
            // While disabled, the scene neither handles input nor runs the base update.
            if (!Enabled) return;

            // control when "press A" is visible
            if (Timer.DefaultTimer.TimeSince(appearTime) > 2000L)
            {
                // make press A visible
                pressAItem.Visible = true;

                // if A, go next
                if (InputManager.MenuInteract(stage.Player.Owner) && OnInteract != null)
                    OnInteract();
            }
            else
            {
                // Hidden again during the first 2000 ms after each completion, so input before
                // then is ignored.
                pressAItem.Visible = false;
            }

            

            base.Update();
        }

    }

}
