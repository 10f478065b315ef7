/*
 * Makes a 2D camera follow the player through a stage's rooms. Each update eases the zoom toward a
 * bullet-time value. It then moves a target only once the player leaves a dead zone scaled by that
 * zoom, clamps the target inside the room minus a tile border, and slides the stored position 10%
 * of the way toward it. A decaying shake from hits and explosions is added on top. The constructor
 * hooks stage, player and room events, and only Dispose releases them.
 */
using System;
using System.Linq;
using Quasar.Elements.Cameras;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;
using Quasar;
using JohnnyCarnage.Logic.Stage.Room;
using Global = Quasar.Global;

namespace JohnnyCarnage.Items.Game
{
    class GameCamera : BasicCamera2D
    {
        const float MAP_BORDER = 4;

        Stage stage;
        Vector2 offset;
        Vector2 targetPos;
        /// <summary>
        /// Smoothed camera centre without shake; Position is rebuilt from it every update, so the
        /// shake never builds up in it.
        /// </summary>
        Vector2 currentPos;

        Vector2 minLimit, maxLimit;
        Room currentRoom;

        float tremble = 0;

        public GameCamera(Stage stage)
        {
            this.stage = stage;
            SetScreenSize(Global.Engine.GUISize / 7f);
            stage.Player.OnInitPosition += Player_OnSetPosition;
            stage.Player.OnHit += Player_OnHit;
            stage.OnStartRoom += stage_OnStartRoom;

            // Half-size of the dead zone: the player can drift two tiles from the camera on each
            // axis before the target moves.
            offset = GameGlobals.TileSize * new Vector2(2, 2);
        }

        void Player_OnHit()
        {
            tremble = 0.5f;
        }

        void stage_OnStartRoom(Room obj)
        {
            if (currentRoom != null)
            {
                currentRoom.OnBulletExplosion -= currentRoom_OnBulletExplosion;
                currentRoom.OnGrenadeExplosion -= currentRoom_OnGrenadeExplosion;
            }
            currentRoom = obj;
            minLimit = GameGlobals.TileSize * MAP_BORDER;
            // The room's size in pixels less the border, so the camera centre stays four tiles
            // inside every edge of the room.
            maxLimit = currentRoom.World.TileSize * (Vector2)currentRoom.World.WorldSize - GameGlobals.TileSize * MAP_BORDER;
            currentRoom.OnBulletExplosion += currentRoom_OnBulletExplosion;
            currentRoom.OnGrenadeExplosion += currentRoom_OnGrenadeExplosion;
        }

        void currentRoom_OnGrenadeExplosion(Grenade obj)
        {
            tremble = 1;
        }

        void currentRoom_OnBulletExplosion(Bullet obj)
        {
            // Shake falls off with distance: at 100 units it is 0.5 - 0.1*100/50 = 0.3, at 250 it
            // is zero, and farther blasts leave the current shake unchanged.
            tremble = Math.Max(tremble, 0.5f - 0.1f * Vector2.Distance(obj.Position, Position) / 50f);
        }

        public override void Dispose()
        {
            stage.Player.OnInitPosition -= Player_OnSetPosition;
            stage.Player.OnHit -= Player_OnHit;
            stage.OnStartRoom -= stage_OnStartRoom;
            if (currentRoom != null)
            {
                currentRoom.OnBulletExplosion -= currentRoom_OnBulletExplosion;
                currentRoom.OnGrenadeExplosion -= currentRoom_OnGrenadeExplosion;
            }
            base.Dispose();
        }

        void Player_OnSetPosition()
        {
            // Sets both the shown and the smoothed position one tile below the player, so the
            // camera jumps there instead of gliding from its old spot.
            Position = currentPos = stage.Player.Position + new Vector2(0, GameGlobals.TileSize.Y);
        }

        protected override void DoUpdate()
        {
            float zoom = Global.GameMath.Damping(Zoom.X, stage.Player.IsBulletTime ? 1.3f : 1.0f, 0.97f);
            Zoom = new Vector2(zoom);

            float playerDiffX = stage.Player.Position.X - currentPos.X;
            float playerDiffY = stage.Player.Position.Y - currentPos.Y;

            float tempX;
            // Example at zoom 1 with the player five tiles to the right: the target becomes
            // player.X minus two tiles, so the player sits at the edge of the dead zone.
            if (Math.Abs(playerDiffX) > offset.X / zoom)
            {
                tempX = stage.Player.Position.X - offset.X / zoom * (playerDiffX < 0 ? -1 : 1);
            }
            else
            {
                tempX = currentPos.X;
            }

            float tempY;
            if (Math.Abs(playerDiffY) > offset.Y / zoom)
            {
                tempY = stage.Player.Position.Y - offset.Y / zoom * (playerDiffY < 0 ? -1 : 1);
            }
            else
            {
                tempY = currentPos.Y;
            }



            if (currentRoom != null)
            {
                tempX = Global.GameMath.Clamp(minLimit.X, maxLimit.X, tempX);
                tempY = Global.GameMath.Clamp(minLimit.Y, maxLimit.Y, tempY);
            }

            targetPos.X = tempX;
            targetPos.Y = tempY;


            currentPos = Vector2.Lerp(currentPos, targetPos, 0.1f);

            Position = currentPos;

            tremble = Global.GameMath.Damping(tremble, 0, 0.9f);
            if (!stage.IsInPlayableState) tremble = 0;
            Position += Global.GameMath.RandomVector2(-.5f, .5f) * 5f * tremble;

            base.DoUpdate();
        }
    }
}
