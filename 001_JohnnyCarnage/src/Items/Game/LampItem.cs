/*
 * Swings a decoration lamp about the Z axis after a nearby explosion. OnExplosion picks a random
 * swing and records its start time, and DoUpdate applies a sine rotation that fades toward zero
 * until the swing's length has elapsed.
 */
using Quasar;
using JohnnyCarnage.Logic.Stage.Room;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;
using Quasar.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using Quasar.Particles;
using Quasar.Audios;
using Quasar.Global;
using JohnnyCarnage.Scenes;
using System;

namespace JohnnyCarnage.Items.Game
{
    class LampItem : RenderItem
    {
        private float waveAmplitude, waveSpeed;
        private float waveLength = 1.0f;
        private float timeStart;
        private float minDistance;
        private Room room;
        public LampItem(Room room)
        {
            this.room = room;
            Sized2DRectangleMesh mesh = new Sized2DRectangleMesh(GameGlobals.TileSize * 2f, TextureManager.Textures[StageScene.GetBGPath(room.Background) + "/Decorations"]);
            // Offsets the mesh by half its height, so the rotation in DoUpdate swings it around a
            // point away from its middle.
            mesh.Offset = new Vector2(0, -mesh.Size.Y * 0.5f);
            mesh.FirstMaterial.SetForcedAlpha(true);
            addMesh(mesh);

            minDistance = GameGlobals.TileSize.X * 5f;
            // Kept squared so it can be compared with LengthSquared without a square root; with a
            // 32-unit tile it is 160² = 25600.
            minDistance *= minDistance;
        }

        public void OnExplosion(Vector2 pos)
        {
            float sqdist = (pos - new Vector2(Transform.Translation.X, Transform.Translation.Y)).LengthSquared();
            if (sqdist < minDistance)
            {
                // A speed of 4 to 9 with a random sign sets the swing direction; the 0.5 to 1.1
                // amplitude is in radians for CreateFromAxisAngle.
                waveSpeed = GameMath.Random.NextFloat(4f, 9f) * (GameMath.Random.NextBool() ? 1 : -1);
                waveLength = GameMath.Random.NextFloat(1f, 5f);
                waveAmplitude = GameMath.Random.NextFloat(0.5f, 1.1f);
                timeStart = room.Stage.Timer.TotalTimeSeconds;
            }
        }
        protected override void DoUpdate()
        {
            float elapsed = room.Stage.Timer.TimeSince(timeStart);
            // waveAmplitude starts at 0, so before any explosion the sine term is zero; after a
            // swing ends, the last rotation is left in place.
            if (elapsed <= waveLength)
            {
                float interpolation = GameMath.Saturate(elapsed / waveLength);
                Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ,
                    GameMath.Interpolate((float)Math.Sin(elapsed * waveSpeed) * waveAmplitude, 0, interpolation));
            }
            base.DoUpdate();
        }
    }
}
