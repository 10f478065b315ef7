/*
 * A scene that shows a stage: it owns the stage's camera and swaps its render items as rooms
 * change. On a room load it removes and disposes the previous room item and removes the player
 * item. When the room starts, it builds a new room item and adds the player item back. The player
 * item is created once and reused for later rooms. GetBGPath maps a stage background to its asset
 * folder.
 */
using System.Collections.Generic;
using Quasar;
using Quasar.Elements;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Items.Game;
using Quasar.Audios;

namespace JohnnyCarnage.Scenes
{
    class StageScene : Scene
    {
        private Logic.Stage.Stage stage;
        private GameCamera gameCamera;

        private RoomItem roomItem;
        private PlayerItem playerItem;

        public GameCamera GameCamera { get { return gameCamera; } }

        public static string GetBGPath(StageBackground background)
        {
            switch (background)
            {
                case StageBackground.Cave:
                    return "BGs/Cave/";
                case StageBackground.Ice:
                    return "BGs/Ice/";
                case StageBackground.Temple:
                    return "BGs/Temple/";
                case StageBackground.Lava:
                    return "BGs/Lava/";
                default:
                    // Any other background value falls back to the cave folder.
                    return "BGs/Cave/";
            }
        }

        public StageScene(Logic.Stage.Stage stage)
        {
            this.stage = stage;

            gameCamera = new GameCamera(stage);
            this.Camera = gameCamera;
            // The camera is both the scene's camera and one of its children, so it is updated with
            // the other items.
            Add(Camera);
            stage.OnStartRoom += stage_OnStartRoom;
            stage.OnStartRoomLoad += stage_OnStartRoomLoad;
        }

        void stage_OnStartRoomLoad()
        {
            if (roomItem != null)
            {
                this.Remove(roomItem);
                roomItem.Dispose();
                roomItem = null;
            }
            if (playerItem != null)
            {
                // Removed but not disposed, because the same item is added again in
                // stage_OnStartRoom.
                this.Remove(playerItem);
            }
        }

        void stage_OnStartRoom(Logic.Stage.Room.Room obj)
        {
            roomItem = new RoomItem(obj, gameCamera);
            Add(roomItem);
            if (playerItem == null)
                playerItem = new PlayerItem(obj.Stage.Player);
            Add(playerItem);
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Render()
        {
            base.Render();
        }

        public override void Dispose()
        {
            stage = null;
            base.Dispose();
        }
    }
}
