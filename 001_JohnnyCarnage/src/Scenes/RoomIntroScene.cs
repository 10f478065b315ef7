/*
 * Shows the card between rooms over a black full-screen quad: the room number, a loading line and
 * a character picture that slides across. The stage drives it through two events. Starting a room
 * load resets the texts, picks a random picture, cell and slide direction, and begins fading in;
 * finishing the load clears the loading line and restarts the current fade timer. Update steps
 * through FadingIn, Waiting and FadingOut, fades the title along with the slide, and raises
 * OnInteract at the end of fading out once the room is loaded.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Meshes.Text;
using Quasar.Global;
using Quasar.GameUtils.Template;
using Quasar.Scenes;
using Microsoft.Xna.Framework.Input;
using Quasar.Language;
using JohnnyCarnage.Logic.Stage;

namespace JohnnyCarnage.Scenes
{
    class RoomIntroScene : Scene2D
    {
        enum State
        {
            FadingIn,
            FadingOut,
            Waiting
        }

        /// <summary>
        /// Phase lengths in stage timer units. WAIT_TIME also sets the drift offset assumed when
        /// the slide-out starts.
        /// </summary>
        const int FADE_IN_TIME = 250;
        const int FADE_OUT_TIME = 250;
        const int WAIT_TIME = 1500;

        State currentState;

        long fadeTime;
        long waitTime;

        /// <summary>
        /// Drift of the picture per second; its sign also sets which side it enters from and leaves
        /// toward.
        /// </summary>
        float speed;

        Stage stage;

        TextMesh text;
        RenderItem textItem;

        RenderItem pressAItem;
        TextMesh pressAText;


        public event Action OnInteract;

        public RoomIntroScene(Stage stage)
        {
            this.stage = stage;

            Sized2DRectangleMesh m = new Sized2DRectangleMesh(Engine.GUISize, Vector3.Zero);
            Add(new RenderItem(m));

            character = new Sized2DRectangleMesh(new Vector2(512,512), TextureManager.Textures["GUI/BG0"]);
            characterItem = new RenderItem(character);
            Add(characterItem);

            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(HorizontalAlignment.Center), 64, false);
            // RoomIndex is zero-based, so index 0 shows ROOM 1.
            text.Text = "ROOM".Translate() + " " + GameMath.IntToString(stage.RoomIndex + 1);
            text.Offset = new Vector2(0, Engine.GUIHeight * 0.3f);
            textItem = new RenderItem(text);
            Add(textItem);

            pressAText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(HorizontalAlignment.Center), 64, false);
            pressAText.Text = "LOADING".Translate();
            pressAItem = new RenderItem(pressAText);
            pressAItem.Transform.Translation = new Vector3(0, -Engine.GUIHeight * 0.4f, 0);
            Add(pressAItem);

            stage.OnStartRoomLoad += new Action(stage_OnStartLevelLoad);
            stage.OnRoomLoaded += new Action(stage_OnLevelLoaded);
        }

        void stage_OnLevelLoaded()
        {
            // Restarting fadeTime replays a fade already under way: mid FadingIn the slide-in
            // starts over, and mid FadingOut the slide-out does. Waiting runs on waitTime and is
            // unaffected.
            fadeTime = Timer.DefaultTimer.TotalTime;
            pressAText.Text = "";
        }

        void stage_OnStartLevelLoad()
        {
            text.Text = "ROOM".Translate() + " " + GameMath.IntToString(stage.RoomIndex + 1);
            pressAText.Text = "LOADING".Translate();

            // r picks one of four atlas columns; t picks the layout, and cases 0 and 1 are
            // identical.
            int r = GameMath.Random.Next(4);
            int t = GameMath.Random.Next(3);

            switch (t)
            {
                case 0:
                    character.Texture = TextureManager.Textures["GUI/BG0"];
                    character.Size = new Vector2(512, 512);
                    character.Offset = new Vector2(0, -Engine.GUIHeight * 0.15f);                break;
                case 1:
               
                    character.Texture = TextureManager.Textures["GUI/BG0"];
                    character.Size = new Vector2(512, 512);
                    character.Offset = new Vector2(0, -Engine.GUIHeight * 0.15f);
                    break;
                case 2:
                    character.Texture = TextureManager.Textures["GUI/FG0"];
                    character.Size = new Vector2(512, 1024);
                    character.Offset = new Vector2(0, -Engine.GUIHeight * 0.5f + 512);
                    break;
            }

            // Applied after the switch so the chosen texture gets the random cell.
            character.SetTile(r, 4, 1);
           
            currentState = State.FadingIn;
            fadeTime = Timer.DefaultTimer.TotalTime;

            // Magnitude of 12 to 18 per second, with a random sign.
            speed = GameMath.Random.NextFloat(12, 18) * GameMath.Random.NextSign();
        }

        Sized2DRectangleMesh character;
        RenderItem characterItem;

        #region IUpdateable Members

        public override void Update()
        {
            if (!Enabled)
            {
                return;
            }

            float alpha = 0;

            switch (currentState)
            {
                case State.FadingIn:
                    // alpha falls from 1 to 0 over FADE_IN_TIME, and squaring it eases the slide.
                    // With a positive speed and a GUI width of 1280, the picture moves from x =
                    // -1408 to x = -128.
                    alpha = 1 - GameMath.Saturate((float)Timer.DefaultTimer.TimeSince(fadeTime) / (float)FADE_IN_TIME);
                    float alpha2 = alpha * alpha;
                    // X is rebuilt from scratch on each update here, so the drift added at the end
                    // only builds up once Waiting begins.
                    character.Offset = new Vector2(-Math.Sign(speed) * (alpha2 + 0.1f) * Engine.GUIWidth,
                                                     character.Offset.Y);

                    if (alpha == 0)
                    {
                        currentState = State.Waiting;
                        waitTime = Timer.DefaultTimer.TotalTime;
                    }
                    break;
                case State.Waiting:
                    // During the wait the offset is left alone, so only the per-second drift moves
                    // the picture.
                    alpha = 0;

                    if (Timer.DefaultTimer.TimeSince(waitTime) >= WAIT_TIME)
                    {
                        currentState = State.FadingOut;
                        fadeTime = Timer.DefaultTimer.TotalTime;
                    }
                    break;
                case State.FadingOut:
                    alpha = GameMath.Saturate((float)Timer.DefaultTimer.TimeSince(fadeTime) / (float)FADE_OUT_TIME);
                    float alpha3 = alpha*alpha;
                    // speed2 is the drift expected over the wait, so the slide-out starts near
                    // where Waiting left the picture. With a positive speed, at alpha 0 both sit
                    // at -0.1 of the width plus about speed times 1.5 seconds.
                    float speed2 = speed * (float)WAIT_TIME * 0.001f;
                    // At alpha 1 the picture sits 0.9 of the width toward its drift side, plus
                    // speed2.
                    character.Offset = new Vector2(Math.Sign(speed) * (alpha3 - 0.1f) * Engine.GUIWidth + speed2,
                                                            character.Offset.Y);

                    // The state stays FadingOut, so OnInteract is raised on every enabled update
                    // from then on, until a new load restarts the fade-in.
                    if (alpha == 1 && stage.RoomLoaded && OnInteract != null)
                    {
                        OnInteract();
                    }
                    break;
            }

            // The title shows the inverse of alpha: it fades in while the picture slides in and
            // fades out while it slides out.
            text.Alpha = 1 - alpha;
           
            // Drift is applied after the per-state offset, in every state.
            character.Offset += new Vector2(speed * Timer.DefaultTimer.LastIntervalSeconds,
                                            0);

            base.Update();
        }
        #endregion
    }
}
