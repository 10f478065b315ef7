/*
 * Animated menu background: a fixed backdrop plus two background panels and one foreground panel,
 * which cycle through BG_COUNT tile sets. A three-state loop drives the panels. FadingIn slides
 * them in from off screen, Waiting holds them for WAIT_TIME, and FadingOut slides them out.
 * ChangeCharacters then swaps tiles, picks new random drift speeds, and the loop restarts. Every
 * Update also adds a per-frame drift on top of the state's offsets. All timing uses
 * Timer.DefaultTimer, and Instance lazily creates one shared scene.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Global;
using Quasar.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Logic.Stage.Room;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Template;
using JohnnyCarnage.Items.HUD;
using Quasar.Render;
using Quasar.Audios;

#endregion


namespace JohnnyCarnage.Scenes
{
    class BGScene : Scene
    {
        enum State
        {
            FadingIn = 0,
            FadingOut = 1,
            Waiting = 2
        }
        /// <summary>
        /// Starts as FadingIn, the enum's zero value, so the first Update begins sliding the panels
        /// in.
        /// </summary>
        private State currentState;

        public const int BG_COUNT = 3;
        private const int FADE_IN_TIME = 250;
        private const int FADE_OUT_TIME = 250;
        /// <summary>
        /// Also used in FadingOut to estimate how far the drift carried the panels while waiting.
        /// </summary>
        private const int WAIT_TIME = 12000;
        Quasar.Audios.SimpleAudio wooshSound = null;

        private static BGScene instance;
        public static BGScene Instance
        {
            get
            {
                if (instance == null)
                    instance = new BGScene();
                return instance;
            }
        }

        private Sized2DRectangleMesh bgLeftMesh;
        private Sized2DRectangleMesh bgRightMesh;
        private Sized2DRectangleMesh frontMesh;

        private Sized2DRectangleMesh backgroundMesh;

        /// <summary>
        /// Horizontal drift speeds, multiplied by LastIntervalSeconds each frame. ChangeCharacters
        /// always gives them opposite signs.
        /// </summary>
        private float bgSpeed = 0f;
        private float frontSpeed = 0f;
        /// <summary>
        /// Index of the tile set the next ChangeCharacters call will show, not the one currently on
        /// screen.
        /// </summary>
        private int currentBG = 0;
        /// <summary>
        /// fadeTime marks the start of the current slide; waitTime marks the start of the hold.
        /// </summary>
        private long fadeTime;
        private long waitTime;

        public BGScene()
        {
            this.Camera = new Quasar.Elements.Cameras.StaticCamera2D();
            Add(this.Camera);

            backgroundMesh = new Sized2DRectangleMesh(
                Quasar.Global.Engine.GUISize, TextureManager.Textures["GUI/BGMenu"]);
            backgroundMesh.ZValue = -200;
            Add(new RenderItem(backgroundMesh));

            // Only this Y offset lasts; each state recomputes X every frame it slides.
            bgLeftMesh = new Sized2DRectangleMesh(
                new Vector2(512, 512),
                new Vector2(0f, -Engine.GUIHeight * 0.15f),
                TextureManager.Textures["GUI/BG0"]);
            bgLeftMesh.ZValue = -100;
            Add(new RenderItem(bgLeftMesh));

            bgRightMesh = new Sized2DRectangleMesh(
                new Vector2(512, 512),
                new Vector2(-Engine.GUIWidth * 0.3f, -Engine.GUIHeight * 0.15f),
                TextureManager.Textures["GUI/BG1"]);
            bgRightMesh.ZValue = -100;
            Add(new RenderItem(bgRightMesh));

            frontMesh = new Sized2DRectangleMesh(
                new Vector2(512, 1024),
                new Vector2(-Engine.GUIWidth * 0.3f, -Engine.GUIHeight * 0.5f + 512),
                TextureManager.Textures["GUI/FG0"]);
            frontMesh.FirstMaterial.SetForcedAlpha(true);
            frontMesh.ZValue = 0.0f;
            Add(new RenderItem(frontMesh));

            wooshSound = new Quasar.Audios.SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["Woosh"]);

            currentBG = 0;
            // Shows tile set 0, plays the woosh, picks the first speeds and leaves currentBG at 1.
            ChangeCharacters();

            fadeTime = Quasar.Global.Timer.DefaultTimer.TotalTime;
        }

        public override void Update()
        {
            float ft, ft2;
            switch (currentState)
            {
                case State.FadingIn:
                    // ft2 goes from 1 to 0 over FADE_IN_TIME, and squaring it eases the arrival.
                    // Example: 125 of 250 elapsed gives ft2 = 0.5 and ft = 0.25, so each
                    // background panel sits a quarter screen width from its rest position at ±0.3
                    // GUIWidth. That distance is on the side opposite its drift. The front panel's
                    // rest point is 0.1 GUIWidth behind its drift.
                    ft2 = 1f - Quasar.Global.GameMath.Saturate((float)Quasar.Global.Timer.DefaultTimer.TimeSince(fadeTime) / (float)FADE_IN_TIME);
                    ft = ft2 * ft2;
                    bgLeftMesh.Offset = new Vector2(
                        -Math.Sign(bgSpeed) * ft * Quasar.Global.Engine.GUIWidth - Engine.GUIWidth * 0.3f,
                        bgLeftMesh.Offset.Y);
                    bgRightMesh.Offset = new Vector2(
                        -Math.Sign(bgSpeed) * ft * Quasar.Global.Engine.GUIWidth + Engine.GUIWidth * 0.3f,
                        bgRightMesh.Offset.Y);
                    frontMesh.Offset = new Vector2(
                        -Math.Sign(frontSpeed) * (ft + 0.1f) * Quasar.Global.Engine.GUIWidth,
                        frontMesh.Offset.Y);

                    // Saturate clamps at 1, so ft2 becomes exactly 0 once the time has elapsed,
                    // and the equality test is reached.
                    if (ft2 == 0f)
                    {
                        currentState = State.Waiting;
                        waitTime = Quasar.Global.Timer.DefaultTimer.TotalTime;
                    }
                    break;
                case State.Waiting:
                    // During Waiting the offsets are not recomputed, so the per-frame drift below
                    // accumulates.
                    if (Quasar.Global.Timer.DefaultTimer.TimeSince(waitTime) >= WAIT_TIME)
                    {
                        currentState = State.FadingOut;
                        fadeTime = Quasar.Global.Timer.DefaultTimer.TotalTime;
                    }
                    break;
                case State.FadingOut:
                    ft2 = Quasar.Global.GameMath.Saturate(
                        (float)Quasar.Global.Timer.DefaultTimer.TimeSince(fadeTime) / (float)FADE_OUT_TIME);
                    ft = ft2 * ft2;
                    // Approximates the total drift during the wait, so the slide-out starts near
                    // where the panels drifted to. Example: bgSpeed 5 gives 5 * 12000 * 0.001 = 60
                    // units.
                    float addOff = (bgSpeed * WAIT_TIME * 0.001f);
                    float addOff2 = (frontSpeed * WAIT_TIME * 0.001f);

                    bgLeftMesh.Offset = new Vector2(
                        Math.Sign(bgSpeed) * ft * Quasar.Global.Engine.GUIWidth + addOff - Engine.GUIWidth * 0.3f,
                        bgLeftMesh.Offset.Y);
                    bgRightMesh.Offset = new Vector2(
                        Math.Sign(bgSpeed) * ft * Quasar.Global.Engine.GUIWidth + addOff + Engine.GUIWidth * 0.3f,
                        bgRightMesh.Offset.Y);
                    frontMesh.Offset = new Vector2(
                        Math.Sign(frontSpeed) * (ft - 0.1f) * Quasar.Global.Engine.GUIWidth + addOff2,
                        frontMesh.Offset.Y);

                    // Tiles and speeds are swapped only once the panels are fully out. The next
                    // FadingIn then enters from the side opposite the new drift.
                    if (ft2 == 1f)
                    {
                        ChangeCharacters();
                        currentState = State.FadingIn;
                        fadeTime = Quasar.Global.Timer.DefaultTimer.TotalTime;
                    }
                    break;
            }
            // Added after the state offsets, so during slides this adds one frame of drift. During
            // Waiting it builds up.
            bgLeftMesh.Offset += new Vector2(bgSpeed * Quasar.Global.Timer.DefaultTimer.LastIntervalSeconds, 0f); 
            bgRightMesh.Offset += new Vector2(bgSpeed * Quasar.Global.Timer.DefaultTimer.LastIntervalSeconds, 0f);
            frontMesh.Offset += new Vector2(frontSpeed * Quasar.Global.Timer.DefaultTimer.LastIntervalSeconds, 0f);

            base.Update();
        }

        private void ChangeCharacters()
        {
            // The woosh pitch is randomised between 0.9 and 1.2 on every change, including the one
            // at construction.
            wooshSound.Speed = Quasar.Global.GameMath.Random.NextFloat(0.9f, 1.2f);
            wooshSound.Start();

            bgLeftMesh.SetTile(currentBG, 4, 1);
            bgRightMesh.SetTile(currentBG, 4, 1);
            frontMesh.SetTile(currentBG, 4, 1);

            // The front panel drifts at 12–18 units in a random direction, and the background
            // panels drift at 4–6 units the opposite way.
            frontSpeed = Quasar.Global.GameMath.Random.NextFloat(12f, 18f) * Quasar.Global.GameMath.Random.NextSign();
            bgSpeed = Quasar.Global.GameMath.Random.NextFloat(4f, 6f) * -Math.Sign(frontSpeed);

            currentBG++;
            // Wraps the index 0, 1, 2, 0, …
            if (currentBG >= BG_COUNT)
                currentBG = 0;
        }

        public override void Dispose()
        {
            if (wooshSound != null)
            {
                wooshSound.Dispose();
                wooshSound = null;
            }
            
            base.Dispose();
        }
    }
}
