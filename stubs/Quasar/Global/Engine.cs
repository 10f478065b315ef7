// Stand-in for the engine's Quasar.Global.Engine: the engine-wide values (GUI and back buffer
// sizes, content, frame count, the running game) and the handlers run when the engine shuts down.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.ContentPipeline;

namespace Quasar.Global
{
    public static class Engine
    {
        private static readonly EngineInstance instance = new EngineInstance();
        private static readonly ContentManager contentManager = new ContentManager();
        private static readonly List<Action> disposeHandlers = new List<Action>();
        private static Vector2 backBufferSize = new Vector2(1280, 720);

        static Engine()
        {
            // The engine lives as long as the process: what registered to be disposed with it
            // is disposed when the process ends.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Shutdown();
        }

        public class EngineInstance
        {
            /// <summary>Frames run since the game started; the game loop counts them.</summary>
            public long ElapsedFrames { get; internal set; }
        }

        public static float GUIWidth
        {
            get { return 1280f; }
        }

        public static float GUIHeight
        {
            get { return 720f; }
        }

        public static Vector2 GUISize
        {
            get { return new Vector2(GUIWidth, GUIHeight); }
        }

        /// <summary>The screen size the game was made with (SimpleXNAGame); no back buffer exists.</summary>
        public static Vector2 BackBufferSize
        {
            get { return backBufferSize; }
            internal set { backBufferSize = value; }
        }

        public static float AspectRatio
        {
            get { return backBufferSize.X / backBufferSize.Y; }
        }

        public static ContentManager ContentManager
        {
            get { return contentManager; }
        }

        public static EngineInstance Instance
        {
            get { return instance; }
        }

        /// <summary>The running game (a BaseGame).</summary>
        public static object Game { get; internal set; }

        public static void RegisterDisposeHandler(Action handler)
        {
            disposeHandlers.Add(handler);
        }

        private static void Shutdown()
        {
            Action[] handlers = disposeHandlers.ToArray();
            disposeHandlers.Clear();
            foreach (Action handler in handlers)
                handler();
        }
    }
}
