// Stand-in for the engine's Quasar.GameUtils.Game.XNAGame and SimpleXNAGame: the console host.
// Run plays the console, screen and gamepad in the terminal: one command a line on standard
// input for player one's gamepad, 1/60 s a frame, and after each command the texts drawn, when
// they changed. End of input closes the game as closing its window would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Tasks;
using Quasar.Global;
using Quasar.Input;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.Scenes;

namespace Quasar.GameUtils.Game
{
    public class XNAGame
    {
        private const float FrameSeconds = 1f / 60f;

        private static readonly Dictionary<string, Buttons> buttonNames = new Dictionary<string, Buttons>
        {
            { "a", Buttons.A }, { "b", Buttons.B }, { "x", Buttons.X }, { "y", Buttons.Y },
            { "start", Buttons.Start }, { "back", Buttons.Back },
            { "up", Buttons.DPadUp }, { "down", Buttons.DPadDown },
            { "left", Buttons.DPadLeft }, { "right", Buttons.DPadRight },
            { "lb", Buttons.LeftShoulder }, { "rb", Buttons.RightShoulder },
            { "lt", Buttons.LeftTrigger }, { "rt", Buttons.RightTrigger }
        };

        private BaseGame game;
        private string lastScreen;

        public void Run(BaseGame game)
        {
            this.game = game;
            lastScreen = null;
            Engine.Instance.ElapsedFrames = 0;
            string seed = Environment.GetEnvironmentVariable("QUASAR_SEED");
            int seedValue;
            if (seed != null && int.TryParse(seed, NumberStyles.Integer, CultureInfo.InvariantCulture, out seedValue))
                GameMath.Seed(seedValue);

            game.LoadConfig();
            game.LoadTemplate();
            game.PreloadThings();
            game.InitGame();

            // The first frame is drawn before any command comes.
            RunFrame(0);
            Print();

            string line;
            while (!game.IsFinished && (line = Console.In.ReadLine()) != null)
            {
                if (RunCommand(line.Trim()) && !game.IsFinished)
                    Print();
            }

            game.Dispose();
        }

        /// <summary>Runs one command line; false when it was not understood (nothing ran).</summary>
        private bool RunCommand(string command)
        {
            if (command.Length == 0)
                return false;

            string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            if (words.Length > 2 || (words.Length == 2 && (!int.TryParse(words[1], NumberStyles.None, CultureInfo.InvariantCulture, out frames) || frames < 1)))
                return Refuse(command);

            if (words[0] == "wait")
            {
                if (words.Length != 2)
                    return Refuse(command);
                RunFrames(0, frames);
                return true;
            }

            Buttons held = 0;
            foreach (string name in words[0].ToLowerInvariant().Split('+'))
            {
                Buttons button;
                if (!buttonNames.TryGetValue(name, out button))
                    return Refuse(command);
                held |= button;
            }
            RunFrames(held, frames);
            RunFrames(0, 1);
            return true;
        }

        private static bool Refuse(string command)
        {
            Console.Error.WriteLine("unknown command: " + command + " (buttons: a b x y start back up down left right lb rb lt rt, joined by '+', then an optional frame count; or: wait N)");
            return false;
        }

        private void RunFrames(Buttons held, int frames)
        {
            for (int i = 0; i < frames && !game.IsFinished; i++)
                RunFrame(held);
        }

        private void RunFrame(Buttons held)
        {
            Engine.Instance.ElapsedFrames++;
            Timer.DefaultTimer.Advance(FrameSeconds);
            InputManager.SetHeldButtons(PlayerIndex.One, held);
            TaskManager.Update();
            game.MainLoop();
            game.EndFrame();
        }

        /// <summary>Prints what the screen shows now, when it changed since the last print.</summary>
        private void Print()
        {
            GameSection current = game.CurrentSection;
            IList<GameSection> sections = game.LiveSections;
            StringBuilder texts = new StringBuilder();
            foreach (GameSection section in sections)
            {
                foreach (Scene scene in section.Scenes)
                {
                    if (scene.Enabled)
                    {
                        foreach (Element element in scene.Elements)
                            AddTexts(element, texts);
                    }
                }
            }

            // The focus is that of the first enabled layout scene, the current section's first.
            string focus = "-";
            for (int i = sections.Count - 1; i >= 0 && focus == "-"; i--)
            {
                foreach (Scene scene in sections[i].Scenes)
                {
                    LayoutScene layoutScene = scene as LayoutScene;
                    if (layoutScene != null && layoutScene.Enabled)
                    {
                        focus = layoutScene.Layout.FocusDescription;
                        break;
                    }
                }
            }

            string header = (current == null ? "-" : current.GetType().Name) + " · focus " + focus;
            string screen = header + "\n" + texts;
            if (screen == lastScreen)
                return;
            lastScreen = screen;
            Console.Out.Write("== frame " + Engine.Instance.ElapsedFrames.ToString(CultureInfo.InvariantCulture) + " · " + header + " ==\n" + texts);
            Console.Out.Flush();
        }

        private static void AddTexts(Element element, StringBuilder texts)
        {
            if (!element.Visible)
                return;
            RenderItem item = element as RenderItem;
            if (item != null)
            {
                foreach (Mesh mesh in item.Meshes)
                {
                    TextMeshBase textMesh = mesh as TextMeshBase;
                    if (textMesh == null)
                        continue;
                    string[] lines = textMesh.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    if (lines.Length > 0)
                        texts.Append(string.Join(" / ", lines)).Append('\n');
                }
            }
            foreach (Element child in element.Children)
                AddTexts(child, texts);
        }
    }

    public class SimpleXNAGame : XNAGame
    {
        /// <summary>The screen size becomes the engine's back buffer size; the display options
        /// (full screen, sync, sampling...) mean nothing without a window.</summary>
        public SimpleXNAGame(int width, int height, bool fullScreen, bool verticalSync, bool multiSampling, bool fixedTimeStep, bool showMouse)
        {
            Engine.BackBufferSize = new Vector2(width, height);
        }
    }
}
