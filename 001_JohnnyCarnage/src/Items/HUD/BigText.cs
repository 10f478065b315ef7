/*
 * Shows a large centred title message that slides up from low on the screen and hides itself two
 * seconds later. The stage's room-start event calls Show with the translated "GET_READY" text.
 * Show stamps the current time, and DoUpdate uses the time since that stamp both to animate the
 * offset and to end the display.
 */
using System;
using System.Linq;
using Quasar;
using JohnnyCarnage.Logic.Stage;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Language;

namespace JohnnyCarnage.Items.HUD
{
    class BigText : RenderItem
    {

        const int MESSAGE_DURATION = 2000;

        TextMesh text;
        Stage stage;

        long lastMessageShow;

        public BigText(Stage stage)
        {
            this.stage = stage;

            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1, HorizontalAlignment.Center), 128, false);
            addMesh(text);

            Visible = false;

            // Subscribing here means every room start restarts the message and its timer, even if
            // the previous one is still showing.
            stage.OnStartRoom += new Action<JohnnyCarnage.Logic.Stage.Room.Room>(stage_OnStartRoom);
        }

        void stage_OnStartRoom(JohnnyCarnage.Logic.Stage.Room.Room obj)
        {
            Show("GET_READY".Translate());
        }

        public void Show(string text)
        {
            lastMessageShow = Quasar.Global.Timer.DefaultTimer.TotalTime;
            this.text.Text = text;
            Visible = true;
        }

        protected override void DoUpdate()
        {
            if (Visible)
            {
                // Elapsed milliseconds since the last Show; each new Show resets this to zero.
                int passed = (int)Timer.DefaultTimer.TimeSince(lastMessageShow);

                if (passed >= MESSAGE_DURATION)
                {
                    Visible = false;
                }

                // The vertical offset falls linearly from 0.75 × GUIHeight to 0 over the first 500
                // ms and then stays at 0, e.g. passed = 250 gives 0.375 × GUIHeight. On the frame
                // that sets Visible to false, the offset is still written.
                text.Offset = new Vector2(0, Engine.GUIHeight * 0.75f * (1 - Math.Min(1, passed / 500f)));
            }

            base.DoUpdate();
        }
    }
}
