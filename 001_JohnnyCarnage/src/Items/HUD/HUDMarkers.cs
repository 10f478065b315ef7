/*
 * Shows two HUD markers: one points toward a goal item in the current room, the other toward the
 * room's door once it is unlocked. Each update projects the target's world position through the
 * camera and scales it by half the GUI size. It then clamps the result into a box around the
 * origin and eases the marker 6% of the way there. The prisoner marker appears when a goal item is
 * in the room. It is hidden again on a room change or when the player picks the item up. The whole
 * element is visible only while the stage is playing.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Elements;
using JohnnyCarnage.Logic.Stage;
using Quasar.Textures;
using Quasar.Global;
using Quasar.Elements.Cameras;
using JohnnyCarnage.Logic.Stage.Room;

namespace JohnnyCarnage.Items.HUD
{
    class HUDMarkers : Element
    {
        Marker prisonerMarker;
        Marker exitMarker;

        Room currentRoom;
        Stage stage;
        Camera cam;

        Vector2 target;
        Vector2 lastTarget;

        /// <summary>
        /// Half the GUI size: projected points are multiplied by it, and the clamp box is a
        /// fraction of it.
        /// </summary>
        Vector2 limits;

        public HUDMarkers(Stage stage, Camera cam)
        {
            this.stage = stage;
            this.cam = cam;

            this.exitMarker = new Marker(GameGlobals.TileSize * 10f);
            this.exitMarker.Ambient = new Vector3(0, 0.5f, 1);
            this.exitMarker.Diffuse = Vector3.One;
            this.exitMarker.Visible = false;
            this.exitMarker.Texture = TextureManager.Textures["HUD/MarkerExit"];
            addChild(this.exitMarker);

            this.prisonerMarker = new Marker(GameGlobals.TileSize * 10f);
            this.prisonerMarker.Ambient = new Vector3(1f, 0, 0);
            this.prisonerMarker.Diffuse = Vector3.One;
            this.prisonerMarker.Texture = TextureManager.Textures["HUD/MarkerPrisoner1"];
            addChild(this.prisonerMarker);

            stage.OnStartRoom += stage_OnStartRoom;
            // Runs the room handler once for the room that is already active, since the event can
            // only fire for later room starts.
            stage_OnStartRoom(stage.CurrentRoom);

            stage.Player.OnGoalItemPicked += Player_OnGoalItemPicked;

            this.limits = Engine.GUISize * 0.5f;
        }

        void Player_OnGoalItemPicked()
        {
            this.prisonerMarker.Visible = false;
        }

        void stage_OnStartRoom(Room obj)
        {
            if (currentRoom != null)
            {
                currentRoom.OnNewContent -= currentRoom_OnNewContent;
            }
            this.prisonerMarker.Visible = false;
            this.exitMarker.Visible = false;
            currentRoom = obj;
            if (currentRoom != null)
            {
                // Replays the content already in the room, so a goal item placed before the
                // handler was attached still gets a marker; if there are several, the last one
                // wins.
                foreach (Entity e in currentRoom.Content)
                {
                    currentRoom_OnNewContent(e);
                }
                currentRoom.OnNewContent += currentRoom_OnNewContent;
            }
        }

        void currentRoom_OnNewContent(Entity obj)
        {
            if (obj is GoalItem)
            {
                GoalItem item = obj as GoalItem;
                prisonerMarker.Texture = TextureManager.Textures["HUD/MarkerPrisoner" + item.Variation];
                prisonerMarker.Visible = true;
                lastTarget = target;
                target = obj.Position;
            }
        }

        Vector2 getMarkerPos(Marker m)
        {
            Vector2 pos = m.Target;
            Vector2 diff = pos;
            diff.Normalize();
            // The vertical range is not symmetric: with limits.Y = 300 the marker stays between
            // -210 and 156.
            pos.X = GameMath.Clamp(limits.X * -0.75f, limits.X * 0.75f, pos.X);
            pos.Y = GameMath.Clamp(limits.Y * -0.7f, limits.Y * 0.52f, pos.Y);
            // When the clamped spot lies within 1.5 marker heights of the target, as it does for a
            // target already inside the box, the marker is pulled that far back toward the origin
            // so it does not sit on the target.
            if ((m.Target - pos).Length() <= m.Size.Y * 1.5f)
            {
                pos -= diff * m.Size.Y * 1.5f;
            }
            return pos;
        }

        protected override void DoUpdate()
        {
            Visible = stage.StageState == StageState.Playing;

            if (prisonerMarker.Visible)
            {
                prisonerMarker.Target = cam.ProjectPoint(target.ToVector3()).ToVector2() * limits;
                prisonerMarker.Transform.Translation = Vector3.Lerp(prisonerMarker.Transform.Translation, getMarkerPos(prisonerMarker).ToVector3(), 0.06f);
            }

            exitMarker.Visible = stage.CurrentRoom != null ? stage.CurrentRoom.RoomDoor.Unlocked : false;
            if (exitMarker.Visible)
            {
                exitMarker.Target = cam.ProjectPoint(stage.CurrentRoom.RoomDoor.Position.ToVector3()).ToVector2() * limits;
                exitMarker.Transform.Translation = Vector3.Lerp(exitMarker.Transform.Translation, getMarkerPos(exitMarker).ToVector3(), 0.06f);
            }

            base.DoUpdate();
        }
    }
}
