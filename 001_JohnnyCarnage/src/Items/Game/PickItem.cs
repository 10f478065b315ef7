/*
 * Shows a pickable stage object as a small bobbing icon from the "SmallIcons" texture sheet. The
 * constructor picks the icon tile from the item type and a random phase. Each update eases the
 * mesh toward a square size and moves it up and down with a sine of the stage timer.
 */
using System;
using Microsoft.Xna.Framework;
using JohnnyCarnage.Logic.Stage;
using Quasar;
using Quasar.Meshes;
using Quasar.Global;
using Quasar.Textures;

namespace JohnnyCarnage.Items.Game
{
    class PickItem : ContentItem
    {
        private Sized2DRectangleMesh mesh;
        private float randTime;

        public PickItem(Logic.Stage.Room.Pickable obj)
            : base(obj)
        {
            // A random phase between 0 and 2π keeps items that share a room from bobbing in step.
            randTime = GameMath.Random.NextFloat(0, MathHelper.TwoPi);
            // The mesh starts at a 3:2 shape (about 1.95 by 1.3 tiles), and DoUpdate then eases it
            // down to a square.
            mesh = new Sized2DRectangleMesh(GameGlobals.TileSize * 0.65f * new Vector2(3, 2), TextureManager.Textures["SmallIcons"]);
            switch (obj.ItemType)
            {
                case PickItemType.Coin:
                    mesh.SetTile(1, 2);
                    break;
                case PickItemType.Time:
                    mesh.SetTile(0, 2);
                    break;
                case PickItemType.Grenade:
                    mesh.SetTile(2, 2);
                    break;
                case PickItemType.BulletTime:
                    mesh.SetTile(3, 2);
                    break;
            }
            addMesh(mesh);
        }

        protected override void DoUpdate()
        {
            // Each frame closes 8% of the gap to a 0.65-tile square. The width goes from 1.95 to
            // 1.95 - 0.08 × 1.3 ≈ 1.846 tiles in the first frame.
            mesh.Size = Vector2.Lerp(mesh.Size, new Vector2(GameGlobals.TileSize.X * 0.65f), 0.08f);
            // The icon rests 0.25 tile up and swings ±0.05 tile. At 4 radians per timer second,
            // one full bob takes about 1.57 seconds.
            mesh.Offset = new Vector2(0, GameGlobals.TileSize.Y * 0.25f + (float)Math.Sin(randTime + entity.Room.Stage.Timer.TotalTimeSeconds * 4) * GameGlobals.TileSize.Y * 0.05f);
            base.DoUpdate();
        }
    }
}
